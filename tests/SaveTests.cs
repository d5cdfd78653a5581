/*
 * Checks that the three save managers write their data through PlayerPrefs to one preference file
 * and read it back from it, and that challenge crowns are credited and collected once each. The
 * first test saves through each manager on a fresh file, reopens the file and loads with new
 * managers. The second test starts a full Session and calls the save manager directly.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace AirHockey.Tests
{
    public class SaveTests
    {
        [Fact]
        public void SavesComeBackFromThePreferenceFileAndMissingKeysGiveDefaults()
        {
            // Each test run gets its own preference file under the temp folder, so values from
            // earlier runs cannot leak in; the finally block deletes the file even when an
            // assertion fails.
            string file = Path.Combine(Path.GetTempPath(), "airhockey-" + Guid.NewGuid() + ".xml");
            try
            {
                PlayerPrefs.Open(file);
                SaveDataManager saves = new SaveDataManager();
                // On an empty file the load fills in defaults, which is why the starting table
                // item is already unlocked before anything is saved.
                saves.LoadPrefs();
                Assert.True(saves.saveData.UnlockedItems.ContainsItemData("Basic"));
                saves.saveData.PlayerData.GemCount = 9;
                saves.saveData.UnlockedItems.AddItemData(saves.saveData.TableContainer.GetItemByName("Tennis"));
                saves.saveData.AcheivedChallenges.AddItemData(saves.saveData.ChallengeContainer.GetItemByName("UnlockTheme"));
                saves.SetChampionshipProgress(3);
                saves.SavePrefs();

                SavePlayManager plays = new SavePlayManager();
                plays.LoadPrefs();
                Assert.Equal(10, plays.savePlayData.TopScoreContainer.TopScores.Count);
                // The second, lower score for the same name must not replace the first. The reload
                // below expects a ratio of 5 for that name and 0 for every other entry, with the
                // list still ten long.
                plays.savePlayData.TopScoreContainer.SetTopScore("Caelus", 5);
                plays.savePlayData.TopScoreContainer.SetTopScore("Caelus", 2);
                plays.SavePrefs();

                LastGamePlayedManager last = new LastGamePlayedManager();
                last.LoadPrefs();
                // Keys that are missing load as the defaults "None" and -1.
                Assert.Equal("None", last.lastPlayData.GameType);
                Assert.Equal(-1, last.lastPlayData.Player1Character);
                last.lastPlayData.GameType = "Championship";
                last.lastPlayData.Player1Score = 7;
                last.SavePrefs();

                // Opening the file again before building new managers means the second half checks
                // what the three SavePrefs calls wrote.
                PlayerPrefs.Open(file);
                SaveDataManager savesAgain = new SaveDataManager();
                savesAgain.LoadPrefs();
                Assert.Equal(9, savesAgain.saveData.PlayerData.GemCount);
                Assert.True(savesAgain.saveData.UnlockedItems.ContainsItemData("Tennis"));
                Assert.True(savesAgain.saveData.AcheivedChallenges.ContainsItemData("UnlockTheme"));
                Assert.Equal(3, savesAgain.GetChampionshipProgress());

                SavePlayManager playsAgain = new SavePlayManager();
                playsAgain.LoadPrefs();
                Assert.Equal(10, playsAgain.savePlayData.TopScoreContainer.TopScores.Count);
                Assert.Contains("Caelus", playsAgain.savePlayData.TopScoreContainer.ToString());
                foreach (TopScoreData top in playsAgain.savePlayData.TopScoreContainer.TopScores)
                    Assert.Equal(top.Name == "Caelus" ? 5 : 0, top.Ratio);

                LastGamePlayedManager lastAgain = new LastGamePlayedManager();
                lastAgain.LoadPrefs();
                Assert.Equal("Championship", lastAgain.lastPlayData.GameType);
                Assert.Equal(7, lastAgain.lastPlayData.Player1Score);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ChallengeCrownsAreCreditedOnceAndCollectedOnlyWhenAchieved()
        {
            using Session session = new Session();
            session.Start();
            SaveDataManager saves = AppManager.saveDataManager;
            int uncollected = saves.saveData.PlayerData.UncollectedGemCount;

            // Collecting a challenge that was never achieved must leave the gem count at zero.
            saves.UpdateChallengeCollected("UnlockPaddle");
            Assert.Equal(0, saves.saveData.PlayerData.GemCount);

            // Achieving the same challenge twice credits one uncollected crown, and an unknown
            // challenge name adds nothing, so the count rises by exactly one.
            saves.UpdateChallengeAcheived("UnlockPaddle");
            saves.UpdateChallengeAcheived("UnlockPaddle");
            saves.UpdateChallengeAcheived("NoSuchChallenge");
            Assert.Equal(uncollected + 1, saves.saveData.PlayerData.UncollectedGemCount);

            // Collecting twice moves the single crown over only once.
            saves.UpdateChallengeCollected("UnlockPaddle");
            saves.UpdateChallengeCollected("UnlockPaddle");
            Assert.Equal(1, saves.saveData.PlayerData.GemCount);
        }
    }
}
