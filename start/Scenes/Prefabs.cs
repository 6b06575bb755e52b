// The game scene's prefabs and assets: heroes, cameras, effects, units and blank placeholders for art.
using System;
using System.Collections.Generic;
using Cinemachine;
using TMPro;
using UnityEngine;
using VELTENOR.Tiltfive;

namespace Start.Scenes
{
    /// <summary>
    /// Static builders that the scene setup calls for prefabs, configs and named clips, sprites and
    /// materials; Clip, Clips, State, Event, Controller and Curves are public, and Progress and
    /// Weapons reuse Clip and Clips for their own sounds.
    /// </summary>
    internal static class Prefabs
    {
        /// <summary>
        /// Only the name is set, and the shader argument is null.
        /// </summary>
        public static Material Material(string name) => new Material((Shader)null) { name = name };

        /// <summary>
        /// The rect is 64 by 64 pixels from the origin, and the pivot (32, 32) is its centre.
        /// </summary>
        public static Sprite Sprite(string name) => new Sprite { name = name, rect = new Rect(0f, 0f, 64f, 64f), pivot = new Vector2(32f, 32f) };

        /// <summary>
        /// The length defaults to one second; Game passes 120 for the menu theme and 180 for each
        /// battle theme.
        /// </summary>
        public static AudioClip Clip(string name, float length = 1f) => new AudioClip { name = name, length = length };

        /// <summary>
        /// Wraps one clip in an array for fields that take a list, so Clips("Death") gives a single
        /// one-second clip named "Death".
        /// </summary>
        public static AudioClip[] Clips(string name) => new[] { Clip(name) };

        public static AudioSource Audio(string name, bool loop) => Make.Prefab<AudioSource>(name, "loop", loop);

        // A unit's or boss's own sound, which its code plays on its Audio source and stops: a clip named after it, looped.
        public static T Looped<T>(T owner) where T : Component
        {
            // The owner must already have a direct child named "Audio", or Find returns null and
            // the call fails. The clip takes the owner's own name, so an owner named "X" gets a
            // looping clip named "X".
            Make.Add<AudioSource>(owner.transform.Find("Audio").gameObject, "clip", Clip(owner.name), "loop", true);
            // Returning the owner lets a caller wrap a construction expression inline.
            return owner;
        }

        /// <summary>
        /// Makes one EffectsManager entry for each name of EffectType, paired with a prefab object
        /// of the same name, a default duration of 1 and a cap of 50.
        /// </summary>
        public static object[] Effects()
        {
            var effects = new List<object>();
            foreach (string name in Enum.GetNames(typeof(EffectType)))
            {
                effects.Add(Make.Item(typeof(EffectsManager), "effectsInfo", "effectType", Make.Item<EffectTypeInfo>("type", name),
                    "effect", Make.Prefab(Make.Object(name)), "defaultDuration", 1f, "maxCount", 50));
            }
            return effects.ToArray();
        }

        public static Announcement Announcement()
        {
            GameObject go = Make.Prefab(Make.Object("Announcement"));
            Make.Add<TextMeshProUGUI>(go);
            Make.Add<FontComponent>(go, "type", FontType.Announcer);
            // The Interrupt state is entered when the Interrupt parameter is 1 and lasts 0.3. Its
            // fading starts at once, at 0.01, and ends at 1.
            AnimatorControllerState interrupt = State("Interrupt", 0.3f, false, "Interrupt", 1f, null, Event(0.01f, "OnAnimationEventFadingStart"), Event(1f, "OnAnimationEventFadingFinish"));
            interrupt.from = "Show"; // an interrupt while interrupting waits (PlayWithText resets it), else the fading restarts for ever
            // Show is listed first, has no entering parameter and runs 2.5 without looping. Its
            // fading starts at 0.8 and ends at 1, which leaves the first part of the state for the
            // text to stay up.
            Make.Add<Animator>(go, "runtimeAnimatorController", Controller(
                State("Show", 2.5f, false, null, 0f, null, Event(0.8f, "OnAnimationEventFadingStart"), Event(1f, "OnAnimationEventFadingFinish")), interrupt));
            return Make.Add<Announcement>(go);
        }

