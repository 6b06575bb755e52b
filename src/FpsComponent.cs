/*
 * Shows a smoothed frame rate in a text label. It sums unscaled frame times over calculationFrames
 * frames, then shows the frame count divided by that sum and starts a new window.
 */
using UnityEngine;
using TMPro;

[DisallowMultipleComponent]
[RequireComponent(typeof(FontComponent))]
public class FpsComponent : MonoBehaviour
{
    [SerializeField]
    private uint calculationFrames = 30;

    private TextMeshProUGUI text = null;
    private uint currentFrame = 0;
    private float deltaSum = 0;
    private uint lastFps = uint.MaxValue;

    private void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
        currentFrame = calculationFrames;
    }

    private void Update()
    {
        if (currentFrame < calculationFrames)
        {
            deltaSum += Time.unscaledDeltaTime;
            ++currentFrame;
        }
        else
        {
            // Example: 30 frames summing 0.5 s give 60; the uint cast drops any fraction, and the
            // label is only rewritten when the value changes.
            uint fps = (uint)(calculationFrames / deltaSum);
            if (lastFps != fps)
            {
                text.text = string.Format("Fps: {0}", fps);
                lastFps = fps; ;
            }
            currentFrame = 0;
            deltaSum = 0;
        }
    }
}
