/*
 * Walks the menus through Session: the challenge list and its crowns, the reward ad row, the
 * purchase dialog that unlocks tables and paddles, choosing and starting duel and championship
 * matches, the championship reset and the scrolling selectors. Seed and SeedTopScore change the
 * save before the session starts and can be chained. Do runs commands in order, and show returns
 * the screen as text. Saved reads the save back, so each check covers both what is drawn and what
 * is stored, and AssertPlayed holds the checks for a match that did start.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace AirHockey.Tests
{
    public class MenuTests
    {
        const string Rows = "Canvas/Challenges/";

        [Fact]
        public void ChallengeListCollectsAchievedCrownsAndGreysTheRest()
        {
            using Session session = new Session();
            string list = session.Do("click Canvas/Challenges", "wait 1", "show");
            // Splitting the show text on /Description leaves each piece ending with a row path, so
            // text such as ...Challenges/Ad/Description...Challenges/ThankYou/Description gives
            // pieces ending in Ad and ThankYou, showing those are the first two rows.
            string[] rows = list.Split("/Description");
            Assert.EndsWith(Rows + "Ad", rows[0]);
            Assert.EndsWith(Rows + "ThankYou", rows[1]);
            // A challenge not yet achieved keeps a greyed collect button, and clicking it is
            // refused.
            Assert.Contains("button " + Rows + "PlayP1Match/CollectButton (not interactable)", list);

            Assert.Contains("refused", session.Do("click " + Rows + "PlayP1Match/CollectButton"));
            // ThankYou starts achieved and pays 5 crowns when collected; its button is removed and
            // the done mark shown.
            session.Do("click " + Rows + "ThankYou/CollectButton", "wait 0.5");
            Assert.Contains("text Canvas/PlayerCrowns/Text \"5\"", session.Show());
            Assert.True(Session.Find(Rows + "ThankYou/DoneImage").activeInHierarchy);
            Assert.Null(Session.Find(Rows + "ThankYou/CollectButton"));

            SaveData saved = session.Saved();
            Assert.Equal(5, saved.PlayerData.GemCount);
            // Collecting moves the crowns out of the uncollected count, leaving 0, and into the
            // purse.
            Assert.Equal(0, saved.PlayerData.UncollectedGemCount);
            Assert.True(saved.CollectedChallenges.ContainsItemData("ThankYou"));
            Assert.False(saved.AcheivedChallenges.ContainsItemData("PlayP1Match"));

            Assert.Contains("scene MainMenu", session.Do("back", "wait 1", "show"));
        }

        [Fact]
        public void CollectedChallengesComeLastWithTheirDoneMark()
        {
            using Session session = new Session().Seed(save =>
            {
                ChallengeData win = save.ChallengeContainer.GetItemByName("WinP1Match");
                save.AcheivedChallenges.AddItemData(win);
                save.CollectedChallenges.AddItemData(win);
            });
            string list = session.Do("click Canvas/Challenges", "wait 1", "show");
            // The collected row comes after WNLIceCool's row, with no collect button but with its
            // done mark.
            Assert.True(list.IndexOf(Rows + "WinP1Match/Description") > list.IndexOf(Rows + "WNLIceCool/Description"));
            Assert.DoesNotContain(Rows + "WinP1Match/CollectButton", list);
            Assert.True(Session.Find(Rows + "WinP1Match/DoneImage").activeInHierarchy);
        }

        [Fact]
        public void RewardAdAddsItsCrownToTheUncollectedCount()
        {
            using Session session = new Session();
            // The ad row's play button stays greyed until an ad is ready.
            Assert.Contains("button " + Rows + "Ad/PlayButton (not interactable)", session.Do("click Canvas/Challenges", "wait 1", "show"));

            Advertisement.MakeReady(ShowResult.Skipped);
            session.Do("wait 0.1");
            string skipped = session.Do("click " + Rows + "Ad/PlayButton", "show");
            // A skipped ad is still shown but earns nothing: no collect button and no achieved Ad
            // challenge.
            Assert.Contains("ad shown", skipped);
            Assert.DoesNotContain(Rows + "Ad/CollectButton", skipped);
            Assert.False(session.Saved().AcheivedChallenges.ContainsItemData("Ad"));

            Advertisement.MakeReady(ShowResult.Finished);
            session.Do("wait 0.1");
            string shown = session.Do("click " + Rows + "Ad/PlayButton", "show");
            Assert.Contains("ad shown", shown);
            Assert.Contains("button " + Rows + "Ad/CollectButton", shown);
            Assert.DoesNotContain(Rows + "Ad/PlayButton", shown);
            // The uncollected count is 6: ThankYou's 5, still uncollected in a fresh save, plus
            // the ad's 1.
            Assert.Equal(6, session.Saved().PlayerData.UncollectedGemCount);
            Assert.True(session.Saved().AcheivedChallenges.ContainsItemData("Ad"));

            // Collecting the ad row pays only its own 1 crown, and the play button comes back
            // greyed.
            shown = session.Do("click " + Rows + "Ad/CollectButton", "show");
            Assert.Contains("text Canvas/PlayerCrowns/Text \"1\"", shown);
            Assert.Contains("button " + Rows + "Ad/PlayButton (not interactable)", shown);
        }

        [Fact]
        public void UnlockDialogUnlocksAnAffordableTableAndRefusesAnUnaffordableOne()
        {
            using Session session = new Session().Seed(save => save.PlayerData.GemCount = 10);
            // With 10 crowns seeded, clicking the locked Tennis table opens the purchase dialog at
            // cost 8 and hides the menu.
            string dialog = session.Do("click Canvas/Duel", "wait 1", "click Canvas/Menu/Tables/Tennis", "show");
            Assert.Contains("text Canvas/Purchase/Cost \"Cost:8\"", dialog);
            Assert.DoesNotContain("Canvas/Menu/", dialog);

            // Unlocking spends 8 of the 10, leaving 2; it closes the dialog, removes the lock,
            // saves Tennis and achieves UnlockTheme.
            session.Do("click Canvas/Purchase/Unlock", "wait 0.5");
            Assert.False(Session.Find("Canvas/Purchase"));
            Assert.False(Session.Find("Canvas/Menu/Tables/Tennis/LockImage"));
            Assert.Contains("text Canvas/Menu/Crowns/Text \"2\"", session.Show());
            SaveData saved = session.Saved();
            Assert.Equal(2, saved.PlayerData.GemCount);
            Assert.True(saved.UnlockedItems.ContainsItemData("Tennis"));
            Assert.True(saved.AcheivedChallenges.ContainsItemData("UnlockTheme"));

            // With 2 crowns left, Space's Unlock button is not interactable; Back closes the
            // dialog, and Space stays locked and unsaved.
            Assert.Contains("refused: Canvas/Purchase/Unlock is not interactable", session.Do("click Canvas/Menu/Tables/Space", "click Canvas/Purchase/Unlock"));
            session.Do("click Canvas/Purchase/Back", "wait 0.5");
            Assert.Contains("button Canvas/Menu/Play", session.Show());
            Assert.False(session.Saved().UnlockedItems.ContainsItemData("Space"));
            Assert.True(Session.Find("Canvas/Menu/Tables/Space/LockImage"));
        }

        [Fact]
        public void UnlockedPaddleLosesItsLockInBothLists()
        {
            using Session session = new Session().Seed(save => save.PlayerData.GemCount = 4);
            // 4 crowns cover Miserable Marv's paddle, and unlocking it clears the lock in both
            // player lists.
            session.Do("click Canvas/Duel", "wait 1", "click Canvas/Menu/Paddles1/Miserable Marv", "click Canvas/Purchase/Unlock", "wait 0.5");
            Assert.False(Session.Find("Canvas/Menu/Paddles1/Miserable Marv/LockImage"));
            Assert.False(Session.Find("Canvas/Menu/Paddles2/Miserable Marv/LockImage"));
            Assert.True(session.Saved().AcheivedChallenges.ContainsItemData("UnlockPaddle"));
        }

        [Fact]
        public void DuelPlaysFreeOrUnlockedChoicesAndFlashesALockedOne()
        {
            using Session session = new Session();
            // Play with the locked Egypt table selected flashes its lock: hidden 0.3 s after the
            // press and back 1 s later, while the duel menu stays and no game type is saved.
            session.Do("click Canvas/Duel", "wait 1", "click Canvas/Menu/Tables/Egypt", "click Canvas/Purchase/Back", "wait 0.5", "click Canvas/Menu/Play", "wait 0.3");
            Assert.False(Session.Find("Canvas/Menu/Tables/Egypt/LockImage"));
            session.Do("wait 1");
            Assert.True(Session.Find("Canvas/Menu/Tables/Egypt/LockImage"));
            Assert.Contains("scene DuelMenu", session.Show());
            Assert.Equal("None", session.Saved().GameData.GameType);
            // Basic and the default paddles are free, so this Play starts a duel.
            session.Do("click Canvas/Menu/Tables/Basic", "click Canvas/Menu/Play", "wait 1");
            AssertPlayed(session, "Duel Multiple", "Basic", "P1_batton", "P2_batton");

            using Session unlocked = new Session().Seed(save => save.UnlockedItems.AddItemData(save.CharacterContainer.GetItemByName("Caelus")));
            unlocked.Do("click Canvas/Duel", "wait 1", "click Canvas/Menu/Paddles2/Caelus", "click Canvas/Purchase/Back", "wait 0.5", "click Canvas/Menu/Play", "wait 1");
            AssertPlayed(unlocked, "Duel Multiple", "Basic", "P1_batton", "Caelus");
        }

        /// <summary>
        /// Checks that the Gameplay scene is loaded and that the saved game data holds the mode,
        /// the table and both paddles.
        /// </summary>
        static void AssertPlayed(Session session, string gameType, string table, string player1, string player2)
        {
            Assert.Contains("scene Gameplay", session.Show());
            GameData game = session.Saved().GameData;
            Assert.Equal(gameType, game.GameType);
            Assert.Equal(table, game.Table);
            Assert.Equal(player1, game.P1Batton);
            Assert.Equal(player2, game.P2Batton);
        }

        [Fact]
        public void ChampionshipUnlocksOpponentsUpToProgressAndPlaysTheChosenOne()
        {
            using Session session = new Session().SeedTopScore("Miserable Marv", CrownScore.Silver)
                .Seed(save => save.UnlockedItems.AddItemData(save.CharacterContainer.GetItemByName("Caelus")));
            session.Do("click Canvas/Championship", "wait 1");
            Assert.False(Session.Find("Canvas/Menu/Opponents/List/Miserable Marv/LockImage"));
            Assert.True(Session.Find("Canvas/Menu/Opponents/List/Cheesy Ace/LockImage"));
            // With a Silver score, Marv's Bronze image takes the bronze colour, Silver stays white
            // and Gold black; an opponent never played has a black Bronze.
            Color bronze = new Color32(255, 115, 64, 255);
            Assert.Equal(bronze, Session.Get<UnityEngine.UI.Image>("Canvas/Menu/Opponents/List/Miserable Marv/CrownReward/BronzeImage").color);
            Assert.Equal(Color.white, Session.Get<UnityEngine.UI.Image>("Canvas/Menu/Opponents/List/Miserable Marv/CrownReward/SilverImage").color);
            Assert.Equal(Color.black, Session.Get<UnityEngine.UI.Image>("Canvas/Menu/Opponents/List/Miserable Marv/CrownReward/GoldImage").color);
            Assert.Equal(Color.black, Session.Get<UnityEngine.UI.Image>("Canvas/Menu/Opponents/List/Cheesy Ace/CrownReward/BronzeImage").color);

            // Choosing the locked Cheesy Ace and pressing Play only flashes its lock, and the
            // championship menu stays.
            session.Do("click Canvas/Menu/Opponents/List/Cheesy Ace", "click Canvas/Menu/Play", "wait 0.3");
            Assert.False(Session.Find("Canvas/Menu/Opponents/List/Cheesy Ace/LockImage"));
            Assert.Contains("scene ChampionshipMenu", session.Do("wait 1", "show"));

            // Iclops is not unlocked, so Play is refused again even with Marv chosen.
            session.Do("click Canvas/Menu/Paddles/Iclops", "click Canvas/Purchase/Back", "wait 0.5", "click Canvas/Menu/Opponents/List/Miserable Marv", "click Canvas/Menu/Play", "wait 1");
            Assert.Contains("scene ChampionshipMenu", session.Show());

            session.Do("click Canvas/Menu/Paddles/Caelus", "click Canvas/Purchase/Back", "wait 0.5", "click Canvas/Menu/Play", "wait 1");
            // In a championship the opponent's name is saved as player two, and the table is
            // Basic.
            AssertPlayed(session, "Championship", "Basic", "Caelus", "Miserable Marv");
        }

        [Fact]
        public void ChampionshipResetAsksFirstAndCancelKeepsTheProgress()
        {
            using Session session = new Session().Seed(save => save.GameData.ChampionshipProgress = 3);
            session.Do("click Canvas/Championship", "wait 1", "click Canvas/Menu/Reset");
            Assert.Contains("text Canvas/Confirm/Label \"Are you sure", session.Show());
            session.Do("click Canvas/Confirm/Cancel", "wait 0.5");
            Assert.False(Session.Find("Canvas/Confirm"));
            Assert.Equal(3, session.Saved().GameData.ChampionshipProgress);
            Assert.False(Session.Find("Canvas/Menu/Opponents/List/Mighty Marz/LockImage"));
            Assert.True(Session.Find("Canvas/Menu/Opponents/List/Ima Neverlosen/LockImage"));

            // Yes resets progress to 0, which locks Caelus, the third opponent, and moves the
            // selection back to Miserable Marv, the first.
            session.Do("click Canvas/Menu/Reset", "click Canvas/Confirm/Yes", "wait 0.5");
            Assert.Equal(0, session.Saved().GameData.ChampionshipProgress);
            Assert.True(Session.Find("Canvas/Menu/Opponents/List/Caelus/LockImage"));
            Assert.Equal("Miserable Marv", Session.Get<UIHorizontalSelectedItemManager>("Canvas/Menu/Opponents").SelectedItem.name);

            // Cancel closes the dialog without a reset, and Back from the championship menu goes
            // to the main menu.
            session.Do("click Canvas/Menu/Reset", "click Canvas/Confirm/Cancel", "wait 0.5");
            Assert.Contains("scene MainMenu", session.Do("click Canvas/Menu/Back", "wait 1", "show"));
        }

        [Fact]
        public void ItemClicksSelectAndCentreAndADragSnapsToTheNearestOpponent()
        {
            using Session session = new Session();
            session.Do("click Canvas/Championship", "wait 1", "click Canvas/Menu/Opponents/List/Caelus");
            UIHorizontalSelectedItemManager opponents = Session.Get<UIHorizontalSelectedItemManager>("Canvas/Menu/Opponents");
            RectTransform content = Session.Get<RectTransform>("Canvas/Menu/Opponents/List");
            Assert.Equal("Caelus", opponents.SelectedItem.name);
            // Items are 165 wide, and the selected one is centred by offsetting the list: Caelus,
            // the third item, gives -2 × 165 = -330.
            Assert.Equal(-330f, content.offsetMax.x);

            // A drag of 100 moves the list back toward the start, and it snaps to the nearest
            // item, Cheesy Ace, at -165.
            session.Do("drag Canvas/Menu/Opponents 100", "wait 3");
            Assert.Equal("Cheesy Ace", opponents.SelectedItem.name);
            Assert.Equal(-165f, content.offsetMax.x);

            // Large drags clamp to the ends: -5000 stops at Ice Cool, the tenth item, at -9 × 165
            // = -1485, and 5000 stops at Miserable Marv with offset 0.
            session.Do("drag Canvas/Menu/Opponents -5000", "wait 3");
            Assert.Equal("Ice Cool", opponents.SelectedItem.name);
            Assert.Equal(-9 * 165f, content.offsetMax.x);
            session.Do("drag Canvas/Menu/Opponents 5000", "wait 3");
            Assert.Equal("Miserable Marv", opponents.SelectedItem.name);
            Assert.Equal(0f, content.offsetMax.x);

            UIVerticalSelectedItemManager paddles = Session.Get<UIVerticalSelectedItemManager>("Canvas/Menu/Paddles");
            // The vertical paddle list centres the same way on y, with Caelus the fifth paddle at
            // 4 × 165 = 660; clicking a paddle also opens the purchase dialog with its name.
            session.Do("click Canvas/Menu/Paddles/Caelus");
            Assert.Equal("Caelus", paddles.SelectedItem.name);
            Assert.Equal(4 * 165f, paddles.GetComponent<RectTransform>().offsetMax.y);
            Assert.Contains("text Canvas/Purchase/Name \"Caelus\"", session.Show());
        }
    }
}
