/*
 * Plays whole matches through a scripted Session to check the end-of-match and pause menus and
 * what they write to the save. A match is opened from the main menu and Play is pressed, and the
 * waits carry it past the intro and countdown. Goals are then forced with Goals or Goal, and later
 * commands click, wait or press back in the order given, each Do returning the text that
 * assertions search. Saved and SavedPlay read the save back, and Session.Find and Get look up
 * scene objects, so each step is checked both on screen and in the stored data.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

namespace AirHockey.Tests
{
    public class EndTests
    {
        const string Menu = "UI/MenuPanel/";

        /// <summary>
        /// Opens the given mode and presses Play; the 6.5 s wait passes the intro and the four
        /// countdown steps, which MatchTests shows end about 5.1 s after Play, so play is live on
        /// return.
        /// </summary>
        static Session Match(string screen)
        {
            Session session = new Session();
            session.Do("click Canvas/" + screen, "wait 1", "click Canvas/Menu/Play", "wait 6.5");
            return session;
        }

        /// <summary>
        /// Wins 7–0 for player one, then waits 5 s so the end menu with its crown reward is up.
        /// </summary>
        static Session WonChampionshipMatch()
        {
            Session session = Match("Championship");
            session.Goals(7, true);
            session.Do("wait 5");
            return session;
        }

        [Fact]
        public void WonChampionshipMatchSavesItsCrownTierAndMovesTheChampionshipOn()
        {
            using Session session = WonChampionshipMatch();
            string end = session.Show();
            Assert.Contains("text " + Menu + "Centre \"Winner!\"", end);
            Assert.Contains("button " + Menu + "CrownRewardButton", end);
            // Until the crown reward is collected, neither Continue nor Restart is offered.
            Assert.DoesNotContain(Menu + "Continue", end);
            Assert.DoesNotContain(Menu + "Restart", end);
            Assert.Equal(new Color32(255, 224, 71, 255), Session.Get<Image>(Menu + "CrownRewardButton/CrownReward/GoldImage").color);
            // Only the opponent just beaten gets a tier: a 7–0 win stores Gold with Ratio 7, the
            // winning margin, and every other row stays None with 0.
            foreach (TopScoreData top in session.SavedPlay().TopScoreContainer.TopScores)
            {
                Assert.Equal(top.Name == "Miserable Marv" ? "Gold" : "None", top.CrownLevel);
                Assert.Equal(top.Name == "Miserable Marv" ? 7 : 0, top.Ratio);
            }

            // Collecting pays the Gold crowns, 2 here from an empty purse, and replaces the reward
            // button with Continue.
            string collected = session.Do("click " + Menu + "CrownRewardButton", "show");
            Assert.Contains("text " + Menu + "PlayerCrowns/Text \"2\"", collected);
            Assert.Contains("button " + Menu + "Continue", collected);
            Assert.DoesNotContain(Menu + "CrownRewardButton", collected);

            Assert.Contains("scene ChampionshipMenu", session.Do("click " + Menu + "Continue", "wait 1", "show"));
            SaveData saved = session.Saved();
            // The win moves championship progress from 0 to 1, which unlocks the next opponent,
            // Cheesy Ace, checked below.
            Assert.Equal(1, saved.GameData.ChampionshipProgress);
            Assert.Equal(2, saved.PlayerData.GemCount);
            foreach (string challenge in new[] { "PlayChMatch", "WinChampionshipMatch", "BeatMiserableMarv", "WNLMiserableMarv", "WinNoLoss" })
                Assert.True(saved.AcheivedChallenges.ContainsItemData(challenge), challenge);
            // A championship match counts toward its own challenges but not toward PlayP1Match.
            Assert.False(saved.AcheivedChallenges.ContainsItemData("PlayP1Match"));
            Assert.False(Session.Find("Canvas/Menu/Opponents/List/Cheesy Ace/LockImage"));
        }

        [Fact]
        public void LostChampionshipMatchOffersRestart()
        {
            using Session session = Match("Championship");
            session.Goals(7, false);
            // After a loss the end menu is up within 3 s, with Restart and no crown reward.
            string end = session.Do("wait 3", "show");
            Assert.Contains("text " + Menu + "Centre \"You Lost!\"", end);
            Assert.Contains("button " + Menu + "Restart", end);
            Assert.DoesNotContain(Menu + "CrownRewardButton", end);

            session.Do("click " + Menu + "Restart", "wait 1.1");
            string again = session.Show();
            Assert.Contains("text Texts/Countdown \"3\"", again);
            Assert.Contains("text Scores/P2Score \"0\"", again);
            // Losing leaves championship progress at 0.
            Assert.Equal(0, session.Saved().GameData.ChampionshipProgress);

            // 5.4 s added to the 1.1 s already waited makes the same 6.5 s that Match allows after
            // Play, so the restarted match is live.
            session.Do("wait 5.4");
            session.Goals(4, false);
            // The 2.2 s wait lets the puck come back after the fourth goal, which MatchTests shows
            // takes about 2 s, before the next goals are forced.
            session.Do("wait 2.2");
            session.Goals(7, true);
            session.Do("wait 5", "click " + Menu + "CrownRewardButton");
            Assert.Contains("text " + Menu + "PlayerCrowns/Text \"1\"", session.Show());
            TopScoreData marv = session.SavedPlay().TopScoreContainer.TopScores.Cast<TopScoreData>().Single(top => top.Name == "Miserable Marv");
            // A 7–4 win stores Ratio 3 and Silver, which paid 1 crown above instead of Gold's 2.
            Assert.Equal(3, marv.Ratio);
            Assert.Equal("Silver", marv.CrownLevel);
        }

        [Fact]
        public void DuelEndsWithContinueToTheMainMenuAndItsChallenges()
        {
            using Session session = Match("Duel");
            session.Goals(7, true);
            string end = session.Do("wait 3", "show");
            Assert.Contains("text " + Menu + "Centre \"Winner!\"", end);
            // In a duel, Restart is on offer at once and no crown reward appears.
            Assert.Contains("button " + Menu + "Restart", end);
            Assert.DoesNotContain(Menu + "CrownRewardButton", end);

            Assert.Contains("scene MainMenu", session.Do("click " + Menu + "Continue", "wait 1", "show"));
            SaveData saved = session.Saved();
            Assert.True(saved.AcheivedChallenges.ContainsItemData("PlayP2Match"));
            Assert.True(saved.AcheivedChallenges.ContainsItemData("WinP2Match"));
            // Leaving for the main menu resets the saved game type to None.
            Assert.Equal("None", saved.GameData.GameType);
        }

        [Fact]
        public void PauseStopsTimeAndResumeRestartAndBackLeaveIt()
        {
            using Session session = Match("Championship");
            session.Goal(true);
            // The 2.1 s lets the puck return after the goal before pausing, and the pause sets the
            // time scale to 0.
            string paused = session.Do("wait 2.1", "click UI/GamePanel/Pause", "show");
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("text " + Menu + "Centre \"Paused\"", paused);
            Assert.Contains("text " + Menu + "P1Score \"1\"", paused);
            Assert.Contains("text " + Menu + "P2Score \"0\"", paused);
            // With time stopped, a 1 s wait leaves the puck exactly where it was.
            Vector3 puck = Session.Find("puc(Clone)").transform.position;
            session.Do("wait 1");
            Assert.Equal(puck, Session.Find("puc(Clone)").transform.position);

            session.Do("click " + Menu + "Continue");
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("button UI/GamePanel/Pause", session.Show());

            // The back command also pauses a running match; the Paused panel is checked 0.6 s
            // later.
            Assert.Contains("text " + Menu + "Centre \"Paused\"", session.Do("back", "wait 0.6", "show"));
            Assert.Contains("text Texts/Countdown \"3\"", session.Do("click " + Menu + "Restart", "wait 1.1", "show"));

            // 5 s after the restart's 1.1 s passes the countdown; Back from pause leaves a
            // championship match for the championship menu, and a duel, below, for the main menu.
            Assert.Contains("scene ChampionshipMenu", session.Do("wait 5", "click UI/GamePanel/Pause", "click " + Menu + "Back", "wait 1", "show"));

            using Session duel = Match("Duel");
            Assert.Contains("scene MainMenu", duel.Do("click UI/GamePanel/Pause", "click " + Menu + "Back", "wait 1", "show"));
        }

        [Fact]
        public void RewardAdAtTheEndPaysTheMatchCrownsAgain()
        {
            using Session session = WonChampionshipMatch();
            session.Do("click " + Menu + "CrownRewardButton");
            // A failed ad pays nothing, so the count stays at the 2 crowns already collected.
            Advertisement.MakeReady(ShowResult.Failed);
            Assert.Contains("text " + Menu + "PlayerCrowns/Text \"2\"", session.Do("click " + Menu + "PlayerCrowns/WatchAd", "wait 0.1", "show"));
            // A finished ad pays the match's 2 crowns again: 2 + 2 = 4.
            Advertisement.MakeReady(ShowResult.Finished);
            string watched = session.Do("click " + Menu + "PlayerCrowns/WatchAd", "show");
            Assert.Contains("ad shown", watched);
            Assert.Contains("text " + Menu + "PlayerCrowns/Text \"4\"", watched);

            // A third press shows no ad and pays nothing more, leaving the count at 4 and the
            // Winner text in place.
            string none = session.Do("click " + Menu + "PlayerCrowns/WatchAd", "show");
            Assert.DoesNotContain("ad shown", none);
            Assert.Contains("text " + Menu + "Centre \"Winner!\"", none);
            Assert.Contains("text " + Menu + "PlayerCrowns/Text \"4\"", none);
        }
    }
}