        public static void Heroes(GameObject go)
        {
            // One HeroConfig and one HeroSoundsConfig are made here, and every hero, doppelganger
            // and scare bomb prefab for every player shares them. Each announcement uses its text
            // id as its clip name too.
            HeroConfig config = Make.Asset<HeroConfig>("HeroConfig", "speed", 5f, "maxSpeedMultiplier", 2f, "defaultMaxHp", 100, "defaultMaxArmor", 100,
                "minAliveY", -1f, "maxAliveY", 1.5f, "meleeDamage", 150f, "meleeAttackRadius", 1f, "radius", 0.5f,
                "resurrectDuration", 2f, "resurrectDistance", 2f,
                "avengedAnnouncement", Announce("ANNOUNCER_AVENGED"), "reviveAnnouncement", Announce("ANNOUNCER_REVIVE"), "diedAnnouncement", Announce("ANNOUNCER_DIED"));
            HeroSoundsConfig sounds = Make.Asset<HeroSoundsConfig>("HeroSoundsConfig", "deathAudioClips", Clips("Death"), "deathFallAudioClips", Clips("Death Fall"),
                "takeDamageAudioClips", Clips("Take Damage"), "meleeAttackAudioClips", Clips("Melee"), "stepAudioClips", Clips("Step"),
                "stepClothAudioClips", Clips("Step Cloth"), "resurrectAudioClip", Clip("Resurrect"), "resurrectLoopAudioClip", Clip("Resurrect Loop"),
                "resurrectFinishedAudioClip", Clip("Resurrect Finished"));
            // There is one entry per supported player, so HeroesManager.maxSupportedPlayerCount
            // sets how many sets of hero prefabs are built.
            var infos = new object[HeroesManager.maxSupportedPlayerCount];
            for (int i = 0; i < infos.Length; i++)
            {
                // Even indices go left and odd ones go right, and players from index 2 on sit
                // twice as far out. So i = 0, 1, 2, 3 gives x = -1.5, 1.5, -3, 3.
                float x = (i % 2 == 0 ? -1.5f : 1.5f) * (i < 2 ? 1f : 2f);
                // Player 1 starts at (0, -2) and the others start at (x, -2). In co-op the first
                // two stand at (±1.5, -2) and the next two at (±1.5, -0.5).
                infos[i] = Make.Item(typeof(HeroesManager), "heroesInfo",
                    "heroPrefab", Hero<HeroController>("Hero " + (i + 1), config, sounds),
                    "doppelgangerPrefab", Hero<DoppelgangerController>("Doppelganger " + (i + 1), config, sounds),
                    "scareBombPrefab", Hero<ScareBombController>("Scare Bomb " + (i + 1), config, sounds),
                    "defaultHeroPosition", new Vector2(i == 0 ? 0f : x, -2f), "defaultCoopHeroPosition", new Vector2(i % 2 == 0 ? -1.5f : 1.5f, i < 2 ? -2f : -0.5f));
            }
            Make.Add<HeroesManager>(go, "heroesInfo", infos, "heroesRootTag", GameScene.HeroesRoot);
        }

        /// <summary>
        /// The constraint makes DoppelgangerController and ScareBombController kinds of
        /// HeroController, so all three share this prefab layout.
        /// </summary>
        private static T Hero<T>(string name, HeroConfig config, HeroSoundsConfig sounds) where T : HeroController
        {
            GameObject hero = Make.Prefab(Make.Object(name));
            // The escape effect turns to run along the nearest rhino's side.
            Make.Add<HeroEscapeEffect>(Make.Object("Escape Effect", hero.transform));
            // One controller is made per call and shared by all of this prefab's skins.
            RuntimeAnimatorController controller = HeroController();
            var skins = new List<object>();
            foreach (HeroSkinType type in Enum.GetValues(typeof(HeroSkinType)))
            {
                GameObject skin = Make.Object("Skin " + type, hero.transform);
                // Only the Base skin starts active, and the others wait hidden under the hero.
                skin.SetActive(type == HeroSkinType.Base);
                // Weapons name "RightHand" as their socket, so every skin needs this child.
                Make.Object("RightHand", skin.transform);
                Make.Add<Animator>(skin, "runtimeAnimatorController", controller);
                skins.Add(Make.Item(typeof(HeroController), "skins", "type", type, "skin", skin));
            }
            var effects = new List<object>();
            foreach (HeroEffectType type in Enum.GetValues(typeof(HeroEffectType)))
            {
                // Each HeroEffectType gets an inactive child that the HeroController effects entry
                // points to.
                effects.Add(Make.Item(typeof(HeroController), "effects", "type", type, "effect", Make.Inactive("Effect " + type, hero.transform)));
            }
            Make.Add<AudioSource>(Make.Object("Audio", hero.transform), "loop", true);
            // The skins and effects items are typed against HeroController's fields, which T
            // inherits.
            return Make.Add<T>(hero, "effects", effects, "skins", skins, "config", config, "soundConfig", sounds);
        }

