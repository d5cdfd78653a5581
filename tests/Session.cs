using System;
using System.IO;
using AirHockey.Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AirHockey.Tests
{
    /// <summary>
    /// One run of the host in-process, on a fresh preference file of its own.
    /// </summary>
    sealed class Session : IDisposable
    {
        readonly string prefs = Path.Combine(Path.GetTempPath(), "airhockey-" + Guid.NewGuid() + ".xml");
        readonly StringWriter output = new StringWriter();
        Game game;

        /// <summary>
        /// Writes a save through the game's own manager before the run starts.
        /// </summary>
        public Session Seed(Action<SaveData> change)
        {
            PlayerPrefs.Open(prefs);
            SaveDataManager manager = new SaveDataManager();
            manager.LoadPrefs();
            change(manager.saveData);
            manager.SavePrefs();
            return this;
        }

        public Session SeedTopScore(string name, CrownScore crown)
        {
            PlayerPrefs.Open(prefs);
            SavePlayManager manager = new SavePlayManager();
            manager.LoadPrefs();
            foreach (TopScoreData top in manager.savePlayData.TopScoreContainer.TopScores)
            {
                if (top.Name == name)
                    top.CrownLevel = crown.ToString();
            }
            manager.SavePrefs();
            return this;
        }

        /// <summary>
        /// Starts a run, or a later run on the same preference file.
        /// </summary>
        public Session Start()
        {
            UnityEngine.Random.InitState(7);
            game = new Game(prefs, output);
            return this;
        }

        /// <summary>
        /// Runs the commands and returns what they printed.
        /// </summary>
        public string Do(params string[] lines)
        {
            if (game == null)
                Start();
            int start = output.GetStringBuilder().Length;
            game.Run(lines);
            string printed = output.ToString().Substring(start);
            Assert.DoesNotContain("exception:", printed);
            return printed;
        }

        public string Show() { return Do("show"); }

        /// <summary>
        /// The save as a later run would load it from the preference file.
        /// </summary>
        public SaveData Saved()
        {
            PlayerPrefs.Open(prefs);
            SaveDataManager manager = new SaveDataManager();
            manager.LoadPrefs();
            return manager.saveData;
        }

        public SavePlayData SavedPlay()
        {
            PlayerPrefs.Open(prefs);
            SavePlayManager manager = new SavePlayManager();
            manager.LoadPrefs();
            return manager.savePlayData;
        }

        public static GameObject Find(string path) { return GameObject.Find(path); }

        public static T Get<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }

        /// <summary>
        /// Puts the puck inside the top or bottom goal mouth, moving on into the goal, and waits
        /// for the goal to count.
        /// </summary>
        public void Goal(bool top)
        {
            GameObject puck = Find("puc(Clone)");
            puck.transform.position = new Vector3(0, top ? 8.3f : -8.3f, 1);
            puck.GetComponent<Rigidbody2D>().velocity = new Vector2(0, top ? 5 : -5);
            Do("wait 0.1");
        }

        /// <summary>
        /// Scores the goals, waiting after each for the puck to come back.
        /// </summary>
        public void Goals(int count, bool top)
        {
            for (int i = 0; i < count; i++)
            {
                Goal(top);
                if (i < count - 1)
                    Do("wait 2.2");
            }
        }

        public void Dispose()
        {
            File.Delete(prefs);
        }
    }
}
