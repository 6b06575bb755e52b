// The game scene's world: arena props, camera filters and noise, spectator layers, audio channels and mixer groups.
using System;
using System.Collections.Generic;
using Cinemachine;
using TiltFive;
using UnityEngine;
using UnityEngine.Audio;

namespace Start.Scenes
{
    internal static class World
    {
        // Layer 8 is "Tilt" (GuiManager); each player's glasses also see their own HUD layer, 9 + player.
        public static int PlayerLayers(int player) => 1 << 0 | 1 << 8 | 1 << (9 + player);

        public static void Players(TiltFiveManager2 manager)
        {
            for (int i = 0; i < manager.allPlayerSettings.Length; i++)
            {
                manager.allPlayerSettings[i].glassesSettings.cullingMask = PlayerLayers(i + 1);
            }
        }

        public static void Props()
        {
            var props = new object[4];
            for (int i = 0; i < props.Length; i++)
            {
                props[i] = new Obstacle(Lamp(i), 1f);
            }
            Make.Add<ObstaclesComponent>(Make.Tagged("Street Lamps", GameScene.Obstacle), "obstacles", props);
        }

        // The street lamps take shots (a sound and an effect, no damage); made after the managers, as StaticObstacleController's Awake registers with the systems.
        public static void Lamps()
        {
            // A lamp's model, with the audio source its hits sound from, is a prefab that each lamp makes its child as it wakes, before its controller looks for the source.
            GameObject model = Make.Prefab(Make.Object("Street Lamp Model"));
            Make.Add<AudioSource>(Make.Object("Audio", model.transform));
            for (int i = 0; i < 4; i++)
            {
                GameObject lamp = Make.Object("Street Lamp " + (i + 1));
                lamp.transform.localPosition = new Vector3(Lamp(i).x, 0f, Lamp(i).y);
                Make.Add<PrefabInstantiater>(lamp, "prefabToInstantiate", model);
                Make.Add<DamageObstaclesComponent>(lamp, "obstacles", new object[] { new Obstacle(Vector2.zero, 1f) },
                    "materialSound", Make.Item<MaterialSoundInfo>("type", nameof(MaterialSound.Concrete)));
                Make.Add<StaticObstacleController>(lamp);
            }
        }

        // Where the i-th of the four street lamps stands.
        private static Vector2 Lamp(int i)
        {
            float angle = (i + 0.5f) * Mathf.PI * 0.5f;
            return new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * 19f;
        }

        public static object[] Filters()
        {
            var filters = new List<object>();
            foreach (GamePostEffect.EffectType type in Enum.GetValues(typeof(GamePostEffect.EffectType)))
            {
                filters.Add(Make.Item(typeof(GamePostEffect), "effects", "type", type, "material", type == GamePostEffect.EffectType.None ? null : Prefabs.Material(type.ToString())));
            }
            return filters.ToArray();
        }

        public static void Noise(CinemachineVirtualCamera camera) => Make.Add<CinemachineBasicMultiChannelPerlin>(camera.gameObject, "m_AmplitudeGain", 0f);

        public static void Spectator(Camera onscreen) => Make.Add<OnscreenCameraLayers>(onscreen.gameObject);

        public static AudioSource Music() => Make.Prefab<AudioSource>("Music", "loop", true, "outputAudioMixerGroup", new AudioMixerGroup { name = "Music" });
    }
}
