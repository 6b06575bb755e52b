/*
 * Manages the game's audio: a fixed set of music channels that fade through DOTween, one shared 2D
 * source for one-shot sounds, and a pool of positional sources that are recycled once their clip
 * length has passed. Init creates all the sources under this object and leaves the listener
 * paused. Start applies the saved volumes and schedules Resume, and OnLoaded applies the volumes
 * again after each save load. Each volume setter maps its value through volumeCurve into an
 * exposed mixer parameter. Update advances the pooled sources' timers only while unpaused, so
 * pausing also stops recycling.
 */
using CustomAttributes;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : SceneSingletonBehaviour<AudioManager>
{
    /// <summary>
    /// These are the names of exposed AudioMixer parameters, and they must match the mixer asset
    /// exactly for SetFloat to find them.
    /// </summary>
    private const string mixerParamMusicVolume = "MusicVolume";
    private const string mixerParamSoundsVolume = "SoundsVolume";
    private const string mixerParamMasterVolume = "MasterVolume";

    [Header("Mixer")] [SerializeField] private AudioMixer mixer;

    /// <summary>
    /// Init creates this many music channels, so valid channel indices run from 0 to this value
    /// minus one.
    /// </summary>
    [Header("Audio Sources")] [SerializeField] [Positive]
    private int simultaneouslyPlayingMusic = 1;

    [SerializeField] private AudioSource soundAudioSourcePrefab;
    [SerializeField] private AudioSource soundAudioSource3DPrefab;
    [SerializeField] private AudioSource musicAudioSourcePrefab;
    /// <summary>
    /// This is the initial count handed to the 3D source pool when Init builds it.
    /// </summary>
    [SerializeField] [Positive] private int soundAudioSource3DInitialCount = 1;

    /// <summary>
    /// Maps a stored volume setting, such as the default 100, to the value written into the mixer
    /// parameter.
    /// </summary>
    [Header("Curve")] [SerializeField] private AnimationCurve volumeCurve;

    private bool paused;

    private AudioSource soundAudioSource;

    private Pool<AudioSource3D> soundAudioSource3DPool;

    private float soundsVolume = 100f;
    private float musicVolume = 100f;
    private float masterVolume = 100f;
    /// <summary>
    /// Holds the sources paused by PauseAllSound, so that ResumeAllSound unpauses only those
    /// sources.
    /// </summary>
    private List<AudioSource> pausedSoundsSources = new List<AudioSource>();
    private MusicInfo[] musicInfos;

    /// <summary>
    /// Pairs a pooled positional source with its elapsed time and clip length, which Update
    /// compares to decide when to release it.
    /// </summary>
    private class AudioSource3D
    {
        public AudioSource audioSource;
        public float time;
        public float duration;
    }

    /// <summary>
    /// Music channels by index.
    /// </summary>
    public enum MusicTracks
    {
        Base
    }

    /// <summary>
    /// The fade is kept per channel so that a later PlayMusic or StopMusic on the same channel can
    /// kill it if it is unfinished.
    /// </summary>
    private struct MusicInfo
    {
        public AudioSource audioSource;
        public Sequence fadeSequence;
    }

    protected override void Init()
    {
        musicInfos = new MusicInfo[simultaneouslyPlayingMusic];
        for (int i = 0; i < simultaneouslyPlayingMusic; i++)
        {
            musicInfos[i].audioSource = Instantiate(musicAudioSourcePrefab, transform);
            musicInfos[i].fadeSequence = null;
        }

        soundAudioSource = Instantiate(soundAudioSourcePrefab, transform);

        soundAudioSource3DPool = new Pool<AudioSource3D>(
            soundAudioSource3DInitialCount,
            () => new AudioSource3D()
            {
                audioSource = Instantiate(soundAudioSource3DPrefab, transform),
                time = 0f,
                duration = 0f
            },
            value => Destroy(value.audioSource.gameObject),
            value => value.audioSource.gameObject.SetActive(true),
            value =>
            {
                value.audioSource.transform.localPosition = Vector3.zero;
                value.audioSource.gameObject.SetActive(false);
            });

        // Subscribing here makes the volumes get reread from saved settings after every load, not
        // only at Start.
        SaveManager.Instance.OnAfterLoad += OnLoaded;


        // Audio starts paused through AudioListener.pause, and Start schedules the Resume.
        Pause();
    }

    public void Start()
    {
        OnLoaded();

        // Resume is scheduled with a float.Epsilon delay rather than called here, so the listener
        // stays paused until that delayed call runs.
        InvokeTools.Invoke(this, Resume, float.Epsilon);
    }

    public void OnLoaded()
    {
        // Saved values are ints that default to 100, and assigning them through the properties
        // pushes them into the mixer.
        MusicVolume = SaveTools.GetInt(PrefsKey.Settings_MusicVolume, 100);
        SoundsVolume = SaveTools.GetInt(PrefsKey.Settings_SoundsVolume, 100);
    }

    public void Pause()
    {
        paused = true;
        // The global listener pause stops playback at once, and the paused flag also stops Update
        // from advancing the 3D timers.
        AudioListener.pause = true;
    }

    public void Resume()
    {
        paused = false;
        AudioListener.pause = false;
    }

    public bool Paused => paused;

    public float MusicVolume
    {
        get => musicVolume;
        set
        {
            musicVolume = value;
            // The curve result goes to the mixer, while musicVolume keeps the raw value so the
            // getter returns what was set.
            mixer.SetFloat(mixerParamMusicVolume, volumeCurve.Evaluate(musicVolume));
        }
    }

    public float SoundsVolume
    {
        get => soundsVolume;
        set
        {
            soundsVolume = value;
            mixer.SetFloat(mixerParamSoundsVolume, volumeCurve.Evaluate(soundsVolume));
        }
    }

    public float MasterVolume
    {
        get => masterVolume;
        set
        {
            masterVolume = value;
            mixer.SetFloat(mixerParamMasterVolume, volumeCurve.Evaluate(masterVolume));
        }
    }

    public void PlayMusic(int index, AudioClip clip, float fadeDuration = 0f, bool loop = true)
    {
        // Kill(false) stops an unfinished fade without completing it, so its pending clip-swap
        // callback never runs and the new sequence starts from the current volume.
        if (musicInfos[index].fadeSequence != null && !musicInfos[index].fadeSequence.IsComplete())
        {
            musicInfos[index].fadeSequence.Kill(false);
        }

        // The sequence fades out, swaps the clip and plays it while silent, then fades back to 1.
        // For example, fadeDuration 2 gives 2 s out and 2 s in, and fadeDuration 0 makes both
        // fades instant.
        Sequence fadeSequence = DOTween.Sequence();
        fadeSequence.Append(musicInfos[index].audioSource.DOFade(0f, fadeDuration));
        fadeSequence.AppendCallback(() =>
        {
            // The clip only changes after the fade-out finishes, so the old clip keeps playing
            // while it fades.
            musicInfos[index].audioSource.clip = clip;
            musicInfos[index].audioSource.Play();
        });
        fadeSequence.Append(musicInfos[index].audioSource.DOFade(1f, fadeDuration));
        musicInfos[index].fadeSequence = fadeSequence;


        // loop is set right away, so it also applies to the old clip while that clip is still
        // fading out.
        musicInfos[index].audioSource.loop = loop;
    }

    public void StopMusic(int index)
    {
        if (musicInfos[index].fadeSequence != null && !musicInfos[index].fadeSequence.IsComplete())
        {
            musicInfos[index].fadeSequence.Kill(false);
        }

        // A null sequence and a null clip mark the channel idle, and PauseAllMusic and
        // ResumeAllMusic skip channels whose clip is null.
        musicInfos[index].fadeSequence = null;

        // The stop is immediate, with no fade.
        musicInfos[index].audioSource.Stop();
        musicInfos[index].audioSource.clip = null;
    }

    public void PauseMusic(int index)
    {
        musicInfos[index].audioSource.Pause();
    }

    public void ResumeMusic(int index)
    {
        musicInfos[index].audioSource.UnPause();
    }

    public bool IsMusicPlaying(int index)
    {
        return musicInfos[index].audioSource.isPlaying;
    }

    public void StopAllMusic()
    {
        for (int i = 0; i < musicInfos.Length; i++)
        {
            StopMusic(i);
        }
    }

    public void PauseAllMusic()
    {
        for (int i = 0; i < musicInfos.Length; i++)
        {
            if (musicInfos[i].audioSource.clip != null)
            {
                PauseMusic(i);
            }
        }
    }

    public void ResumeAllMusic()
    {
        for (int i = 0; i < musicInfos.Length; i++)
        {
            if (musicInfos[i].audioSource.clip != null)
            {
                ResumeMusic(i);
            }
        }
    }

    public void StopAllSound()
    {
        soundAudioSource.Stop();

        // Indices are walked from the end, as in Update, because entries are released inside the
        // loop.
        for (int i = soundAudioSource3DPool.Count - 1; i >= 0; i--)
        {
            soundAudioSource3DPool[i].audioSource.Stop();
            soundAudioSource3DPool.Release(soundAudioSource3DPool[i]);
        }
    }

    public void PauseAllSound()
    {
        // Every active AudioSource in the scene is scanned, not only this manager's, and only
        // those routed to the 3D prefab's mixer group are kept.
        AudioSource[] audioSources = FindObjectsOfType<AudioSource>();
        foreach (var audioSource in audioSources)
        {
            if (audioSource.isActiveAndEnabled && audioSource.isPlaying &&
                audioSource.outputAudioMixerGroup == soundAudioSource3DPrefab.outputAudioMixerGroup)
            {
                // A playing source with no clip is stopped instead of being recorded, so
                // ResumeAllSound never touches it.
                if (audioSource.clip == null)
                {
                    audioSource.Stop();
                    continue;
                }

                pausedSoundsSources.Add(audioSource);
                audioSource.Pause();
            }
        }
    }

    public void ResumeAllSound()
    {
        foreach (var pausedSoundsSource in pausedSoundsSources)
        {
            // Sources that were disabled after pausing are skipped, and the list is cleared in
            // either case.
            if (pausedSoundsSource.isActiveAndEnabled)
            {
                pausedSoundsSource.UnPause();
            }
        }

        pausedSoundsSources.Clear();
    }

    public void PlaySound(AudioClip clip)
    {
        // PlayOneShot lets overlapping sounds share this single source.
        soundAudioSource.PlayOneShot(clip);
    }

    public void PlaySoundAtPoint(AudioClip clip, Vector3 position)
    {
        // Each positional sound takes its own pooled source, placed in local space under this
        // manager.
        AudioSource3D audioSource3D = soundAudioSource3DPool.GetNewObject();
        audioSource3D.audioSource.transform.localPosition = position;
        audioSource3D.time = 0f;
        // A null clip gives a duration of 0, so Update releases the source on its first unpaused
        // frame with a positive deltaTime.
        audioSource3D.duration = clip?.length ?? 0f;
        audioSource3D.audioSource.PlayOneShot(clip);
    }

    private void Update()
    {
        var deltaTime = Time.deltaTime;
        // A zero deltaTime, such as when timeScale is 0, skips the timing, so no sounds are
        // released while time is stopped.
        if (paused || deltaTime == 0f)
        {
            return;
        }

        for (int i = soundAudioSource3DPool.Count - 1; i >= 0; i--)
        {
            soundAudioSource3DPool[i].time += deltaTime;
            // For example, a 1.5 s clip with 0.5 s frames survives three frames and is released on
            // the fourth, when time reaches 2.0.
            if (soundAudioSource3DPool[i].time > soundAudioSource3DPool[i].duration)
            {
                soundAudioSource3DPool.Release(soundAudioSource3DPool[i]);
            }
        }
    }
}
