// What 'show' adds for the world the screen would show: music and sounds heard (the HUD's own too), live camera, floor relief and screen filters.
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using VELTENOR.Entities;

namespace Start
{
    internal static class WorldView
    {
        /// <summary>
        /// Lines come in a fixed order: music per looping source and HUD sounds while scanning the
        /// sources, then the sound count, camera, floor and screen. The camera, floor and screen
        /// lines are skipped when their object is missing.
        /// </summary>
        public static IEnumerable<string> Lines()
        {
            int sounds = 0;
            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
            {
                // Only a source whose direct parent carries AudioManager counts. A source on the
                // manager's own object, or one nested deeper, is left out.
                bool fromAudioManager = source.transform.parent?.GetComponent<AudioManager>() != null;
                if (source.loop && source.isPlaying && source.clip != null && fromAudioManager)
                {
                    yield return "music " + source.clip.name;
                }
                // Counts the non-looping sources that are playing, even one with no clip, so music
                // is not included in the count.
                sounds += !source.loop && source.isPlaying && fromAudioManager ? 1 : 0;
                if (!source.loop && source.isPlaying && source.clip != null && source.transform.parent?.GetComponent<PlayerIdentifier>() != null)
                {
                    yield return "hud sound " + source.clip.name;
                }
            }
            // This line is always given, even when the count is 0.
            yield return "sounds " + sounds + " playing from the audio manager";
            // There is no camera line when there is no main camera, no CinemachineBrain on it, or
            // no live virtual camera.
            if (Camera.main?.GetComponent<CinemachineBrain>()?.ActiveVirtualCamera is Component live)
            {
                yield return "camera " + live.name.Replace("(Clone)", "");
            }
            if (HexManager.Instance != null)
            {
                HexManager.Instance.GetHexesDataArraysUnsafe(out HexagonArrayData hexes);
                int raised = 0, sunk = 0;
                // If the heights array is not created, the loop never runs and the line reads 0
                // raised 0 sunk.
                for (int i = 0; hexes.heights.IsCreated && i < hexes.heights.Length; i++)
                {
                    // A hex counts as raised above 0.1 and as sunk below -0.1, so a height of 0.05
                    // is neither.
                    raised += hexes.heights[i] > 0.1f ? 1 : 0;
                    sunk += hexes.heights[i] < -0.1f ? 1 : 0;
                }
                yield return "floor " + raised + " raised " + sunk + " sunk";
            }
            if (CamerasManager.Instance != null)
            {
                CamerasManager cameras = CamerasManager.Instance;
                yield return "screen brightness " + cameras.PostBrightness + (cameras.PostVignetteEnable ? " vignette" : "")
                    + (cameras.PostEffectType != GamePostEffect.EffectType.None ? " filter " + cameras.PostEffectType : "");
            }
        }
    }
}