        private static RuntimeAnimatorController HeroController()
        {
            // Run loops every 0.6 and is entered when IsRun is 1. Its Step and StepCloth curves
            // both flip from -1 to 1 between 0.5 and 0.51.
            AnimatorControllerState run = State("Run", 0.6f, true, "IsRun", 1f, Curves("Step", 0.5f, "StepCloth", 0.5f));
            run.from = "Idle"; // a dying hero keeps his last IsRun: only the revive (Action 0) may lead out of Death, whose curve must cross
            AnimatorControllerState stop = State("Idle", 1f, true, "IsRun", 0f, null);
            stop.from = "Run"; // the same Idle, entered too when a running hero stops (IsRun back to false)
            // Action selects the states: 0 is Idle, 4 is Melee (Attack crossing at 0.4,
            // AttackFinished at 0.95) and 5 is Death (crossing at 0.9).
            return Controller(State("Idle", 1f, true, "Action", 0f, null), run, stop,
                State("Melee", 0.6f, false, "Action", 4f, Curves("Attack", 0.4f, "AttackFinished", 0.95f)),
                State("Death", 1.5f, false, "Action", 5f, Curves("Death", 0.9f)));
        }

        public static GameObject Logo()
        {
            GameObject logo = Make.Prefab(Make.Object("Text Menu"));
            // Three obstacles are placed symmetrically about x = 0, at (-4, 7), (0, 7.5) and (4,
            // 7), each with the value 2.
            var obstacles = new object[] { new Obstacle(new Vector2(-4f, 7f), 2f), new Obstacle(new Vector2(0f, 7.5f), 2f), new Obstacle(new Vector2(4f, 7f), 2f) };
            GameObject letters = Make.Prefab(Make.Object("Letters"));
            Make.Add<ObstaclesComponent>(letters, "obstacles", obstacles);
            // The title's art turns to face player 1's glasses, or along the screen's camera without them.
            GameObject art = Make.Prefab(Make.Object("Logo Art"));
            Make.Add<Billboard>(art, "PlayerIndex", TiltFive.PlayerIndex.One);
            // Letters and art are prefabs of their own that the logo makes its children as it wakes.
            Make.Add<PrefabsInstantiater>(logo, "prefabs", new[] { Make.Item(typeof(PrefabsInstantiater), "prefabs", "prefab", letters), Make.Item(typeof(PrefabsInstantiater), "prefabs", "prefab", art) });
            return logo;
        }

