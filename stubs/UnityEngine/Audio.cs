// Stand-in for UnityEngine audio (Unity engine): clips, sources and listener keep their play state and play nothing.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length;
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public sealed class AudioSource : Behaviour
    {
        float startedAt;
        float playedBefore;
        bool playing;
        bool paused;
        float oneShotEnd = float.MinValue;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        static float Now => Time.realtimeSinceStartup;

        public bool isPlaying
        {
            get
            {
                if (paused)
                {
                    return false;
                }
                if (Now < oneShotEnd)
                {
                    return true;
                }
                if (!playing || clip == null)
                {
                    return false;
                }
                // Playback is only a clock calculation from Time.realtimeSinceStartup and
                // clip.length, unlike Unity, which reports real playback: a 3-second clip started
                // at 10 reads as playing until 13, and a looping one until stopped or paused.
                return loop || playedBefore + (Now - startedAt) < clip.length;
            }
        }

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay)
        {
            playing = true;
            paused = false;
            playedBefore = 0f;
            startedAt = Now + delay;
        }

        public void PlayScheduled(double time) => PlayDelayed(Mathf.Max(0f, (float)time - Now));

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                oneShotEnd = Mathf.Max(oneShotEnd, Now + clip.length);
            }
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            playedBefore = 0f;
            oneShotEnd = float.MinValue;
        }

        public void Pause()
        {
            if (!paused && playing)
            {
                playedBefore += Mathf.Max(0f, Now - startedAt);
            }
            paused = true;
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                startedAt = Now;
            }
        }
    }
}
