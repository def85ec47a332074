/*
 * Keeps one instance alive across scene loads and saves a PNG of the screen whenever F5 is
 * pressed.
 */
using UnityEngine;

public class ScreenshotCapturer : MonoBehaviour
{
    static ScreenshotCapturer instance;

    void Awake()
    {
        if(instance != null)
        {
            // Only this duplicate component is removed, and its GameObject stays.
            DestroyImmediate(this);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
    }

	// Use this for initialization
	void Start () {
		
	}

    static string ScreenShotName(int width, int height)
    {
        // For a 1920 by 1080 screen this yields Screenshot_1920x1080_ followed by the local time.
        return string.Format("Screenshot_{1}x{2}_{3}.png",
                             Application.dataPath,
                             width, height,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.F5))
        {
            ScreenCapture.CaptureScreenshot(ScreenShotName(Screen.width, Screen.height));
            Debug.Log("Screenshot Captured");
        }
	}
}