        public static void Game(GameObject go)
        {
            var floors = new List<object>();
            // The loop runs from 1 to 6 inclusive, giving the floor types "Floor1" to "Floor6".
            for (int i = 1; i <= 6; i++)
            {
                floors.Add(Make.Item<HexDrawingTypeInfo>("type", "Floor" + i));
            }
            // Menu and controls each get a tilt camera and a monitor camera. The two players' game
            // cameras carry player numbers 1 and 2, which decide their layers in VirtualCamera.
            Make.Add<GameManager>(go,
                "mainMenuTiltCameraPrefab", VirtualCamera("Main Menu Tilt Camera", true), "mainMenuMonitorCameraPrefab", VirtualCamera("Main Menu Monitor Camera", false),
                "controlsMenuTiltCameraPrefab", VirtualCamera("Controls Tilt Camera", true), "controlsMenuMonitorCameraPrefab", VirtualCamera("Controls Monitor Camera", false),
                "firstPlayerGameCameraTiltPrefab", VirtualCamera("Player 1 Tilt Camera", true, 1), "firstPlayerGameCameraMonitorPrefab", VirtualCamera("Player 1 Monitor Camera", false, 1),
                "secondPlayerGameCameraTiltPrefab", VirtualCamera("Player 2 Tilt Camera", true, 2), "secondPlayerGameCameraMonitorPrefab", VirtualCamera("Player 2 Monitor Camera", false, 2),
                "targetGroupPrefab", Make.Prefab<CinemachineTargetGroup>("Target Group"),
                "floors", floors,
                "menuWaveConfig", new HexWaveConfig(0.6f, 0.8f, 0.6f, 20, 2, true, false, false, false), "menuWaveRepeatTime", 4f,
                "controlsWaveConfig", new HexWaveConfig(0.6f, 0.8f, 0.4f, 20, 1, true, true, false, false), "controlsWaveRepeatTime", 6f,
                "menuMusicAudioClip", new[] { Clip("Menu Theme", 120f) },
                "gameMusicAudioClip", new[] { Clip("Battle Theme 1", 180f), Clip("Battle Theme 2", 180f) },
                "virtualCamerasRootTag", GameScene.VirtualCameras);
        }

        // A player's game cameras sit on that player's own layer (World.PlayerLayers), which only that player's view renders.
        private static CinemachineVirtualCamera VirtualCamera(string name, bool followsTilt, int player = 0)
        {
            CinemachineVirtualCamera camera = Make.Prefab<CinemachineVirtualCamera>(name);
            // Menu cameras (player 0) stay on layer 0, and player 1 goes to layer 10 and player 2
            // to layer 11.
            camera.gameObject.layer = player == 0 ? 0 : 9 + player;
            World.Noise(camera);
            if (followsTilt)
            {
                // Only the tilt cameras get a TargetObjectFollower; the monitor cameras have none.
                Make.Add<TargetObjectFollower>(camera.gameObject);
            }
            return camera;
        }

        /// <summary>
        /// The text id also names the single clip. Progress passes false with plain texts such as
        /// "Level up!".
        /// </summary>
        private static AnnouncementInfo Announce(string textId) => new AnnouncementInfo(true, textId, Clips(textId));

        public static RuntimeAnimatorController Controller(params AnimatorControllerState[] states)
        {
            var controller = new RuntimeAnimatorController();
            // The states keep the order given here.
            controller.states.AddRange(states);
            return controller;
        }

        public static AnimatorControllerState State(string name, float length, bool loop, string enterWhen, float enterValue,
            Dictionary<string, AnimationCurve> curves, params AnimatorControllerEvent[] events)
        {
            var state = new AnimatorControllerState { name = name, length = length, loop = loop, enterWhen = enterWhen, enterValue = enterValue };
            state.events.AddRange(events);
            // With null curves, the new state keeps whatever its curves field already held.
            if (curves != null)
            {
                state.curves = curves;
            }
            return state;
        }

        public static AnimatorControllerEvent Event(float time, string function, object parameter = null) => new AnimatorControllerEvent { time = time, functionName = function, parameter = parameter };

        /// <summary>
        /// Takes pairs of (name, time). The time must be a boxed float, because unboxing an int or
        /// a double throws. A trailing unpaired item is skipped, and a repeated name keeps the
        /// later curve.
        /// </summary>
        public static Dictionary<string, AnimationCurve> Curves(params object[] crossings)
        {
            var curves = new Dictionary<string, AnimationCurve>();
            for (int i = 0; i + 1 < crossings.Length; i += 2)
            {
                float t = (float)crossings[i + 1];
                // Each curve steps from -1 to 1 at t. Curves("Attack", 0.4f) gives keys (0, -1),
                // (0.4, -1), (0.41, 1), (1, 1).
                curves[(string)crossings[i]] = new AnimationCurve(new Keyframe(0f, -1f), new Keyframe(t, -1f), new Keyframe(t + 0.01f, 1f), new Keyframe(1f, 1f));
            }
            return curves;
        }
    }
}
