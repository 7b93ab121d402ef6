/*
 * Shows the frame rate in a UI Text. A never-ending coroutine counts the frames that pass during
 * each frequency-long wait, divides by the real time elapsed and colours the label by the result.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RuntimeFPSCounter : MonoBehaviour
{
    public int FramesPerSec { get; protected set; }

    public Text counter;

    public float frequency = 0.5F; //How often the counter should be updated.

    private void Start()
    {
        if (isActiveAndEnabled) StartCoroutine(FPS());
    }

    IEnumerator FPS()
    {
        for (; ; )
        {
            // Capture frame-per-second
            int lastFrameCount = Time.frameCount;
            // The span is measured in real time, so it ignores Time.timeScale; 30 frames over 0.5
            // s gives 60 fps.
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSecondsRealtime(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            //Display it

            FramesPerSec =  Mathf.RoundToInt(frameCount / timeSpan);
            CounterColor();
            counter.text = FramesPerSec + " fps";
        }
    }

    private void CounterColor()
    {
        // Green at 30 fps or more, yellow from 15 to 29, red below 15; each later check overrides
        // the colour set before it.
        counter.color = Color.green;
        if (FramesPerSec < 30)
        {
            counter.color = Color.yellow;
        }
        if (FramesPerSec < 15)
        {
            counter.color = Color.red;
        }
    }
}
