/*
 * Runs pooled visual effects, a damage vignette and camera shake for the scene. Init builds one
 * Pool per configured effect type, fills missing durations from the prefab's first ParticleSystem,
 * resets the camera post-effects and hooks Cinemachine camera changes. Callers take an instance
 * from InstantiateEffect. While not paused, Update ages every active entry and releases it once
 * its duration has passed. ShowDamageEffect starts a vignette countdown. Queued shakes are reduced
 * to the one nearest the camera's follow target, scaled down with distance. GameEffect and
 * Brightness simply forward to CamerasManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using CustomAttributes;

public class EffectsManager : SceneSingletonBehaviour<EffectsManager>
{
    [Serializable]
    private class EffectInfo
    {
        [Expand(false, false, "type")]
        public EffectTypeInfo effectType = default;
        public GameObject effect = null;

        /// <summary>
        /// Zero or negative means the duration is filled in by Init; an effect with no
        /// ParticleSystem keeps it, and is released on the first unpaused frame after it is taken.
        /// </summary>
        [Tooltip("If defaultDuration is zero, set as duration of first found ParticleSystem")]
        public float defaultDuration = 0.0f;
        /// <summary>
        /// Once this many entries of the type are active, InstantiateEffect releases the entry at
        /// index 0 before taking a new one.
        /// </summary>
        public int maxCount = 1000;
    }

    private class ActiveEffectInfo
    {
        public EffectInfo info;
        public GameObject effectInstance;

        /// <summary>
        /// Seconds this entry has been active; Update compares it against duration.
        /// </summary>
        public float time;
        public float duration;
    }

    private struct ShakeInfo
    {
        public float amplitudeMultiplier;
        public float duration;
        public Vector3 position;
    }

    [Header("Prefabs")]
    [SerializeField, Expand(false, false, "effectType", "effect", "defaultDuration", "maxCount")]
    private EffectInfo[] effectsInfo = null;

    [Header("Tags"), SerializeField, TagAsString]
    private string rootTag = "";

    [Header("Vignette settings"), SerializeField]
    private float vignetteDuration = 0.2f;

    [Header("Shake settings"), SerializeField]
    private float shakeAmplitudeMultiplier = 1.0f;
    [SerializeField]
    private float shakeDuration = 1.0f;
    [SerializeField]
    private float weakShakeAmplitudeMultiplier = 1.0f;
    [SerializeField]
    private float weakShakeDuration = 1.0f;

    [Header("Dev"), SerializeField, ReadOnly]
    private bool paused = true;

    /// <summary>
    /// One pool per effect type; a later effectsInfo entry with the same type replaces the earlier
    /// pool.
    /// </summary>
    private Dictionary<EffectType, Pool<ActiveEffectInfo>> effectsPools = new Dictionary<EffectType, Pool<ActiveEffectInfo>>();
    private Transform rootTransform = null;
    private float vignetteTime = 0;

    protected override void Init()
    {
        rootTransform = GameObject.FindGameObjectWithTag(rootTag).transform;

        foreach (EffectInfo info in effectsInfo)
        {
            // This writes into the serialized config object, so the duration read from the
            // particle system is kept for the rest of the session.
            if (info.defaultDuration <= 0)
            {
                var ps = info.effect.gameObject.GetComponentInChildren<ParticleSystem>();
                if (ps != null)
                {
                    info.defaultDuration = ps.main.duration;
                }
            }
            // The None type gets a single instance, created once and shared by every pooled entry.
            // Its callbacks neither destroy, activate nor hide it; they only reparent it under the
            // root.
            if (info.effectType.Type == EffectType.None)
            {
                var emptyEffect = Instantiate(info.effect, rootTransform);
                effectsPools[info.effectType.Type] = new Pool<ActiveEffectInfo>(
                  1,
                  () =>
                  {
                      return new ActiveEffectInfo
                      {
                          info = info,
                          effectInstance = emptyEffect,
                          time = 0
                      };
                  },
                  a => { },
                  a => { },
                  value =>
                  {
                      value.effectInstance.transform.SetParent(rootTransform);
                  });
            }
            else
            {
                // The callbacks shown here destroy an instance, re-enable an instance and zero its
                // time, and return an instance to the root with position and rotation zeroed
                // before hiding it.
                effectsPools[info.effectType.Type] = new Pool<ActiveEffectInfo>(
                    1,
                    () => { return new ActiveEffectInfo
                    {
                        info = info,
                        effectInstance = Instantiate(info.effect, rootTransform),
                        time = 0
                    };
                    },
                    value => 
                    {
                        Destroy(value.effectInstance);
                    },
                    value => 
                    {
                        value.effectInstance.SetActive(true);
                        value.time = 0;
                    },
                    value => 
                    {
                        value.effectInstance.transform.SetParent(rootTransform);
                        value.effectInstance.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);

                        value.effectInstance.SetActive(false);
                    });
            }
        }
        SceneSingletonBehaviour<CamerasManager>.Instance.PostEffectType = GamePostEffect.EffectType.None;
        // Brightness comes from saved settings and defaults to 0 when none is stored.
        SceneSingletonBehaviour<CamerasManager>.Instance.PostBrightness = SaveTools.GetInt(PrefsKey.Settings_Brightness, 0);
        SceneSingletonBehaviour<CamerasManager>.Instance.PostVignetteEnable = false;
        paused = true;
        vignetteTime = 0;
        InitShake();
    }

    private void Update()
    {
        float dt = Time.deltaTime;
        // Aging stops while paused or on frames with zero delta time; the vignette and shake below
        // still update.
        if (!paused && dt != 0)
        {
            foreach (Pool<ActiveEffectInfo> pool in effectsPools.Values)
            {
                // Iterating from the last index keeps the loop valid if Release removes the entry
                // from this indexed list.
                for (int i = pool.Count - 1; i >= 0; --i)
                {
                    pool[i].time += dt;
                    // Example: an entry with a 1.5 s duration at 60 fps is released on the first
                    // frame its time exceeds 1.5, about 91 frames after it was taken.
                    if (pool[i].time > pool[i].duration)
                    {
                        pool.Release(pool[i]);
                    }
                }
            }
        }

        UpdateVegnette(dt);
        UpdateShake(dt);
    }

    /// <summary>
    /// Counts the vignette down and disables it once the time drops to zero or below. With the
    /// default 0.2 s at 60 fps it stays on for about 12 frames.
    /// </summary>
    private void UpdateVegnette(float deltaTime)
    {
        if (vignetteTime > 0)
        {
            vignetteTime -= deltaTime;
            SceneSingletonBehaviour<CamerasManager>.Instance.PostVignetteEnable = vignetteTime > 0;
        }
    }

    /// <summary>
    /// The returned object stays under the root at the origin, so the caller positions it. A type
    /// with no configured entry makes the dictionary lookup throw KeyNotFoundException.
    /// </summary>
    public GameObject InstantiateEffect(EffectType type)
    {
        var pool = effectsPools[type];
        // Example: with maxCount 3 and three active entries, one is released and one is taken, so
        // the count stays at 3.
        if (pool.Count > 0 && pool.Count >= pool[0].info.maxCount)
        {
            pool.Release(pool[0]);
        }

        var effectInfo = pool.GetNewObject();
        effectInfo.duration = effectInfo.info.defaultDuration;

        return effectInfo.effectInstance;
    }

    /// <summary>
    /// Same as the overload above, except that the caller's duration replaces the configured
    /// default for this instance only.
    /// </summary>
    public GameObject InstantiateEffect(EffectType type, float duration)
    {
        var pool = effectsPools[type];
        if (pool.Count > 0 && pool.Count >= pool[0].info.maxCount)
        {
            pool.Release(pool[0]);
        }

        var effectInfo = pool.GetNewObject();
        effectInfo.duration = duration;

        return effectInfo.effectInstance;
    }

    /// <summary>
    /// Searches every pool and releases the matching entry; an object that matches nothing is
    /// ignored.
    /// </summary>
    public void DestroyEffect(GameObject effect)
    {
        foreach (Pool<ActiveEffectInfo> pool in effectsPools.Values)
        {
            for (int i = pool.Count - 1; i >= 0; --i)
            {
                if (pool[i].effectInstance == effect)
                {
                    pool.Release(pool[i]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Stops emission but lets live particles finish. The pool entry stays active until its
    /// duration runs out or it is released.
    /// </summary>
    public void StopEffect(GameObject effect)
    {
        var particleSystems = effect.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in particleSystems)
        {
            ps.Stop(false, ParticleSystemStopBehavior.StopEmitting);
        }
    }

    /// <summary>
    /// Releases every active entry and clears the vignette, post effect and shake; the paused flag
    /// is left as it is.
    /// </summary>
    public void Reset()
    {
        foreach (Pool<ActiveEffectInfo> pool in effectsPools.Values)
        {
            for (int i = pool.Count - 1; i >= 0; --i)
            {
                pool.Release(pool[i]);
            }
        }
        vignetteTime = 0;

        SceneSingletonBehaviour<CamerasManager>.Instance.PostVignetteEnable = false;
        SceneSingletonBehaviour<CamerasManager>.Instance.PostEffectType = GamePostEffect.EffectType.None;

        ResetShake();
    }

    public void Pause()
    {
        paused = true;

        foreach (Pool<ActiveEffectInfo> pool in effectsPools.Values)
        {
            for (int i = pool.Count - 1; i >= 0; --i)
            {
                // Only the first ParticleSystem in each active instance is paused.
                pool[i].effectInstance.GetComponentInChildren<ParticleSystem>()?.Pause();                
            }
        }
    }

    public void Resume()
    {
        paused = false;
    }

    public void ShowDamageEffect()
    {
        // Restarts the countdown at the full duration instead of adding to what remains.
        vignetteTime = vignetteDuration;
    }

    public GamePostEffect.EffectType GameEffect
    {
        get { return SceneSingletonBehaviour<CamerasManager>.Instance.PostEffectType; }
        set { SceneSingletonBehaviour<CamerasManager>.Instance.PostEffectType = value; }
    }

    public float Brightness
    {
        get { return SceneSingletonBehaviour<CamerasManager>.Instance.PostBrightness; }
        set { SceneSingletonBehaviour<CamerasManager>.Instance.PostBrightness = value; }
    }

    public void AddShakeEffect(Vector3 position)
    {
        // Shakes are only queued here; UpdateShake picks one from the queue when no shake is
        // running.
        Shakes.Add(new ShakeInfo { amplitudeMultiplier = shakeAmplitudeMultiplier, duration = shakeDuration, position = position });
    }

    public void AddWeakShakeEffect(Vector3 position)
    {
        Shakes.Add(new ShakeInfo { amplitudeMultiplier = weakShakeAmplitudeMultiplier, duration = weakShakeDuration, position = position });
    }

    private CinemachineVirtualCamera VirtualCamera { get; set; }

    private CinemachineBasicMultiChannelPerlin NoiseComponent { get; set; }

    private List<ShakeInfo> Shakes { get; set; } = new List<ShakeInfo>(16);

    private float ShakeTime { get; set; }

    /// <summary>
    /// Subscribing CameraActivated keeps VirtualCamera and NoiseComponent pointing at whichever
    /// virtual camera becomes active. Each NullReferenceException is logged and setup continues.
    /// </summary>
    private void InitShake()
    {
        try
        {
            var brain = Camera.main.gameObject.GetComponent<CinemachineBrain>();
            try
            {
                if (brain != null && brain.m_CameraActivatedEvent != null)
                {
                    brain.m_CameraActivatedEvent.AddListener(CameraActivated);
                }

                if (brain.ActiveVirtualCamera != null)
                {
                    VirtualCamera = (CinemachineVirtualCamera)brain.ActiveVirtualCamera;

                    if (VirtualCamera != null)
                    {
                        NoiseComponent = VirtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
                    }
                }
            }
            catch (NullReferenceException e)
            {
                TiltFive.Logging.Log.Error("NullReferenceException on line 248", e);
            }
        }
        catch (NullReferenceException e)
        {
            TiltFive.Logging.Log.Error("NullReferenceException on line 241", e);
        }

        ShakeTime = 0f;

        try
        {
            Shakes.Clear();
        }
        catch (NullReferenceException e)
        {
            TiltFive.Logging.Log.Error("NullReferenceException on line 268", e);
        }
    }

    /// <summary>
    /// Setting the gain to zero stops the Perlin noise. The queue is cleared as well, so shakes
    /// queued while a shake was running are dropped when it ends.
    /// </summary>
    private void ResetShake()
    {
        ShakeTime = 0;
        Shakes.Clear();

        if (NoiseComponent != null)
        {
            NoiseComponent.m_AmplitudeGain = 0;
        }
    }

    /// <summary>
    /// Shake strength falls off linearly with distance and reaches zero at 30 units.
    /// </summary>
    private const float shakeAmplitudeFactor = 1.0f / 30.0f;

    /// <summary>
    /// After the first NullReferenceException in UpdateShake, shaking stays off for the life of
    /// this component; Reset does not clear this flag.
    /// </summary>
    private bool errorEncounteredInUpdateShake = false;

    private void UpdateShake(float deltaTime)
    {
        if(errorEncounteredInUpdateShake)
        {
            return;
        }
        try
        {
            // Squared distances avoid a square root for every entry; only the winning distance is
            // rooted.
            if (ShakeTime == 0f && Shakes.Count > 0)
            {
                Vector3 myPosition = VirtualCamera.Follow.position;
                float distMin = float.MaxValue;

                int index = 0;
                for (int i = 0; i < Shakes.Count; ++i)
                {
                    float sqrMagnitude = (myPosition - Shakes[i].position).sqrMagnitude;
                    if (sqrMagnitude < distMin)
                    {
                        distMin = sqrMagnitude;
                        index = i;
                    }
                }

                // Example: a multiplier of 1 at 15 units gives 1 × (1 − 15/30) = 0.5, and any
                // distance of 30 units or more gives 0.
                NoiseComponent.m_AmplitudeGain = Shakes[index].amplitudeMultiplier * Mathf.Clamp01(1 - Mathf.Sqrt(distMin) * shakeAmplitudeFactor);
                ShakeTime = Shakes[index].duration;
                // The shakes that were not picked are discarded instead of playing later.
                Shakes.Clear();
            }
            else if (ShakeTime > 0f)
            {
                // When ShakeTime goes below zero, ResetShake zeroes it, so the next queued shake
                // can start on the following frame.
                ShakeTime -= deltaTime;
                if (ShakeTime < 0f)
                {
                    ResetShake();
                }
            }
        }
        catch (NullReferenceException e)
        {
            TiltFive.Logging.Log.Error("NullReferenceException in UpdateShake",e);
            errorEncounteredInUpdateShake = true;
        }
    }

    /// <summary>
    /// Uses the newly activated camera, cast to CinemachineVirtualCamera, and its Perlin noise
    /// component.
    /// </summary>
    private void CameraActivated(ICinemachineCamera virtualCamera_in, ICinemachineCamera virtualCamera_out)
    {
        VirtualCamera = (CinemachineVirtualCamera)virtualCamera_in;
        NoiseComponent = VirtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
    }
}
