using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Boots the game the way the start does, with prefs in a folder of its own.
    public sealed class Session
    {
        public readonly Start.Game Game;
        public readonly StringWriter Output = new StringWriter();
        public readonly string PrefsFolder;

        public Session(string prefsFolder = null, SystemLanguage language = SystemLanguage.English)
        {
            PrefsFolder = prefsFolder ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = PrefsFolder;
            // Spawns, drops and fights draw on Random: a fixed seed makes every run play the same.
            UnityEngine.Random.InitState(1);
            Game = new Start.Game(Output);
            Game.Boot(language);
        }

        public static Session AtMainMenu(string prefsFolder = null, SystemLanguage language = SystemLanguage.English)
        {
            var session = new Session(prefsFolder, language);
            session.Do("seconds 8");
            return session;
        }

        public Session Do(params string[] lines)
        {
            foreach (string line in lines)
            {
                Assert.True(Game.Execute(line), "Can't run '" + line + "'");
            }
            return this;
        }

        public string Show()
        {
            Output.GetStringBuilder().Clear();
            Game.Execute("show");
            return Output.ToString();
        }

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    }
}
