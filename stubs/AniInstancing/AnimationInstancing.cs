// Stand-in for AniInstancing (GPU animation instancing): keeps the clip list, the playing clip and shader values; draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AniInstancing
{
    [Serializable]
    public class AnimationInfo
    {
        public string animationName;
    }

    public class AnimationInstancing : MonoBehaviour
    {
        public List<AnimationInfo> aniInfo = new List<AnimationInfo>();
        public float playSpeed = 1f;
        public Vector4 tintColor;
        public float dissolve;
        public bool visible = true;

        public int CurrentAnimationIndex { get; private set; } = -1;
        public bool IsPlaying { get; private set; }

        public int GetAnimationIndex(string name)
        {
            return aniInfo.FindIndex(info => info.animationName == name);
        }

        public void PlayAnimation(int animationIndex)
        {
            if (animationIndex < 0 || animationIndex >= aniInfo.Count)
            {
                return;
            }
            CurrentAnimationIndex = animationIndex;
            IsPlaying = true;
        }

        /// <summary>
        /// The duration is ignored here and the clip switches at once, whereas AniInstancing blends
        /// into it over that time.
        /// </summary>
        public void CrossFade(int animationIndex, float duration)
        {
            PlayAnimation(animationIndex);
        }

        public void Stop()
        {
            IsPlaying = false;
        }
    }
}
