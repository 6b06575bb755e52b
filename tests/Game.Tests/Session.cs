using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

        // Holding Reload and pressing Melee opens the cheat menu (again: closes it).
        public static readonly string[] CheatKeys = { "button Reload down", "button Melee down", "frames 1", "button Melee up", "button Reload up", "frames 1" };

        // Runs frames until the condition holds, at most the given seconds; tells whether it held.
        public bool RunUntil(Func<bool> condition, float seconds)
        {
            for (int i = 0; i < seconds * 30 && !condition(); i++)
            {
                Do("frames 1");
            }
            return condition();
        }

        public void Until(Func<bool> condition, float seconds) => Assert.True(RunUntil(condition, seconds));

        // The target nearest hero 0 (none: null).
        public static Transform Nearest(IEnumerable<Component> targets) =>
            targets.OrderBy(t => (t.transform.position - SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0).transform.position).sqrMagnitude).FirstOrDefault()?.transform;

        // Points hero 0's aim axes at the target (none: true, nothing to aim at); strafing, the hero also circles it.
        public bool AimAt(Transform target, bool strafe = false)
        {
            if (target != null)
            {
                Vector2 aim = (target.position.XZ() - SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0).transform.position.XZ()).normalized;
                Do(FormattableString.Invariant($"axis AimHorizontal {aim.x}"), FormattableString.Invariant($"axis AimVertical {aim.y}"));
                if (strafe)
                {
                    Do(FormattableString.Invariant($"axis MoveHorizontal {-aim.y}"), FormattableString.Invariant($"axis MoveVertical {aim.x}"));
                }
            }
            return true;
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
