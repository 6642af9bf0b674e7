/*
 * Shows a frame rate averaged over quarter-second windows on a TextMesh, or on a UILabel when no
 * TextMesh is set.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    public TextMesh fpsLabel;
    public UILabel FpsLabel;
    float frameCount = 0;
    float dt = 0.0f;
    float fps = 0.0f;
    float updateRate = 4.0f;  // 4 updates per sec.

    void Update()
    {
        ++frameCount;
        dt += Time.deltaTime;
        if (dt > 1.0 / updateRate)
        {
            fps = frameCount / dt;
            frameCount = 0;
            // Subtracts one window instead of zeroing, carrying the remainder over; 16 frames in
            // 0.26 s shows 61 and keeps 0.01 s.
            dt -= 1.0f / updateRate;
        }

        if (fpsLabel)
        {
            fpsLabel.text = "FPS: " + (int)fps;
        }
        else
        {
            FpsLabel.text = "FPS: " + (int)fps;
        }

    }
}
