/*
 * Runs one air hockey match scene. Awake loads saved preferences. SetupGame picks orientation,
 * camera, theme and play state from the saved game type, and Update then runs a 3, 2, 1, PLAY
 * countdown before spawning the puck and paddles and handing them to the InputManager. Two states
 * steer control: the static sceneState follows the scene's stage, and gamestate is the state of
 * UpdateFSM, which turns UI and gameplay transitions into pause, resume, restart, game over and
 * scene loads. ScoredGoal counts goals until one side reaches maxGoals. The end of a match then
 * leads through an ad to the end-game screen, and challenge, championship and crown results are
 * written back through AppManager.saveDataManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

using UnityEngine.UI;

/// <summary>
/// Needs an InputManager on the same GameObject and a scene object named "appManager" carrying an
/// AppManager, since Start fetches both by those routes.
/// </summary>
public class GamePlayManager:  MonoBehaviour {

    /// <summary>
    /// State of UpdateFSM. Each transition acts only in the states that list it, so a Play
    /// transition takes effect only while this is MainMenu. Being public, its starting value can be
    /// set in the Inspector.
    /// </summary>
    public GameState         gamestate =  GameState.Gameover;
    /// <summary>
    /// Static, so it is shared by every instance and keeps its value across scene loads; Start
    /// resets it to Setup. Pause, resume and restart test it for Countdown to tell whether puck and
    /// paddles exist yet.
    /// </summary>
    public static SceneState sceneState = SceneState.Setup;

    /// <summary>
    /// A side wins once its score reaches this value (the test is &gt;=). StartLocalGame overwrites
    /// it with 7 before every local match, so the Inspector value does not survive into play.
    /// </summary>
    public int   maxGoals     = 10;
    /// <summary>
    /// Used as the z coordinate for the spawned puck and paddles.
    /// </summary>
    public float playingLevel = 1.00f;

    /// <summary>
    /// SetupGame sets SinglePlayer for "Championship" and "Duel Single", and StartTwoPlayerGame
    /// sets LocalTwoPlayer. With Multiplayer, StartNewGame spawns nothing.
    /// </summary>
    public  PlayState playState;

    public  GameObject UIManagerGO;
    private GamePlayUIManager uiManager;

    public GameObject tableGO;

    public  GameObject  playergoal1;
    public  GameObject  playergoal2;

    public  GameObject  playerGoalLine1;
    public  GameObject  playerGoalLine2;

    public  Light       player1Light;
    public  Light       player2Light;

    public  ParticleSystem  player1Conf1;
    public  ParticleSystem  player1Conf2;

    public  ParticleSystem  player2Conf1;
    public  ParticleSystem  player2Conf2;

    public GameObject goalScoredText;

    public Image[] goalTextImages;

    public AudioListener gameAudio;

    public Camera SPCamera;
    public Camera TPCamera;

    public GameObject gameScoreContainer;

    /// <summary>
    /// Runtime objects created by StartLocalGame and destroyed by EndGame; the component fields
    /// below belong to them.
    /// </summary>
    GameObject pucGO;
    GameObject p1GO;
    GameObject p2GO;

    BattonController p1Batton;
    BattonController p2Batton;

    Goal p1Goal;
    Goal p2Goal;

    /// <summary>
    /// Assigned only by InstantiateAI, so every use of it is guarded by playState == SinglePlayer.
    /// </summary>
    AIHockeyPlayer aiController;

    Puc   puc;
    Table table;

    InputManager inputManager;

    /// <summary>
    /// Zeroed by SetupGame and shown in the pause and end-game menus.
    /// </summary>
    int player1score;
    int player2score;

    /// <summary>
    /// Rewritten on every goal to whether player 1 scored it. After the deciding goal it names the
    /// match winner for challenges, rewards and championship progress.
    /// </summary>
    bool isPlayer1Winner;
    /// <summary>
    /// Held in a field because the ad result arrives later, in a callback.
    /// </summary>
    bool isRewardAd;

    // General Game vars
    Vector3 mouseLastPosition;

    /// <summary>
    /// Seconds since the last countdown step, and the number of steps taken so far.
    /// </summary>
    float countdownTimer;
    int   countdownCount;

    AppManager appManager;

    /// <summary>
    /// Added in Awake; the ad result callback hands its work to it instead of acting directly.
    /// </summary>
    TaskExecutor taskExecutor;

    void Awake( ) {

        // Awake runs before any Start in the scene, so the static save managers are loaded before
        // SetupGame reads game type, skins and progress.
        AppManager.saveDataManager = new SaveDataManager();
        AppManager.saveDataManager.LoadPrefs();

        AppManager.savePlayManager = new SavePlayManager();
        AppManager.savePlayManager.LoadPrefs();

        // Cached here because SetupGame, the puck, the paddles and the AI all receive this Table.
        table = tableGO.GetComponent<Table>();

        taskExecutor = gameObject.AddComponent<TaskExecutor>();
    }

    // Use this for initialization
    void Start() {

        // Found by object name, so the scene must contain an object called "appManager".
        appManager = GameObject.Find("appManager").GetComponent<AppManager>();
        inputManager = gameObject.GetComponent<InputManager>();

        uiManager = UIManagerGO.GetComponent<GamePlayUIManager>( );

        // SetupGame ends by switching to Countdown, so Setup lasts only for this call.
        sceneState = SceneState.Setup;

        SetupGame();
    }

    // Update is called once per frame
    void Update( ) {

        // Only Countdown does any work per frame. Play and Setup are driven by events and
        // UpdateFSM.
        switch ( sceneState ) {

            case SceneState.Countdown: {

                string text = "3";

                // Time.deltaTime is scaled, so while PauseGameplay holds timeScale at 0 the
                // countdown stands still.
                countdownTimer += Time.deltaTime;

                // The timer is zeroed instead of reduced, so any overshoot past one second is
                // dropped. Steps come about 1 s apart: step 1 shows "3", 2 shows "2", 3 shows "1",
                // 4 shows "PLAY", and step 5, about 5 s in, clears the text and starts the match.
                if ( countdownTimer > 1 ) {

                    // show countdown from 3 to 1, then PLAY
                    countdownTimer = 0;
                    countdownCount++;

                    switch ( countdownCount ) {

                        case 1:
                            text = "3"; break;

                        case 2:
                            text = "2"; break;

                        case 3:
                            text = "1"; break;

                        case 4:
                            text = "PLAY";
                            break;

                        case 5:
                            text = string.Empty;
                            // sceneState becomes Play before StartGame. Its Play transition is
                            // accepted only if gamestate is MainMenu at this moment.
                            sceneState = SceneState.Play;

                            countdownCount = 0;
                            uiManager.HideAIIntro();

                            StartGame();
                            uiManager.uiGamePanel.EnablePause( );
                            break;
                        }

                    // Called only on a step, so the text default set above is never shown between
                    // steps.
                    uiManager.SetCountdownText( text );
                }
                break;
            }
        }
    }

    /// <summary>
    /// Applies the saved table skin first. "Championship" and "Duel Single" take the same landscape
    /// single-player setup. Any other type gets portrait, the second camera and a widened table,
    /// and its playState is only set later by StartTwoPlayerGame. Scores, time scale and UI are
    /// then reset before the countdown starts.
    /// </summary>
    void SetupGame( ) {

        // Update theme
        string tableSkin = AppManager.saveDataManager.GetTableSkin();
        table.UpdateSkin( tableSkin );
        uiManager.UpdateThemeChanged( tableSkin );

        string gametype = AppManager.saveDataManager.GetGameType();

        if ( gametype == "Championship" ) {

            SetLandscapeMode();

            SPCamera.enabled = true;
            TPCamera.enabled = false;

            SetCameraBackground( );

            // The AudioListener is moved to whichever camera is active, so sound is heard from the
            // view in use.
            gameAudio.transform.position = SPCamera.transform.position;

            playState = PlayState.SinglePlayer;

            uiManager.SetupAIIntro();
        }
        else {

            if ( gametype == "Duel Single" ) {

                SetLandscapeMode();

                SPCamera.enabled = true;
                TPCamera.enabled = false;

                SetCameraBackground( );

                gameAudio.transform.position = SPCamera.transform.position;

                playState = PlayState.SinglePlayer;

                uiManager.SetupAIIntro();

            }
            else {

                SetPortraitMode();

                SPCamera.enabled = false;
                TPCamera.enabled = true;

                // Set as an absolute scale rather than multiplied, so repeated setups after a
                // restart don't grow the table further.
                tableGO.transform.localScale = new Vector3(1.4f, 1.2f, 1);
                gameScoreContainer.transform.position = new Vector3(2f, gameScoreContainer.transform.position.y, gameScoreContainer.transform.position.z);

                gameAudio.transform.position = TPCamera.transform.position;

                uiManager.HideAIIntro();
            }
        }

        countdownTimer = 0;

        // Restart can arrive from the pause menu while timeScale is 0, so it is restored here
        // before the countdown relies on deltaTime.
        Time.timeScale = 1;

        player1score = 0;
        player2score = 0;

        uiManager.ResetScores();

        uiManager.DisplayIngameUI();
        uiManager.uiGamePanel.DisablePause( );

        // Hands control to Update, which ends in StartGame.
        sceneState = SceneState.Countdown;
    }

    void SetPortraitMode( ) {
        // Allows only upright portrait and forces it.
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;

        Screen.orientation = ScreenOrientation.Portrait;
    }

    /// <summary>
    /// Only portrait rotations are turned off. The landscape autorotate flags keep whatever value
    /// they last had.
    /// </summary>
    void SetLandscapeMode( ) {
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;

        Screen.orientation = ScreenOrientation.LandscapeRight;
    }

    /// <summary>
    /// Branches on the same game type strings as SetupGame, so both must change together.
    /// </summary>
    void StartGame( ) {

        string gametype = AppManager.saveDataManager.GetGameType();

        if ( gametype == "Championship" ) {

            StartSinglePlayerGame();

        } else if ( gametype == "Duel Single" ) {

            StartSinglePlayerGame();

        } else {

            StartTwoPlayerGame();
        }
    }

    /// <summary>
    /// Runs the match state machine. A transition that the current state does not list is ignored.
    /// MainMenu is the state both before play starts (during the countdown) and on the end-game
    /// screen. Play means a live match, Pause means the menu is open, and Gameover means waiting
    /// for FinishGame.
    /// </summary>
    public void UpdateFSM( GameTransitions gametransition ) {

        switch ( gamestate ) {

        case GameState.MainMenu:

            switch ( gametransition ) {

            case GameTransitions.Pause:
                PauseGameplay();
                break;

            case GameTransitions.Back:
                // Challenges are checked before leaving the scene, so the result of the match just
                // played counts.
                UpdateChallenges();
                LoadMainMenu();
                break;

            case GameTransitions.Resume:

                UpdateChallenges();

                if ( AppManager.saveDataManager.saveData.GameData.GameType == "Championship" ) {

                    // ProgressChampionship has already advanced and capped the progress at the
                    // number of characters, so this test is true after the win that completes the
                    // championship. That win loads the award scene instead of the menu.
                    if ( AppManager.saveDataManager.saveData.GameData.GameType == "Championship" && isPlayer1Winner && ( AppManager.saveDataManager.saveData.GameData.ChampionshipProgress == AppManager.saveDataManager.saveData.CharacterContainer.Characters.Length )) {

                        StartCoroutine (appManager.LoadLevel ("ChampionshipAward"));

                    } else {

                        LoadMainMenu();
                    }

                } else {

                    // Non-championship types reset the saved game type to "None" and save before
                    // returning to the main menu.
                    AppManager.saveDataManager.SetGameType("None");
                    AppManager.saveDataManager.SavePrefs();

                    LoadMainMenu();
                }
                break;

            case GameTransitions.Restart:

                // A restart after a championship win undoes the progress that win gave, so the
                // same opponent is not counted twice.
                if ( AppManager.saveDataManager.saveData.GameData.GameType == "Championship" && isPlayer1Winner ) {

                    RevertChampionship();
                }

                AppManager.saveDataManager.SavePrefs();

                // gamestate stays MainMenu here, so the Play transition sent when the new
                // countdown ends is accepted.
                sceneState = SceneState.Setup;
                SetupGame();
                break;

            case GameTransitions.Play:
                gamestate = GameState.Play;
                // Spawns puck and paddles; see StartLocalGame.
                StartNewGame();
                break;

            case GameTransitions.Quit:
                UpdateChallenges();
                Quit();
                break;
            }
            break;

        case GameState.Play:

            switch ( gametransition ) {
            case GameTransitions.Pause:
                PauseGameplay();
                break;

            case GameTransitions.Gameover:
                // ScoredGoal sends this in Play. The longer delay leaves the final goal on screen
                // before the UI is hidden.
                GameOver(2.5f);
                break;
            }
            break;

        case GameState.Pause:

            switch ( gametransition ) {

            case GameTransitions.Back:

                // Puck and paddles are spawned only when the countdown ends, so EndGame runs only
                // after that point.
                if ( sceneState != SceneState.Countdown ) {
                    EndGame();
                }

                if ( AppManager.saveDataManager.saveData.GameData.GameType == "Championship" ) {
                    StartCoroutine (appManager.LoadLevel ("ChampionshipMenu"));

                } else {
                    StartCoroutine (appManager.LoadLevel ("MainMenu"));
                }

                break;

            case GameTransitions.Resume:
                ResumeGameplay();
                break;

            case GameTransitions.Restart:
                if ( sceneState != SceneState.Countdown ) {
                    EndGame();
                }
                // Set to MainMenu so that the Play transition from the new countdown is accepted.
                gamestate = GameState.MainMenu;
                SetupGame();
                break;

            case GameTransitions.Quit:
                Quit();
                break;

            case GameTransitions.Gameover:
                // From the pause state the end-game path starts almost at once.
                GameOver(0.1f);
                break;
            }
            break;

        case GameState.Gameover:
            // Only the MainMenu transition sent by FinishGame leaves this state.
            if (gametransition == GameTransitions.MainMenu) {

                gamestate = GameState.MainMenu;

                // A non-reward ad. Its callback, or the branch taken when no ad is ready, opens
                // the end-game screen.
                PlayAd(false);
            }
            break;
        }
    }

    /// <summary>
    /// Championship matches return to the championship menu, and every other type returns to the
    /// main menu.
    /// </summary>
    void LoadMainMenu( ) {

        if ( AppManager.saveDataManager.saveData.GameData.GameType == "Championship" ) {

            StartCoroutine (appManager.LoadLevel ("ChampionshipMenu"));

        } else {

            StartCoroutine (appManager.LoadLevel ("MainMenu"));
        }
    }

    /// <summary>
    /// PauseGameplay always switches to landscape, so "Duel Multiple" is turned back to portrait
    /// here. If the pause came during the countdown, the state returns to MainMenu so the
    /// countdown's Play transition still lands.
    /// </summary>
    void ResumeGameplay( ) {

        if ( AppManager.saveDataManager.GetGameType() == "Duel Multiple" ) {
            SetPortraitMode();
        }

        if ( sceneState == SceneState.Countdown ) {
            gamestate = GameState.MainMenu;

        } else {
            gamestate = GameState.Play;
        }

        Time.timeScale = 1;
        uiManager.DisplayIngameUI();
    }

    void PauseGameplay( ) {

        // Landscape is forced while the pause menu is shown, whatever the game type.
        SetLandscapeMode();

        gamestate = GameState.Pause;

        // A timeScale of 0 also freezes the countdown and any WaitForSeconds in running
        // coroutines, such as ResetPuc and FlashLights.
        Time.timeScale = 0;
        uiManager.DisplayIngameMenu();
        uiManager.SetupPauseMenu( player1score, player2score, AppManager.saveDataManager.GetPlayer1Skin(), AppManager.saveDataManager.GetPlayer2Skin() );
    }


    /// <summary>
    /// The objects are destroyed at once, and the delay only holds back the UI change. timeScale is
    /// set to 1 so the WaitForSeconds in FinishGame can elapse even when game over comes from the
    /// paused state.
    /// </summary>
    void GameOver( float delay) {

        gamestate = GameState.Gameover;

        EndGame();

        Time.timeScale = 1;
        StartCoroutine (FinishGame (delay));
    }

    void ShowEndGame( ) {

        Time.timeScale = 1;
        uiManager.DisplayEndgameMenu();

        // Only the two single-player types show crowns and a reward ratio. For this screen
        // GetGemReward is used only for the ratio it returns.
        if ( ( AppManager.saveDataManager.saveData.GameData.GameType == "Duel Single" ) || ( AppManager.saveDataManager.saveData.GameData.GameType == "Championship" ) ) {

            uiManager.SetCrowns( AppManager.saveDataManager.saveData.PlayerData.GemCount, false, 0 );

            int ratio   = 0;
            int crowns  = 0;

            GetGemReward( out ratio, out crowns );
            uiManager.SetupEndgameMenu( true, isPlayer1Winner, player1score, player2score, ratio, AppManager.saveDataManager.GetPlayer1Skin(), AppManager.saveDataManager.GetPlayer2Skin() );

        } else {

            // Two-player matches switch to landscape for the end-game menu.
            SetLandscapeMode();

            uiManager.SetupEndgameMenu( false, isPlayer1Winner, player1score, player2score, 0, AppManager.saveDataManager.GetPlayer1Skin(), AppManager.saveDataManager.GetPlayer2Skin() );
        }
    }

    void Quit( ) {
        Application.Quit();
    }

    /// <summary>
    /// The wait uses scaled time. The MainMenu transition sent afterwards is the one the Gameover
    /// state waits for, and it starts the ad.
    /// </summary>
    IEnumerator FinishGame( float delay ) {

        yield return new WaitForSeconds (delay);

        uiManager.HideIngameUI();

        UpdateFSM(GameTransitions.MainMenu);

        yield break;
    }

    /// <summary>
    /// Leaves playState as SetupGame set it.
    /// </summary>
    internal void StartSinglePlayerGame( ) {
        UpdateFSM(GameTransitions.Play);
    }

    internal void StartTwoPlayerGame( ) {
        playState = PlayState.LocalTwoPlayer;
        UpdateFSM(GameTransitions.Play);
    }

    /// <summary>
    /// Puck and paddles are spawned only for local play states. The puck is then reset for the
    /// opening faceoff.
    /// </summary>
    void StartNewGame( ) {

        if ( playState != PlayState.Multiplayer ) {

            StartLocalGame();
            puc.Reset();
        }
    }

    void StartLocalGame( ) {

        // Every local match is played to 7 goals.
        maxGoals = 7;
        // Scoring is enabled again on both goal lines, as after a normal goal.
        ResetGoals();

        // The puck must exist before the players, because InstantiateAI passes it to the AI
        // controller. InputManager is given the paddles only after both exist.
        InstantiatePuc();
        InstantiatePlayers();

        inputManager.Initialise(p1GO, p2GO, tableGO, playState);
    }

    /// <summary>
    /// Only the single-player camera gets a per-skin background. A skin name not listed leaves the
    /// colour unchanged.
    /// </summary>
    void SetCameraBackground( ) {

        switch ( AppManager.saveDataManager.GetTableSkin() ) {

        case "Basic":
            SPCamera.backgroundColor = Color.black;
            break;

        case "Tennis":
            SPCamera.backgroundColor = Color.black;
            break;

        case "Space":

            SPCamera.backgroundColor = new Color(0, 0.05f, 0);
            break;

        case "Roman":
            SPCamera.backgroundColor = new Color(0.05f, 0, 0);
            break;

        case "Metal":
            SPCamera.backgroundColor = new Color(0.05f, 0.05f, 0.05f);
            break;

        case "Egypt":
            SPCamera.backgroundColor = new Color(0.05f, 0.05f, 0.05f);
            break;

        case "Japan":
            SPCamera.backgroundColor = new Color(0.05f, 0.05f, 0.05f);
            break;

        case "Ether":
            SPCamera.backgroundColor = new Color(0.05f, 0.05f, 0.05f);
            break;

        case "Fire":
            SPCamera.backgroundColor = new Color(0.05f, 0.01f, 0);
            break;

        case "Ice":
            SPCamera.backgroundColor = new Color(0, 0, 0.05f);
            break;
        }
    }

    /// <summary>
    /// Input and touch are turned off and the objects deactivated before they are destroyed, so
    /// nothing acts on them during the rest of the frame. The AI controller exists only in
    /// single-player and is only touched then.
    /// </summary>
    void EndGame( ) {

        inputManager.SetActive(false);

        p1Batton.DeactivateTouch();
        p2Batton.DeactivateTouch();

        p1Batton.SetActive(false);
        p2Batton.SetActive(false);

        puc.SetActive(false);

        if ( playState == PlayState.SinglePlayer ) {

            aiController.SetActive(false);
            Destroy( aiController );
        }

        Destroy(p1Batton);
        Destroy(p1GO);

        Destroy(p2Batton);
        Destroy(p2GO);

        Destroy(puc);
        Destroy(pucGO);
    }

    void InstantiatePuc( ) {

        // The prefab must sit under a Resources folder at this path for Resources.Load to find it.
        GameObject pucPrefab = Resources.Load("AirHockey/Prefabs/Models/puc") as GameObject;

        pucGO = Instantiate(pucPrefab, new Vector3(0, 0, playingLevel), Quaternion.Euler(new Vector3(0, 0, 0)));

        puc = pucGO.GetComponent<Puc>();

        puc.UpdateSkin( AppManager.saveDataManager.GetTableSkin() );

        // Only single-player puck setup receives the table.
        if ( playState == PlayState.SinglePlayer ) {
            puc.Initialise(table);
        }
    }

    void InstantiatePlayers( ) {
        InstantiateP1();

        if ( playState == PlayState.SinglePlayer ) {
            InstantiateAI();

        } else {
            InstantiateP2();
        }
    }

    /// <summary>
    /// Maps player 1's saved skin to a prefab, defaulting to "P1_batton" for an unknown skin. Any
    /// prefab other than the two plain paddles is spawned turned 180 degrees about z. For example,
    /// skin "P2_batton" maps to itself, is not turned, and spawns at (0, -4, playingLevel).
    /// </summary>
    void InstantiateP1( ) {

        string name = GetBattonFName( AppManager.saveDataManager.GetPlayer1Skin() );

        bool isP2 = true;

        if ( name == string.Empty ) {
            name = "P1_batton";
        }

        if ( ( name == "P1_batton" )    || ( name == "P2_batton" ) ) {
            isP2 = false;
        }

        GameObject playerPrefab = Resources.Load("AirHockey/Prefabs/Models/" + name) as GameObject;

        if ( isP2 ) {

            p1GO = Instantiate(playerPrefab, new Vector3(0, -4, playingLevel), Quaternion.Euler(new Vector3(0, 0, 180)));

        } else {

            p1GO = Instantiate(playerPrefab, new Vector3(0, -4, playingLevel), Quaternion.Euler(new Vector3(0, 0, 0)));
        }

        // The prefab may carry an AI controller. It is removed so that this paddle is driven only
        // by the player.
        AIHockeyPlayer ai = p1GO.GetComponent<AIHockeyPlayer>();

        if ( ai != null ) {
            Destroy( ai );
        }

        p1Batton = p1GO.GetComponent<BattonController>();

        p1Batton.Initialise(1, table, false);

        // Player 1's paddle alone is scaled up by 1.2.
        p1GO.transform.localScale = p1GO.transform.localScale * 1.2f;
    }

    /// <summary>
    /// Same skin mapping for a human player 2, defaulting to "P2_batton", spawned at y = 4 with its
    /// AI controller removed.
    /// </summary>
    void InstantiateP2( ) {

        string name = GetBattonFName( AppManager.saveDataManager.GetPlayer2Skin() );

        if ( name == string.Empty ) {
            name = "P2_batton";
        }

        GameObject playerPrefab = Resources.Load("AirHockey/Prefabs/Models/" + name) as GameObject;

        p2GO = Instantiate(playerPrefab, new Vector3(0, 4, playingLevel), Quaternion.Euler(new Vector3(0, 0, 0)));

        p2Batton = p2GO.GetComponent<BattonController>();

        AIHockeyPlayer ai = p2GO.GetComponent<AIHockeyPlayer>();

        if ( ai != null ) {
            Destroy( ai );
        }

        p2Batton.Initialise(2, table, false);
    }

    /// <summary>
    /// Player 2 as the computer. The prefab must carry an AIHockeyPlayer, since it is fetched and
    /// initialised without a null check; the true flag marks the paddle as AI-driven.
    /// </summary>
    void InstantiateAI( ) {

        string name = GetBattonFName( AppManager.saveDataManager.GetPlayer2Skin() );

        if ( name == string.Empty ) {
            name = "AIMiserableMarv";
        }

        GameObject aiPrefab = Resources.Load("AirHockey/Prefabs/Models/" + name) as GameObject;

        p2GO = Instantiate(aiPrefab, new Vector3(0, 4, playingLevel), Quaternion.Euler(new Vector3(0, 0, 0)));

        p2Batton = p2GO.GetComponent<BattonController>();

        p2Batton.Initialise(2, table, true);

        aiController = p2GO.GetComponent<AIHockeyPlayer>();
        aiController.Initialise(p2Batton, puc, table, playergoal1, playergoal2);
        aiController.Activate();
    }

    /// <summary>
    /// Maps a saved skin name to its prefab file name. An unknown name gives an empty string, and
    /// each caller replaces that with its own default prefab.
    /// </summary>
    string GetBattonFName( string name ) {
        
        switch ( name ) {

        case "P1_batton":

            return "P1_batton";

        case "P2_batton":
        
            return "P2_batton";

        case "Miserable Marv":
            
            return "AIMiserableMarv";

        case "Cheesy Ace":
            
            return "AICheesyAce";

        case "Caelus":
            
            return "AICaelus";

        case "Mighty Marz":
            
            return "AIMightyMarz";

        case "Ima Neverlosen":
            
            return "AIImaNeverlosen";

        case "Tuten Kaboom":
            
            return "AITutenKaboom";

        case "Iclops":
            
            return "AIIclops";

        case "Onna Bugeisha":
            
            return "AIOnnaBugeisha";

        case "Chilli Bear":
            
            return "AIChilliBear";

        case "Ice Cool":

            return "AIIceCool";
        }

        return String.Empty;
    }

    /// <summary>
    /// The argument is the number of the player whose goal was hit, so 1 means player 2 scored and
    /// any other value counts as a player 1 goal. For example, loser = 2 with player 1 on 6 raises
    /// the score to 7, which reaches maxGoals, ends the match and then updates the championship.
    /// </summary>
    public void ScoredGoal( int loser ) {

        table.PlayGoalSound();

        isPlayer1Winner = ( loser != 1 );

        if ( isPlayer1Winner ) {

            player1score++;

            // detect player 1 Scored GOAL
            if ( player1score >= maxGoals ) {

                uiManager.ShowGameOverText( isPlayer1Winner );

                UpdateFSM( GameTransitions.Gameover );
                // The Gameover transition comes first. It sets gamestate to Gameover, so a
                // ResetPuc still waiting from an earlier goal will not put the puck back.
                ProgressChampionship();

            } else {

                StartCoroutine (FlashLights (loser));
                StartCoroutine (ResetPuc (loser));
            }

        } else {

            player2score++;

            // detect player 2 Scored GOAL
            if ( player2score >= maxGoals ) {

                uiManager.ShowGameOverText( isPlayer1Winner );

                UpdateFSM( GameTransitions.Gameover );
                ProgressChampionship();

            } else {

                StartCoroutine (FlashLights (loser));
                StartCoroutine (ResetPuc (loser));
            }
        }

        // The scoreboard is updated in every case, including the deciding goal.
        uiManager.UpdateScores( player1score, player2score, isPlayer1Winner );

        if ( playState == PlayState.SinglePlayer ) {
            aiController.UpdateFSM( AIHockeyPlayer.AITransition.GoalSored );
        }
    }

    /// <summary>
    /// Flashes the light on the given player's side: red, blue, red, blue, red in 0.2 s steps,
    /// about 1 s in all, then white. Each red step restarts both confetti systems, Stop then Play,
    /// so they fire again even if still playing.
    /// </summary>
    IEnumerator FlashLights( int playernum ) {

        Light activeLight;
        ParticleSystem activeConf1;
        ParticleSystem activeConf2;

        if ( playernum == 1 ) {

            activeLight = player1Light;
            activeConf1 = player1Conf1;
            activeConf2 = player1Conf2;

        } else {

            activeLight = player2Light;
            activeConf1 = player2Conf1;
            activeConf2 = player2Conf2;

        }

        activeLight.color = Color.red;

        activeConf1.Stop();
        activeConf1.Play( );

        activeConf2.Stop();
        activeConf2.Play( );

        yield return new WaitForSeconds(0.2f);

        activeLight.color = Color.blue;
        yield return new WaitForSeconds(0.2f);

        activeLight.color = Color.red;
        activeConf1.Stop();
        activeConf1.Play( );

        activeConf2.Stop();
        activeConf2.Play( );

        yield return new WaitForSeconds(0.2f);
         
        activeLight.color = Color.blue;
        yield return new WaitForSeconds(0.2f);

        activeLight.color = Color.red;
        activeConf1.Stop();
        activeConf1.Play( );

        activeConf2.Stop();
        activeConf2.Play( );

        yield return new WaitForSeconds(0.2f);

        activeLight.color = Color.white;
    }

    /// <summary>
    /// Keeps the puck out of play for 2 s of scaled time, then returns it with the conceding
    /// player's number. The Unity object check is false once the puck has been destroyed. The AI is
    /// told to defend only if the match is still live and not paused.
    /// </summary>
    IEnumerator ResetPuc( int playernum ) {

        puc.DisablePuc();

        yield return new WaitForSeconds(2);

        if ( puc && ( gamestate != GameState.Gameover )) {

            // Need to check for Game End here as a double goal will cause crash otherwise
            puc.Reset(playernum);

            puc.EnablePuc();

            if ( ( playState == PlayState.SinglePlayer ) && ( gamestate == GameState.Play )) {
                aiController.UpdateFSM( AIHockeyPlayer.AITransition.DefensePassive );
            }
        }

        // Runs even when the puck is not brought back, so both goals can score again.
        ResetGoals();
    }

    /// <summary>
    /// Fetches the Goal components again on each call instead of caching them.
    /// </summary>
    void ResetGoals( ) {

        p1Goal = playerGoalLine1.GetComponent<Goal>();
        p1Goal.EnableScoring();

        p2Goal = playerGoalLine2.GetComponent<Goal>();
        p2Goal.EnableScoring();
    }

    // Challenges
    void UpdateChallenges( ) {

        for ( int i = 0; i < AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray.Length; i++ ) {

            ChallengeData challenge     = AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i];
            PlayerData    playerData    = AppManager.saveDataManager.saveData.PlayerData;

            // If not already achieved, check if the current challenge has been hit, and reward the content to player
            if ( AppManager.saveDataManager.saveData.AcheivedChallenges.ContainsItemData( AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i].Name ) == false ) {

                if ( challenge.Type == "Single" ) {

                    if ( challenge.Name == Challenges.PlayP1Match.ToString() ) {

                        if ( AppManager.saveDataManager.saveData.GameData.GameType == "Duel Single" ) {
                            AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData( challenge );
                            playerData.UncollectedGemCount += challenge.GemCost;
                        }

                    } else if ( challenge.Name == Challenges.PlayP2Match.ToString() ) {

                        if ( AppManager.saveDataManager.saveData.GameData.GameType == "Duel Multiple" ) {
                            AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData( challenge );
                            playerData.UncollectedGemCount += challenge.GemCost;
                        }

                    } else if ( challenge.Name == Challenges.PlayChMatch.ToString() ) {

                        if ( AppManager.saveDataManager.saveData.GameData.GameType == "Championship" ) {
                            AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData( challenge );
                            playerData.UncollectedGemCount += challenge.GemCost;
                        }

                    } else if ( challenge.Name == Challenges.WinP1Match.ToString() ) {

                        if ( ( isPlayer1Winner == true ) && ( AppManager.saveDataManager.saveData.GameData.GameType == "Duel Single" )) {
                            AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData( challenge );
                            playerData.UncollectedGemCount += challenge.GemCost;
                        }

                    } else if ( challenge.Name == Challenges.WinP2Match.ToString() ) {

                        if ( ( isPlayer1Winner == true ) && ( AppManager.saveDataManager.saveData.GameData.GameType == "Duel Multiple" )) {
                            AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData( challenge );
                            playerData.UncollectedGemCount += challenge.GemCost;
                        }

                    } else if ( challenge.Name == Challenges.WinChampionshipMatch.ToString() ) {

                        if ( ( isPlayer1Winner == true ) && ( AppManager.saveDataManager.saveData.GameData.GameType == "Championship" )) {
                            AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData( challenge );
                            playerData.UncollectedGemCount += challenge.GemCost;
                        }

                    } else if ( challenge.Name == Challenges.Win3InARow.ToString() ) {

                        // GamesInARow goes up on each single-player win and back to 0 on any other
                        // result, while this challenge is still unachieved. For example three wins
                        // give 1, 2, 3 and the award, and a loss at 2 starts again from 0.
                        if ( ( isPlayer1Winner == true ) && ( ( AppManager.saveDataManager.saveData.GameData.GameType == "Duel Single" ) || ( AppManager.saveDataManager.saveData.GameData.GameType == "Championship" ))) {

                            playerData.GamesInARow++;

                            if ( playerData.GamesInARow == 3 ) {
                                AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData( challenge );
                                playerData.UncollectedGemCount += challenge.GemCost;
                            }

                        } else {
                            playerData.GamesInARow = 0;
                        }       

                    } else if ( challenge.Name == Challenges.WinNoLoss.ToString() ) {

                        // A win in single-player with the opponent kept at 0 goals.
                        if ( ( isPlayer1Winner == true ) && ( player2score == 0 ) && ( ( AppManager.saveDataManager.saveData.GameData.GameType == "Duel Single" ) || ( AppManager.saveDataManager.saveData.GameData.GameType == "Championship" ))) {
                            
                            AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData( challenge );
                            playerData.UncollectedGemCount += challenge.GemCost;
                        }

                    } else if ( challenge.Name == Challenges.WinChampionship.ToString() ) {

                        // Same test as the award scene in UpdateFSM: a championship win with
                        // progress equal to the character count.
                        if (( AppManager.saveDataManager.saveData.GameData.GameType == "Championship" ) && ( isPlayer1Winner == true ) && ( AppManager.saveDataManager.saveData.GameData.ChampionshipProgress == AppManager.saveDataManager.saveData.CharacterContainer.Characters.Length )) {
                            
                            AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData( challenge );
                            playerData.UncollectedGemCount += challenge.GemCost;
                        }
                    }

                } else if (challenge.Type == "Beat") {

                    // "Beat" challenges need a single-player win, and the opponent's skin must
                    // match the character named by the challenge.
                    if ( isPlayer1Winner == true ) {

                        if ( ( AppManager.saveDataManager.saveData.GameData.GameType == "Duel Single" ) || ( AppManager.saveDataManager.saveData.GameData.GameType == "Championship" )) {

                            if ( challenge.Name == Challenges.BeatMiserableMarv.ToString() ) {
                                AcheiveBeatChallenge( "Miserable Marv", challenge );

                            } else if ( challenge.Name == Challenges.BeatCheesyAce.ToString() ) {
                                AcheiveBeatChallenge( "Cheesy Ace", challenge );

                            } else if ( challenge.Name == Challenges.BeatCaelus.ToString() ) {
                                AcheiveBeatChallenge( "Caelus", challenge );

                            } else if ( challenge.Name == Challenges.BeatMightyMarz.ToString() ) {
                                AcheiveBeatChallenge( "Mighty Marz", challenge );

                            } else if ( challenge.Name == Challenges.BeatImaNeverlosen.ToString() ) {
                                AcheiveBeatChallenge( "Ima Neverlosen", challenge );

                            } else if ( challenge.Name == Challenges.BeatTutenKaboom.ToString() ) {
                                AcheiveBeatChallenge( "Tuten Kaboom", challenge );

                            } else if ( challenge.Name == Challenges.BeatOnnaBugeisha.ToString() ) {
                                AcheiveBeatChallenge( "Onna Bugeisha", challenge );

                            } else if ( challenge.Name == Challenges.BeatIclops.ToString() ) {
                                AcheiveBeatChallenge( "Iclops", challenge );

                            } else if ( challenge.Name == Challenges.BeatChilliBear.ToString() ) {
                                AcheiveBeatChallenge( "Chilli Bear", challenge );

                            } else if ( challenge.Name == Challenges.BeatIceCool.ToString() ) {
                                AcheiveBeatChallenge( "Ice Cool", challenge );
                            }
                        }
                    }

                } else if ( challenge.Type == "Thrash" ) {
                    
                    // "Thrash" challenges need a single-player shutout win against the named
                    // character.
                    if ( ( isPlayer1Winner == true ) && ( player2score == 0 ) && (( AppManager.saveDataManager.saveData.GameData.GameType == "Duel Single" ) || ( AppManager.saveDataManager.saveData.GameData.GameType == "Championship" ))) {

                        if ( challenge.Name == Challenges.WNLMiserableMarv.ToString() ) {
                            AcheiveWNLChallenge( "Miserable Marv", challenge );

                        } else if ( challenge.Name == Challenges.WNLCheesyAce.ToString() ) {
                            AcheiveWNLChallenge( "Cheesy Ace", challenge );

                        } else if ( challenge.Name == Challenges.WNLCaelus.ToString() ) {
                            AcheiveWNLChallenge( "Caelus", challenge );

                        } else if ( challenge.Name == Challenges.WNLMightyMarz.ToString() ) {
                            AcheiveWNLChallenge( "Mighty Marz", challenge );

                        } else if ( challenge.Name == Challenges.WNLImaNeverlosen.ToString() ) {
                            AcheiveWNLChallenge( "Ima Neverlosen", challenge );

                        } else if ( challenge.Name == Challenges.WNLTutenKaboom.ToString() ) {
                            AcheiveWNLChallenge( "Tuten Kaboom", challenge );

                        } else if ( challenge.Name == Challenges.WNLOnnaBugeisha.ToString() ) {
                            AcheiveWNLChallenge( "Onna Bugeisha", challenge );

                        } else if ( challenge.Name == Challenges.WNLIclops.ToString() ) {
                            AcheiveWNLChallenge( "Iclops", challenge );

                        } else if ( challenge.Name == Challenges.WNLChilliBear.ToString() ) {
                            AcheiveWNLChallenge( "Chilli Bear", challenge );

                        } else if ( challenge.Name == Challenges.WNLIceCool.ToString() ) {
                            AcheiveWNLChallenge( "Ice Cool", challenge );
                        }
                    }

                } else if ( challenge.Type == "WTIAR" ) {
                }
            }
        }

        AppManager.saveDataManager.SavePrefs();
    }

    /// <summary>
    /// Awards the challenge only when player 2's saved skin equals the given character name.
    /// </summary>
    void AcheiveBeatChallenge( string ainame, ChallengeData challenge ) {
        
        if ( AppManager.saveDataManager.GetPlayer2Skin() == ainame ) {

            AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData( challenge );
            AppManager.saveDataManager.saveData.PlayerData.UncollectedGemCount += challenge.GemCost;
        }
    }

    /// <summary>
    /// Same matching rule as AcheiveBeatChallenge, used for the shutout challenges.
    /// </summary>
    void AcheiveWNLChallenge( string ainame, ChallengeData challenge ) {
        
        if ( AppManager.saveDataManager.GetPlayer2Skin() == ainame ) {

            AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData( challenge );
            AppManager.saveDataManager.saveData.PlayerData.UncollectedGemCount += challenge.GemCost;
        }
    }

    /// <summary>
    /// Records the final score as the last championship game, then advances progress only when the
    /// beaten opponent is the next one in order. For example, progress 3 against opponent id 3
    /// becomes 4, while beating opponent id 1 at progress 3 changes nothing. Progress is capped at
    /// the number of characters.
    /// </summary>
    void ProgressChampionship( ) {

        if ( AppManager.saveDataManager.GetGameType() == "Championship" ) {

            LastGamePlayedManager lastPlayed = new LastGamePlayedManager();

            lastPlayed.LoadPrefs();
            lastPlayed.lastPlayData.GameType = "Championship";
            lastPlayed.lastPlayData.Player1Score = player1score;
            lastPlayed.lastPlayData.Player2Score = player2score;
            lastPlayed.SavePrefs();

            if ( isPlayer1Winner ) {

                int championshipProgress = AppManager.saveDataManager.GetChampionshipProgress();
                int opponetProgress = GetChampOppositionId();

                if ( championshipProgress == opponetProgress ) {

                    championshipProgress++;

                    if ( championshipProgress > AppManager.saveDataManager.saveData.CharacterContainer.Characters.Length ) {
                        championshipProgress = AppManager.saveDataManager.saveData.CharacterContainer.Characters.Length;
                    }

                    AppManager.saveDataManager.SetChampionshipProgress( championshipProgress );
                }
            }
        }
    }

    /// <summary>
    /// Undoes the advance made by ProgressChampionship when a won championship match is restarted.
    /// It only acts when the progress is one above the current opponent's id.
    /// </summary>
    void RevertChampionship( ) {

        if ( AppManager.saveDataManager.GetGameType() == "Championship" ) {

            int championshipProgress = AppManager.saveDataManager.GetChampionshipProgress();
            int opponetProgress = GetChampOppositionId();

            // For example, progress 4 against opponent id 3 goes back to 3. With an unknown
            // opponent (id -1), progress 0 passes the first test, and the > 0 check stops it going
            // negative.
            if ( championshipProgress == opponetProgress + 1 ) {

                if ( championshipProgress > 0 ) {
                    championshipProgress--;
                    AppManager.saveDataManager.SetChampionshipProgress( championshipProgress );
                }
            }
        }
    }

    /// <summary>
    /// Championship order of the opponents, by player 2's skin, from 0 to 9. An unknown skin gives
    /// -1, which matches no progress value of 0 or more.
    /// </summary>
    int GetChampOppositionId( ) {

        switch ( AppManager.saveDataManager.GetPlayer2Skin() ) {

            case "Miserable Marv":
                return 0;

            case "Cheesy Ace":
                return 1;

            case "Caelus":
                return 2;

            case "Mighty Marz":
                return 3;

            case "Ima Neverlosen":
                return 4;

            case "Tuten Kaboom":
                return 5;

            case "Onna Bugeisha":
                return 6;

            case "Iclops":
                return 7;

            case "Chilli Bear":
                return 8;

            case "Ice Cool":
                return 9;
        }

        return -1;
    }

    /// <summary>
    /// Base crown reward for beating each opponent, rising from 2 to 13 through the championship
    /// order. An unknown skin gives 0.
    /// </summary>
    int GetCharacterGameReward( ) {

        switch ( AppManager.saveDataManager.GetPlayer2Skin() ) {

        case "Miserable Marv":
            return 2;
            
        case "Cheesy Ace":
            return 4;
            
        case "Caelus":
            return 6;
            
        case "Mighty Marz":
            return 7;

        case "Ima Neverlosen":
            return 8;

        case "Tuten Kaboom":
            return 9;

        case "Onna Bugeisha":
            return 10;

        case "Iclops":
            return 11;

        case "Chilli Bear":
            return 12;

        case "Ice Cool":
            return 13;
        }

        return 0;
    }

    // ADVERTS
    internal bool PlayAd( bool isReward ) {

        Debug.Log ("PlayAd:" + isRewardAd);

        if (Advertisement.IsReady( )) {

            isRewardAd = isReward;

            ShowOptions showOptions = new ShowOptions();

            showOptions.resultCallback = (ShowResult result) => {

                // The result callback does no work itself; it passes a delegate to taskExecutor.
                taskExecutor.ScheduleTask(delegate () {

                    Debug.Log ("close Ad" + result);

                    // A reward ad grants crowns when it was watched to the end. Any other ad leads
                    // on to the end-game screen, whatever the result of the ad.
                    if (isRewardAd) {
                        if (result == ShowResult.Finished) {
                            AwardAdCrowns();
                        }
                    } else {
                        ShowEndGame ();
                    }
                });
            };

            // A null placement id asks Unity Ads for its default placement.
            Advertisement.Show(null, showOptions);

            return true;

        } else {
            
            Debug.Log ("GAMEADS: No available Adverts");

            ShowEndGame();

            return false;
        }
    }

    /// <summary>
    /// Adds the crowns value from GetGemReward's out parameter, not its return value, and animates
    /// the new total.
    /// </summary>
    void AwardAdCrowns( ) {

        int ratio = 0;
        int gems = 0;

        GetGemReward( out ratio, out gems );

        AppManager.saveDataManager.saveData.PlayerData.GemCount += gems;

        uiManager.SetCrowns( AppManager.saveDataManager.saveData.PlayerData.GemCount, true, 0.5f );
    }

    /// <summary>
    /// ratio = (player1score - player2score) * 7 / player1score in integer division, so 7-2 gives
    /// 5, 7-0 gives 7, and 3-7 gives -28/3 = -9. A ratio up to 2 earns a third of the opponent's
    /// base reward, up to 5 half, and above 5 all of it. For a base of 9 that is 3, 4 or 9 crowns.
    /// player1score 0 is handled first to avoid dividing by zero.
    /// </summary>
    int GetGemReward( out int ratio, out int crowns ) {

        if ( player1score == 0 ) {
            ratio = 0;
        } else {
            ratio = (player1score - player2score) * 7 / player1score;
        }

        crowns = 0;

        if ( ratio <= 2 ) {
            // Integer division can round small rewards down to 0; a base of 2 gives 2 / 3 = 0.
            crowns = GetCharacterGameReward() / 3;
        } else if ( ratio <= 5 ) {
            crowns =  GetCharacterGameReward() / 2;
        } else {
            crowns =  GetCharacterGameReward( );
        }

        // The returned total is one more than the crowns value passed back through the out
        // parameter.
        return 1 + crowns;
    }

    /// <summary>
    /// A winner receives the crowns value from GetGemReward; a loser always receives 1.
    /// </summary>
    internal void CollectReward( ) {

        int ratio = 0;
        int gems = 0;

        GetGemReward( out ratio, out gems );

        Debug.Log ("Collect " + gems + " crowns");

        if ( isPlayer1Winner ) {
            AppManager.saveDataManager.saveData.PlayerData.GemCount += gems;
        } else {
            AppManager.saveDataManager.saveData.PlayerData.GemCount += 1;
        }

        uiManager.SetCrowns( AppManager.saveDataManager.saveData.PlayerData.GemCount, true, 0.5f );
    }
}
