/*
 * Builds the five menu scenes and the challenge row prefab. Each scene builder creates a root
 * named Canvas and adds named children. It attaches the scene's manager component, fills that
 * component's fields with the children, and binds each button's click to a handler. Duel and
 * Championship share two builders: List makes vertical item lists with lock images and free items,
 * and PurchaseDialog makes a hidden unlock dialog. The names chosen here form the paths Game's
 * commands use, such as Canvas/Menu/Play.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AirHockey.Host
{
    /// <summary>
    /// Builds the menu scenes as their scene files would, and the challenge row prefab.
    /// </summary>
    internal static class MenuScenes
    {
        internal static void Register()
        {
            Engine.RegisterScene("MainMenu", MainMenu);
            Engine.RegisterScene("HelpMenu", HelpMenu);
            Engine.RegisterScene("ChallengeMenu", ChallengeMenu);
            Engine.RegisterScene("DuelMenu", DuelMenu);
            Engine.RegisterScene("ChampionshipMenu", ChampionshipMenu);
            // The prefab is built in a callback handed to Engine.Build, like the gameplay models.
            Engine.Build(() => Resources.Register("AirHockey/Prefabs/UI/ChallengeItem", ChallengeItem()));
        }

        static void MainMenu()
        {
            // SaveDataInitialiser is its own scene root beside Canvas, not under it.
            new GameObject("SaveDataInitialiser").AddComponent<SaveDataInitialiser>();
            GameObject canvas = Ui.Node(null, "Canvas");
            // The crowns total and the uncollected count are separate labels under CrownPanel,
            // which also carries a scale tween.
            GameObject crownPanel = Ui.Node(canvas, "CrownPanel");
            crownPanel.AddComponent<TweenScale>();
            Text crowns = Ui.Label(crownPanel, "Crowns");
            Text uncollected = Ui.Label(Ui.Node(crownPanel, "Uncollected"), "Count");

            UIMainMenu menu = canvas.AddComponent<UIMainMenu>();
            menu.crownPanel = crownPanel;
            menu.playerGemsLabel = crowns;
            menu.uncollectedGemsLabel = uncollected;
            menu.ps_Sparkle = Ui.Add<ParticleSystem>(canvas, "Sparkle");

            // Each button is a direct child of Canvas, so "click Canvas/Championship" reaches the
            // first.
            Ui.Button(canvas, "Championship", menu.OnChampionshipMenu_Click);
            Ui.Button(canvas, "Duel", menu.OnDuelMenu_Click);
            Ui.Button(canvas, "Challenges", menu.OnChallengeMenu_Click);
            Ui.Button(canvas, "Help", menu.OnHelp_Click);
            Ui.Button(canvas, "OurGames", menu.OnOurGamesMenu_Click);
            Ui.Button(canvas, "Settings", menu.OnSettings_Click);
            Ui.Button(canvas, "Website", menu.OnAldatroWebsite_Click);
            Ui.Button(canvas, "Facebook", menu.OnFacebook_Click);
            Ui.Button(canvas, "Twitter", menu.OnTwitter_Click);
            Ui.Button(canvas, "GPlus", menu.OnGPlus_Click);
            Ui.Button(canvas, "Quit", menu.OnQuitButton_Click);
        }

        static void HelpMenu()
        {
            GameObject canvas = Ui.Node(null, "Canvas");
            UIHelpManager help = canvas.AddComponent<UIHelpManager>();
            // The help scene has only a title label and a Back button.
            Ui.Label(canvas, "Title", "How to play");
            Ui.Button(canvas, "Back", help.OnBack_Clicked);
        }

        static void ChallengeMenu()
        {
            GameObject canvas = Ui.Node(null, "Canvas");
            GameObject crowns = Ui.Node(canvas, "PlayerCrowns");
            crowns.AddComponent<TweenScale>();
            Text crownLabel = Ui.Label(crowns, "Text");
            GameObject list = Ui.Node(canvas, "Challenges");
            // The list starts with a placeholder label; the challenge rows are expected from the
            // ChallengeItem prefab.
            Ui.Label(list, "Placeholder", "Challenge");

            UIChallengeManager manager = canvas.AddComponent<UIChallengeManager>();
            // The layout group sits on the Challenges node itself, which becomes vlgChallenges.
            manager.vlgChallenges = list.AddComponent<VerticalLayoutGroup>();
            manager.playerGemScore = crownLabel;
            manager.playerCrowns = crowns;
            manager.ps_CrownBurst = Ui.Add<ParticleSystem>(canvas, "CrownBurst");
            Ui.Button(canvas, "Back", manager.BackButtonClicked);
        }

        static GameObject ChallengeItem()
        {
            // The prefab root has no parent. Collect and Play each carry a CanvasGroup, which
            // Game's interactable check also reads.
            GameObject item = Ui.Node(null, "ChallengeItem");
            Ui.Label(item, "Description");
            Button collect = Ui.Add<Button>(item, "CollectButton");
            collect.gameObject.AddComponent<CanvasGroup>();
            Ui.Label(Ui.Node(collect.gameObject, "CrownPanel"), "Text");
            Ui.Add<Button>(item, "PlayButton").gameObject.AddComponent<CanvasGroup>();
            Ui.Image(item, "DoneImage");
            return item;
        }

        /// <summary>
        /// A vertical list of items, each with ItemImage and LockImage; the ones that can be
        /// unlocked have a button that calls the list's OnItem_Click, the free ones its CentreOn.
        /// </summary>
        static UIVerticalSelectedItemManager List(GameObject parent, string name, string[] items, params string[] free)
        {
            GameObject list = Ui.Node(parent, name);
            // The height is 165 per item: 1650 for the ten tables, 1980 for the twelve paddles.
            list.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 165 * items.Length);
            UIVerticalSelectedItemManager manager = list.AddComponent<UIVerticalSelectedItemManager>();
            manager.vlgScroll = list.AddComponent<VerticalLayoutGroup>();
            foreach (string itemName in items)
            {
                GameObject item = Ui.Node(list, itemName);
                Ui.Image(item, "ItemImage");
                // Free items are matched by exact name against the params array.
                bool isFree = Array.IndexOf(free, itemName) >= 0;
                // LockImage is shown only on items that are not free.
                Ui.Image(item, "LockImage", !isFree);
                if (isFree)
                    item.AddComponent<Button>().onClick.AddListener(() => manager.CentreOn(item));
                else
                    item.AddComponent<Button>().onClick.AddListener(() => manager.OnItem_Click(item));
            }
            return manager;
        }

        static UIPurchaseManager PurchaseDialog(GameObject canvas, GameObject parentMenu)
        {
            // The dialog starts inactive, so Game.Click refuses its buttons as hidden until
            // something activates it.
            GameObject dialog = Ui.Node(canvas, "Purchase", false);
            UIPurchaseManager purchase = dialog.AddComponent<UIPurchaseManager>();
            purchase.parentMenu = parentMenu;
            purchase.nameLabel = Ui.Label(dialog, "Name").gameObject;
            purchase.descriptionLabel = Ui.Label(dialog, "Description").gameObject;
            purchase.costLabel = Ui.Label(dialog, "Cost").gameObject;
            purchase.sprite = Ui.Image(dialog, "Sprite").gameObject;
            purchase.playerGemScore = Ui.Label(Ui.Node(dialog, "Crowns"), "Text");
            purchase.unlockButton = Ui.Button(dialog, "Unlock", purchase.OnUnlock_Click).gameObject;
            // The unlock button gets its own CanvasGroup, so a group setting can stop clicks on
            // it.
            purchase.unlockButton.AddComponent<CanvasGroup>();
            purchase.padlockImage = Ui.Image(dialog, "Padlock");
            Ui.Button(dialog, "Back", purchase.OnBack_Click);
            return purchase;
        }

        static void DuelMenu()
        {
            GameObject canvas = Ui.Node(null, "Canvas");
            GameObject menu = Ui.Node(canvas, "Menu");
            Text crowns = Ui.Label(Ui.Node(menu, "Crowns"), "Text");
            // Only Basic is a free table. Both paddle lists come from the same array, with the two
            // player paddles free.
            UIVerticalSelectedItemManager tables = List(menu, "Tables", Ui.Tables, "Basic");
            UIVerticalSelectedItemManager paddles1 = List(menu, "Paddles1", Ui.Paddles, "P1_batton", "P2_batton");
            UIVerticalSelectedItemManager paddles2 = List(menu, "Paddles2", Ui.Paddles, "P1_batton", "P2_batton");
            UIPurchaseManager purchase = PurchaseDialog(canvas, menu);

            UIDuelMenu duel = menu.AddComponent<UIDuelMenu>();
            duel.purchaseMenu = purchase;
            duel.playerGemScore = crowns;
            duel.TableManager = tables;
            duel.Batton1Manager = paddles1;
            duel.Batton2Manager = paddles2;
            duel.TableVLG = tables.gameObject;
            duel.Batton1VLG = paddles1.gameObject;
            duel.Batton2VLG = paddles2.gameObject;
            duel.ps_UnlockBurst_P1 = Ui.Add<ParticleSystem>(menu, "UnlockBurstP1");
            duel.ps_UnlockBurst_P2 = Ui.Add<ParticleSystem>(menu, "UnlockBurstP2");
            duel.ps_UnlockBurst_Table = Ui.Add<ParticleSystem>(menu, "UnlockBurstTable");
            Ui.Button(menu, "Play", duel.OnPlayButton_Click);
            Ui.Button(menu, "Back", duel.OnBackButton_Click);
        }

        static void ChampionshipMenu()
        {
            GameObject canvas = Ui.Node(null, "Canvas");
            GameObject menu = Ui.Node(canvas, "Menu");
            Text crowns = Ui.Label(Ui.Node(menu, "Crowns"), "Text");

            GameObject opponents = Ui.Node(menu, "Opponents");
            GameObject content = Ui.Node(opponents, "List");
            // The width is 165 × 11: ten opponents plus the leading Empty element.
            content.GetComponent<RectTransform>().sizeDelta = new Vector2(165 * 11, 200);
            UIHorizontalSelectedItemManager opponentManager = opponents.AddComponent<UIHorizontalSelectedItemManager>();
            opponentManager.scrollRect = opponents.AddComponent<ScrollRect>();
            opponentManager.hlgScroll = content.AddComponent<HorizontalLayoutGroup>();
            // Empty is child 0, the one the drag clamp in Game leaves out.
            Ui.Add<LayoutElement>(content, "Empty");
            // Championship order, as GamePlayManager.GetChampOppositionId numbers the opponents.
            string[] order = { "Miserable Marv", "Cheesy Ace", "Caelus", "Mighty Marz", "Ima Neverlosen", "Tuten Kaboom", "Onna Bugeisha", "Iclops", "Chilli Bear", "Ice Cool" };
            foreach (string name in order)
            {
                GameObject item = Ui.Node(content, name);
                item.AddComponent<LayoutElement>();
                item.AddComponent<TweenScale>();
                Ui.Image(item, "ItemImage");
                // Unlike List, every opponent's LockImage starts visible, and no opponent is free.
                Ui.Image(item, "LockImage");
                GameObject crownReward = Ui.Node(item, "CrownReward");
                Ui.Image(crownReward, "BronzeImage");
                Ui.Image(crownReward, "SilverImage");
                Ui.Image(crownReward, "GoldImage");
                // Every opponent click goes to the horizontal manager's OnItem_Click.
                item.AddComponent<Button>().onClick.AddListener(() => opponentManager.OnItem_Click(item));
            }
            UIVerticalSelectedItemManager paddles = List(menu, "Paddles", Ui.Paddles, "P1_batton", "P2_batton");
            UIPurchaseManager purchase = PurchaseDialog(canvas, menu);

            // The confirmation dialog starts hidden, like the purchase dialog.
            GameObject confirm = Ui.Node(canvas, "Confirm", false);
            UIConfirmationDialog dialog = confirm.AddComponent<UIConfirmationDialog>();
            dialog.descriptionLabel = Ui.Label(confirm, "Label").gameObject;
            Ui.Button(confirm, "Yes", dialog.OnYes_Click);
            Ui.Button(confirm, "Cancel", dialog.OnCancel_Click);

            UIChampionshipMenuManager championship = menu.AddComponent<UIChampionshipMenuManager>();
            championship.purchaseDialog = purchase;
            championship.confirmDialog = dialog;
            championship.ps_UnlockBurst = Ui.Add<ParticleSystem>(menu, "UnlockBurst");
            championship.playerGemScore = crowns;
            championship.opponentManager = opponentManager;
            championship.batton1Manager = paddles;
            // opponentHLG gets the content node, the parent of the Empty and opponent children.
            championship.opponentHLG = content;
            championship.batton1VLG = paddles.gameObject;
            Ui.Button(menu, "Play", championship.OnPlayButton_Click);
            Ui.Button(menu, "Back", championship.OnBackButton_Click);
            Ui.Button(menu, "Reset", championship.OnResetButtonClick);
        }
    }
}
