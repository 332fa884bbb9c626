/*
 * Pulses the emission of two materials together by sampling IntensityOvertime over Duration
 * seconds and writing _EmissionColor on both each frame. Looping restarts the curve; otherwise it
 * holds the end value and stops.
 */
using UnityEngine;
using UnityEngine.Events;

public class Welmerio_MaterialEmission : MonoBehaviour
{
    public Material _MaterialA;
    public Material _MaterialB;
    public Color _emissionColor;
    private float time = 0f;
    private float currIntensity;
    private Color finalColor;

    [Header("Animation")]
    public bool Loop = true;
    public float Duration = 1f;
    public AnimationCurve IntensityOvertime = new AnimationCurve(new Keyframe[]{
        new Keyframe(0, 0), 
        new Keyframe(0.5f, 1), 
        new Keyframe(1, 0)});


    private bool evaluating = true;
    private float startIntensity = 1f;

    void Awake()
    {
        // Enables the keyword so emission-gated shaders use the colour set below.
        _MaterialA.EnableKeyword("_EMISSION");
        _MaterialB.EnableKeyword("_EMISSION");
    }   

    void Start()
    {
        time = 0f;
        currIntensity = startIntensity * IntensityOvertime.Evaluate(0f);
        // Intensity goes through LinearToGammaSpace before scaling the colour; 0.5 becomes about
        // 0.73, and the default curve starts at 0, giving black.
        finalColor = _emissionColor * Mathf.LinearToGammaSpace(currIntensity);
        _MaterialA.SetColor("_EmissionColor", finalColor);
        _MaterialB.SetColor("_EmissionColor", finalColor);
    }

    /// <summary>
    /// Resets time and the computed colour without writing the materials or restoring evaluating,
    /// so a finished non-looping pulse stays stopped.
    /// </summary>
    void OnDisable()
    {
        time = 0f;
        currIntensity = startIntensity * IntensityOvertime.Evaluate(0f);
        finalColor = _emissionColor * Mathf.LinearToGammaSpace(currIntensity);
    }

    void Update()
    {
        if (evaluating)
        {
            if (time < Duration)
            {
                time += Time.deltaTime;

                // On loop the overshoot is dropped: with Duration 1, 0.98 plus 0.05 gives 1.03,
                // which becomes 0, so that frame samples the curve start.
                if (time > Duration)
                {
                    if (Loop)
                    {
                        time = 0;
                    }
                    else
                    {
                        time = Duration;
                        evaluating = false;
                    }
                }
            }

            if (time <= Duration)
            {
                float timePercent = time / Duration;
                currIntensity = startIntensity * IntensityOvertime.Evaluate(timePercent);
                finalColor = _emissionColor * Mathf.LinearToGammaSpace(currIntensity);
                _MaterialA.SetColor("_EmissionColor", finalColor);
                _MaterialB.SetColor("_EmissionColor", finalColor);
            }
        }
    }
}
