/*
 * Drives the host's startup and main menu through text commands and checks the printed scene and
 * text lines. Each test uses a Session with a fresh preference file. A click is followed by a wait
 * so that the screen change completes before show prints the state.
 */
using UnityEngine;
using Xunit;

namespace AirHockey.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstRunSavesDefaultsAndGivesTheThankYouGiftOnce()
        {
            using Session session = new Session();
            // The first command starts the run, because Do calls Start when no game exists yet. A
            // fresh file shows no crowns and five uncollected.
            string first = session.Show();
            Assert.Contains("scene MainMenu", first);
            Assert.Contains("text Canvas/CrownPanel/Crowns \"0\"", first);
            Assert.Contains("text Canvas/CrownPanel/Uncollected/Count \"5\"", first);

            // Leaving the main menu and coming back must not grant the gift again, so the count
            // stays at 5 rather than 10.
            session.Do("click Canvas/Help", "wait 1", "click Canvas/Back", "wait 1");
            Assert.Contains("text Canvas/CrownPanel/Uncollected/Count \"5\"", session.Show());
            Assert.True(session.Saved().UnlockedItems.ContainsItemData("Basic"));
        }

        [Fact]
        public void UncollectedCountIsRecountedFromAchievedChallenges()
        {
            using Session session = new Session().Seed(save =>
            {
                save.AcheivedChallenges.AddItemData(save.ChallengeContainer.GetItemByName("ThankYou"));
                save.AcheivedChallenges.AddItemData(save.ChallengeContainer.GetItemByName("PlayP1Match"));
                save.PlayerData.UncollectedGemCount = 40;
            });
            // The stored 40 is ignored, and the count shown is rebuilt from the two achieved
            // challenges, giving 6.
            Assert.Contains("text Canvas/CrownPanel/Uncollected/Count \"6\"", session.Show());
        }

        [Fact]
        public void NothingUncollectedHidesTheCount()
        {
            using Session session = new Session().Seed(save =>
            {
                // With the gift already collected and no challenge achieved, there is nothing left
                // to collect.
                save.CollectedChallenges.AddItemData(save.ChallengeContainer.GetItemByName("ThankYou"));
                save.PlayerData.GemCount = 12;
            });
            string shown = session.Show();
            Assert.Contains("text Canvas/CrownPanel/Crowns \"12\"", shown);
            // Not even a zero is printed; the whole Uncollected element is absent from the output.
            Assert.DoesNotContain("Uncollected", shown);
        }

        [Fact]
        public void MainMenuButtonsOpenTheirScreensAndQuitEndsTheRun()
        {
            using Session session = new Session();
            // Each pair is a button under Canvas and the scene it should open after a one-second
            // wait.
            foreach (string[] screen in new[] { new[] { "Championship", "ChampionshipMenu" }, new[] { "Duel", "DuelMenu" }, new[] { "Challenges", "ChallengeMenu" } })
            {
                Assert.Contains("scene " + screen[1], session.Do("click Canvas/" + screen[0], "wait 1", "show"));
                session.Do("click Canvas/Menu/Back", "click Canvas/Back", "wait 1");
                Assert.Contains("scene MainMenu", session.Show());
            }
            Assert.Contains("scene HelpMenu", session.Do("click Canvas/Help", "wait 1", "show"));
            session.Do("click Canvas/Back", "wait 1");

            // These buttons ask for scenes that are not in the build, and the host prints that
            // instead of switching scenes.
            Assert.Contains("scene OurGames is not in the build", session.Do("click Canvas/OurGames", "wait 0.1"));
            Assert.Contains("scene SettingsMenu is not in the build", session.Do("click Canvas/Settings", "wait 0.1"));
            // Link buttons print an open url line at once, with no wait needed.
            Assert.Contains("open url http://www.gamestudio.example/Games/index.html", session.Do("click Canvas/Website"));
            Assert.Contains("open url https://www.facebook.com/", session.Do("click Canvas/Facebook"));
            Assert.Contains("open url https://twitter.com/", session.Do("click Canvas/Twitter"));
            Assert.Contains("open url http://plus.google.com/", session.Do("click Canvas/GPlus"));

            string quit = session.Do("click Canvas/Quit", "show");
            Assert.Contains("application quit", quit);
            // After quitting, show prints no scene line.
            Assert.DoesNotContain("scene", quit);
        }

        [Fact]
        public void BackKeyQuitsFromTheMainMenuOnlyOnceItIsUp()
        {
            using Session session = new Session();
            // A back key sent at once is ignored, while the same key sent after a one-second wait
            // quits.
            Assert.DoesNotContain("application quit", session.Do("back"));
            Assert.Contains("application quit", session.Do("wait 1", "back"));
        }

        [Fact]
        public void HelpGoesBackByButtonAndByBackKey()
        {
            using Session session = new Session();
            session.Do("click Canvas/Help", "wait 1", "click Canvas/Back", "wait 1");
            Assert.Contains("scene MainMenu", session.Show());
            Assert.Contains("scene HelpMenu", session.Do("click Canvas/Help", "wait 1", "show"));
            // The back key returns from the help screen just as its Back button does.
            Assert.Contains("scene MainMenu", session.Do("back", "wait 1", "show"));
        }

        [Fact]
        public void SecondRunStartsFromWhatTheFirstSaved()
        {
            using Session session = new Session();
            session.Do("click Canvas/Challenges", "wait 1", "click Canvas/Challenges/ThankYou/CollectButton", "click Canvas/Back", "wait 1");
            // Calling Start again builds a new Game on the same file, so this second run must show
            // the five crowns collected in the first run and nothing uncollected.
            session.Start();
            string shown = session.Show();
            Assert.Contains("text Canvas/CrownPanel/Crowns \"5\"", shown);
            Assert.DoesNotContain("Uncollected", shown);
        }
    }
}
