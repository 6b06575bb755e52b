/*
 * Measures average frame rate over windows of unscaled time and turns a performance-mode handler
 * on when the rate falls to the start threshold and off when it reaches the stop threshold. Update
 * runs only while the component is enabled, so EnablePerfomanceMode starts and stops measuring;
 * Init begins disabled and falls back to an EmptyPerfomanceMode handler.
 */
using UnityEngine;

[AddComponentMenu("")]
public sealed class PerformanceManager : AutoSingletonBehaviour<PerformanceManager>
{
    private PerformanceManager() { }

    public float CalculationSeconds { get; set; } = 5f;

    public uint FpsThresholdToStartPerformanceMode { get; private set; } = 30;
    public uint FpsThresholdToStopPerformanceMode { get; private set; } = 45;
    
    private IPerfomanceMode perfomanceModeHandler;
    
    private uint currentFrame = 0;
    private float deltaSum = 0f;
    
    public void SetFpsThresholds(uint toStartPerformanceMode, uint toStopPerformanceMode)
    {
        FpsThresholdToStartPerformanceMode = toStartPerformanceMode;
        FpsThresholdToStopPerformanceMode = toStopPerformanceMode;
    }
    
    public bool IsEnabledPerfomanceMode => this.enabled;
    
    public void EnablePerfomanceMode(bool enable)
    {
        // Resets the frame count and elapsed time so each enable starts a fresh window.
        this.enabled = enable;
        
        currentFrame = 0;
        deltaSum = 0f;

        if (!enable)
        {
            // The null check covers the call from Init, which is made before the handler fallback
            // is assigned.
            perfomanceModeHandler?.SetActive(false);
        }
    }

    public bool IsActivePerfomanceMode => perfomanceModeHandler.IsActive;
    
    private void Update()
    {
        if (deltaSum < CalculationSeconds)
        {
            deltaSum += Time.unscaledDeltaTime;
            currentFrame++;
            
            return;
        }
        
        // With defaults, 150 frames over 5.01 s gives 29.94, truncated to 29, which is at or below
        // 30 and activates the handler; rates from 31 to 44 change nothing.
        uint averageFps = (uint)(currentFrame / deltaSum);
        
        currentFrame = 0;
        deltaSum = 0f;

        if (averageFps <= FpsThresholdToStartPerformanceMode)
        {
            if (!perfomanceModeHandler.IsActive)
            {
                perfomanceModeHandler.SetActive(true);
            }
        }
        else if (averageFps >= FpsThresholdToStopPerformanceMode)
        {
            if (perfomanceModeHandler.IsActive)
            {
                perfomanceModeHandler.SetActive(false);
            }
        }
    }

    protected override void Init()
    {
        EnablePerfomanceMode(false);

        if (perfomanceModeHandler == null) 
        {
            perfomanceModeHandler = new EmptyPerfomanceMode();
        }
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public new static void InstantiateSingleton() 
    {
        AutoSingletonBehaviour<PerformanceManager>.InstantiateAutoSingleton();
    }

}
