using System.Collections;
using UnityEngine;

/// <summary>
/// Averages the frame rate over each half-second window into theFrameRate and sFPS.
/// </summary>
public class FpsLabel : MonoBehaviour
{
    public tk2dTextMesh TextFps;
    public float theFrameRate = 0.0f;

    private float accum = 0f;
    private int frames = 0;
    private float frequency = 0.5f;
    private int nbDecimal = 1;
    public string sFPS = string.Empty;

    void Start()
    {
        StartCoroutine(FPS());
    }

    void Update()
    {
        // timeScale over deltaTime is this frame's rate, scaled so a paused or slowed game reads
        // lower; a paused frame (no time passed) counts as zero.
        accum += Time.deltaTime > 0 ? Time.timeScale / Time.deltaTime : 0;
        ++frames;
    }

    IEnumerator FPS()
    {
        while (true)
        {
            // If no frame ran in the window (the first pass runs in Start), the rate reads zero.
            float fps = frames > 0 ? accum / frames : 0;
            theFrameRate = fps;
            sFPS = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));
            TextFps.text = sFPS;
            TextFps.Commit();
         
            accum = 0.0f;
            frames = 0;

            yield return new WaitForSeconds(frequency);
        }
    }
}
