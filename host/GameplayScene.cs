/*
 * Builds the air hockey table scene and the models it spawns. Register binds the Gameplay builder
 * and passes Engine.Build a callback that registers the puck, the two player paddles and one
 * computer paddle per character under Resources paths. Gameplay creates the table, walls, goal
 * triggers, cameras, score and notice meshes, the UI panels and a GameManager object. It then
 * wires them together by field: GamePlayUIManager gets the panels and texts, both Goals point at
 * the GameManager object, and GamePlayManager gets the table, goals, lights, confetti, cameras and
 * score container. The manager starts in GameState.MainMenu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AirHockey.Host
{
    /// <summary>
    /// Builds the Gameplay scene and the puck and paddle prefabs. The table is 8 wide and 16 tall,
    /// centred on the origin: player 1 defends the bottom goal, player 2 the top one, and each
    /// goal mouth is the 4 units between the posts.
    /// </summary>
    internal static class GameplayScene
    {
        /// <summary>
        /// Shared depth for the table, its markers, walls, goals and score and text roots; lights
        /// and cameras sit at other depths.
        /// </summary>
        const float TableZ = 1.5f;

        internal static void Register()
        {
            Engine.RegisterScene("Gameplay", Gameplay);
            // The prefabs are built inside the callback handed to Engine.Build rather than here.
            Engine.Build(() =>
            {
                Resources.Register("AirHockey/Prefabs/Models/puc", Puck());
                Resources.Register("AirHockey/Prefabs/Models/P1_batton", Paddle("P1_batton", false));
                Resources.Register("AirHockey/Prefabs/Models/P2_batton", Paddle("P2_batton", false));
                foreach (string name in Ui.Characters)
                {
                    // Spaces are removed from the name, so "Miserable Marv" registers as
                    // AirHockey/Prefabs/Models/AIMiserableMarv.
                    string prefab = "AI" + name.Replace(" ", "");
                    Resources.Register("AirHockey/Prefabs/Models/" + prefab, Paddle(prefab, true));
                }
            });
        }

        /// <summary>
        /// A bare GameObject at a world position; callers add the components.
        /// </summary>
        static GameObject Body(string name, Vector3 position)
        {
            GameObject go = new GameObject(name);
            go.transform.position = position;
            return go;
        }

        /// <summary>
        /// For the puck and paddles, the Renderer size matches the collider's diameter: 0.8 for
        /// radius 0.4, and 1 for radius 0.5.
        /// </summary>
        static Renderer Renderer(GameObject go, Vector3 size)
        {
            Renderer renderer = go.AddComponent<Renderer>();
            renderer.size = size;
            return renderer;
        }

        /// <summary>
        /// Puck: radius 0.4, light enough that the reset push moves it, capped at 30 units a
        /// second.
        /// </summary>
        static GameObject Puck()
        {
            GameObject puck = Body("puc", Vector3.zero);
            Puc puc = puck.AddComponent<Puc>();
            puc.MaximumVelocity = 30f;
            Rigidbody2D body = puck.AddComponent<Rigidbody2D>();
            // At 0.05 against a paddle's 5, the puck weighs a hundredth of a paddle.
            body.mass = 0.05f;
            body.drag = 0.05f;
            puck.AddComponent<CircleCollider2D>().radius = 0.4f;
            Renderer(puck, new Vector3(0.8f, 0.8f, 0.2f));
            // The shadow is a child with the puck's width and half its depth, so it follows the
            // puck.
            GameObject shadow = Body("Shadow", Vector3.zero);
            shadow.transform.SetParent(puck.transform);
            Renderer(shadow, new Vector3(0.8f, 0.8f, 0.1f));
            return puck;
        }

        /// <summary>
        /// Paddle: radius 0.5 and heavy beside the puck. The computer's paddles move at up to 20
        /// units a second before their agility scales it.
        /// </summary>
        static GameObject Paddle(string name, bool isAI)
        {
            GameObject paddle = Body(name, Vector3.zero);
            BattonController controller = paddle.AddComponent<BattonController>();
            Rigidbody2D body = paddle.AddComponent<Rigidbody2D>();
            body.mass = 5f;
            body.drag = 5f;
            paddle.AddComponent<CircleCollider2D>().radius = 0.5f;
            Renderer(paddle, new Vector3(1f, 1f, 0.2f));
            // Only computer paddles get the speed limit and AIHockeyPlayer; P1_batton and
            // P2_batton keep BattonController's default speed.
            if (isAI)
            {
                controller.maxMoveSpeed = 20f;
                paddle.AddComponent<AIHockeyPlayer>();
            }
            return paddle;
        }

        /// <summary>
        /// The collider sits on a fresh Body at TableZ; isTrigger decides whether it blocks the
        /// puck or only reports contact.
        /// </summary>
        static BoxCollider2D Box(string name, float x, float y, float width, float height, bool isTrigger)
        {
            BoxCollider2D box = Body(name, new Vector3(x, y, TableZ)).AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = isTrigger;
            return box;
        }

        static TextMesh Mesh(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            go.AddComponent<Renderer>();
            return go.AddComponent<TextMesh>();
        }

        static void Gameplay()
        {
            // The goal markers sit at y -8 and 8, the table's two ends.
            GameObject playerGoal1 = Body("playergoal1", new Vector3(0, -8, TableZ));
            GameObject playerGoal2 = Body("playergoal2", new Vector3(0, 8, TableZ));
            GameObject tableGO = Body("Table", new Vector3(0, 0, TableZ));
            Table table = tableGO.AddComponent<Table>();
            table.playergoal1 = playerGoal1;
            table.playergoal2 = playerGoal2;
            Renderer(tableGO, new Vector3(8, 16, 1));
            // As a trigger over the whole 8 by 16 surface, the table collider reports contact
            // without blocking anything.
            tableGO.AddComponent<BoxCollider2D>().size = new Vector2(8, 16);
            tableGO.GetComponent<BoxCollider2D>().isTrigger = true;

            // Side walls are 1 thick and centred at x ±4.5, so they cover x 4 to 5 and y -9 to 9.
            // That closes the table's sides and the corners beyond its ends.
            Box("WallLeft", -4.5f, 0, 1, 18, false);
            Box("WallRight", 4.5f, 0, 1, 18, false);
            // End walls are 2 wide and centred at x ±3, covering 2 to 4 on each side and y 8 to 9
            // at each end. That leaves the 4-unit mouth from x -2 to 2.
            Box("WallBottomLeft", -3, -8.5f, 2, 1, false);
            Box("WallBottomRight", 3, -8.5f, 2, 1, false);
            Box("WallTopLeft", -3, 8.5f, 2, 1, false);
            Box("WallTopRight", 3, 8.5f, 2, 1, false);
            // The goal trigger fills the mouth and spans y -8.7 to -8.1, reaching 0.1 inside the
            // table edge at -8. The bottom one gets PlayerNum 1, the top one 2.
            Goal goal1 = Box("GoalBlockBottom", 0, -8.4f, 4, 0.6f, true).gameObject.AddComponent<Goal>();
            goal1.PlayerNum = 1;
            Goal goal2 = Box("GoalBlockTop", 0, 8.4f, 4, 0.6f, true).gameObject.AddComponent<Goal>();
            goal2.PlayerNum = 2;

            GameObject cameras = Body("Cameras", Vector3.zero);
            Camera spCamera = Body("SPCamera", new Vector3(0, 0, -10)).AddComponent<Camera>();
            Camera tpCamera = Body("TPCamera", new Vector3(0, 0, -10)).AddComponent<Camera>();
            // Both cameras carry the MainCamera tag.
            spCamera.tag = tpCamera.tag = "MainCamera";
            spCamera.transform.SetParent(cameras.transform);
            tpCamera.transform.SetParent(cameras.transform);

            // At x -5, the score root sits at the left wall's outer edge.
            GameObject scores = Body("Scores", new Vector3(-5, 0, TableZ));
            TextMesh p1Score = Mesh(scores, "P1Score");
            TextMesh p2Score = Mesh(scores, "P2Score");
            GameObject texts = Body("Texts", new Vector3(0, 0, TableZ));
            TextMesh countdown = Mesh(texts, "Countdown");
            // The countdown text gets scale, position and rotation tweens.
            countdown.gameObject.AddComponent<TweenScale>();
            countdown.gameObject.AddComponent<TweenPosition>();
            countdown.gameObject.AddComponent<TweenRotation>();
            TextMesh noticeP1 = Mesh(texts, "NoticeP1");
            TextMesh noticeP2 = Mesh(texts, "NoticeP2");

            // The UI root has no parent, so it is a scene root. Its Sprites child holds one Image
            // per paddle skin.
            GameObject ui = Ui.Node(null, "UI");
            GameObject sprites = Ui.Sprites(ui);
            UIGamePanel gamePanel = GamePanel(ui);
            UIGameMenuPanel menuPanel = MenuPanel(ui, sprites);
            GamePlayUIManager uiManager = ui.AddComponent<GamePlayUIManager>();
            uiManager.uiGamePanel = gamePanel;
            uiManager.uiMenuPanel = menuPanel;
            uiManager.p1Score = p1Score;
            uiManager.p2Score = p2Score;
            uiManager.countdownText = countdown;
            uiManager.notificationTextP1 = noticeP1;
            uiManager.notificationTextP2 = noticeP2;
            uiManager.sprites = sprites;

            GameObject managerGO = Body("GameManager", Vector3.zero);
            GamePlayManager manager = managerGO.AddComponent<GamePlayManager>();
            managerGO.AddComponent<InputManager>();
            uiManager.gamePlayManager = manager;
            // Both goals report to the same GameManager object.
            goal1.gameManagerGO = goal2.gameManagerGO = managerGO;
            manager.gamestate = GameState.MainMenu;
            manager.UIManagerGO = ui;
            manager.tableGO = tableGO;
            manager.playergoal1 = playerGoal1;
            manager.playergoal2 = playerGoal2;
            manager.playerGoalLine1 = goal1.gameObject;
            manager.playerGoalLine2 = goal2.gameObject;
            manager.player1Light = Body("Light1", new Vector3(0, -6, 0)).AddComponent<Light>();
            manager.player2Light = Body("Light2", new Vector3(0, 6, 0)).AddComponent<Light>();
            manager.player1Conf1 = Body("Confetti1A", Vector3.zero).AddComponent<ParticleSystem>();
            manager.player1Conf2 = Body("Confetti1B", Vector3.zero).AddComponent<ParticleSystem>();
            manager.player2Conf1 = Body("Confetti2A", Vector3.zero).AddComponent<ParticleSystem>();
            manager.player2Conf2 = Body("Confetti2B", Vector3.zero).AddComponent<ParticleSystem>();
            manager.goalScoredText = Body("GoalScored", Vector3.zero);
            // An empty array, so the manager has no goal text images to iterate.
            manager.goalTextImages = new Image[0];
            manager.gameAudio = Body("Audio", Vector3.zero).AddComponent<AudioListener>();
            manager.SPCamera = spCamera;
            manager.TPCamera = tpCamera;
            manager.gameScoreContainer = scores;
        }

        /// <summary>
        /// The win images start inactive; the pause button calls the panel's OnPause_Click.
        /// </summary>
        static UIGamePanel GamePanel(GameObject ui)
        {
            GameObject go = Ui.Node(ui, "GamePanel");
            UIGamePanel panel = go.AddComponent<UIGamePanel>();
            panel.aiImage = Ui.Image(go, "AIImage");
            panel.aiTextSpeech = Ui.Label(Ui.Node(go, "Intro"), "Speech");
            panel.P1WinText = Ui.Image(go, "P1Wins", false);
            panel.P1WinText.gameObject.AddComponent<TweenScale>();
            panel.P2WinText = Ui.Image(go, "P2Wins", false);
            panel.P2WinText.gameObject.AddComponent<TweenScale>();
            panel.pauseButton = Ui.Button(go, "Pause", panel.OnPause_Click);
            return panel;
        }

        static UIGameMenuPanel MenuPanel(GameObject ui, GameObject sprites)
        {
            GameObject go = Ui.Node(ui, "MenuPanel");
            UIGameMenuPanel panel = go.AddComponent<UIGameMenuPanel>();
            panel.sprites = sprites;
            panel.p1Image = Ui.Image(go, "P1Image");
            panel.p1CupImage = Ui.Image(go, "P1Cup");
            panel.p1ScoreLabel = Ui.Label(go, "P1Score");
            panel.p2Image = Ui.Image(go, "P2Image");
            panel.p2CupImage = Ui.Image(go, "P2Cup");
            panel.p2ScoreLabel = Ui.Label(go, "P2Score");
            panel.speechBubble_EOGLabel = Ui.Label(Ui.Node(go, "Speech"), "Text");
            panel.centreLabel = Ui.Label(go, "Centre");

            // The crown panel is the button the player taps to collect the reward.
            Button crownButton = Ui.Button(go, "CrownRewardButton", panel.OnCollectReward_Click);
            GameObject crownReward = Ui.Node(crownButton.gameObject, "CrownReward");
            Ui.Image(crownReward, "BronzeImage");
            Ui.Image(crownReward, "SilverImage");
            Ui.Image(crownReward, "GoldImage");
            panel.crownRewardButton = crownButton.gameObject;
            panel.collectButton = crownButton;

            panel.playerCrowns = Ui.Node(go, "PlayerCrowns");
            panel.playerCrowns.AddComponent<TweenScale>();
            Ui.Label(panel.playerCrowns, "Text");
            // WatchAd is nested under PlayerCrowns, so hiding that node also hides the button.
            Ui.Button(panel.playerCrowns, "WatchAd", panel.OnPlayAd_Click);

            panel.continuebutton = Ui.Button(go, "Continue", panel.OnForward_Click);
            panel.backbutton = Ui.Button(go, "Back", panel.OnBack_Click);
            panel.restartButton = Ui.Button(go, "Restart", panel.OnRestart_Click);
            // Each particle system sits on its own child of the menu panel.
            panel.ps_CollectSparkle_Bronze = Ui.Add<ParticleSystem>(go, "SparkleBronze");
            panel.ps_CollectSparkle_Silver = Ui.Add<ParticleSystem>(go, "SparkleSilver");
            panel.ps_CollectSparkle_Gold = Ui.Add<ParticleSystem>(go, "SparkleGold");
            panel.ps_CrownBurst = Ui.Add<ParticleSystem>(go, "CrownBurst");
            return panel;
        }
    }
}
