/*
 * Applies one selectable full-screen material effect to the camera image. Setting Type stores the
 * first configured entry with that type. OnRenderImage then draws through that entry's material,
 * or copies the image unchanged when there is no material.
 */
using System;
using UnityEngine;
using CustomAttributes;

public class GamePostEffect : MonoBehaviour
{
    public enum EffectType
    {
        None,

        BlackAndWhite,

        ChromaticAberration,

        FlipScreen,

        NightMode,

        OldFilm
    }

    [Serializable]
    private struct Effect
    {
        public EffectType type;
        public Material material;
    }

    private Effect effect = new Effect { type = EffectType.None, material = null };
    [SerializeField, Expand(false, false, "type", "material")]
    private Effect[] effects = null;

    public EffectType Type {
        get
        {
            return effect.type;
        }
        set
        {
            effect.type = value;
            // When no entry matches, the type changes and no material is used.
            int index = Array.FindIndex<Effect>(effects, (Effect x) => { return x.type == value; });
            if (index >= 0)
            {
                // Copying the whole entry picks up the material assigned to that type in the
                // inspector.
                effect = effects[index];
            }
            else
            {
                effect.material = null;
            }
        }
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (effect.material == null)
        {
            Graphics.Blit(source, destination);
            return;
        }

        Graphics.Blit(source, destination, effect.material);
    }
}
