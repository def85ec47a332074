using UnityEngine;



public class MenuCamera : MonoBehaviour {

    public static float desiredRatio;
    public static float differenceInSize;
    public static float currentRatio;
    // Use this for initialization
    void Start()
    {
        returncurrentratio();
    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Frames the camera to show a 379x590 design area at 70 pixels per unit, returning the width
    /// shortfall factor.
    /// </summary>
    public static float returncurrentratio()
    {

        float wantedwidth = 379;
        float wantedHeight = 590;
        float screenpixels = 70;


        desiredRatio = wantedwidth / wantedHeight;
        currentRatio = Screen.width / (float)Screen.height;
        if (currentRatio >= desiredRatio)
        {

            // Wider screens keep the base height of 590/2/70 ≈ 4.21 units.
            Camera.main.orthographicSize = ((wantedHeight / 2) / (screenpixels));

        }
        else
        {
            // Change framing of camera if aspect ratio is not as wanted
            differenceInSize = desiredRatio / currentRatio;
            // Narrower screens enlarge the size so the full width fits; e.g. a 0.5 ratio gives
            // about 1.28 × 4.21 ≈ 5.4.
            Camera.main.orthographicSize = (((wantedHeight / 2) / (screenpixels)) * differenceInSize);
        }


        // Recomputed for every aspect, so on wide screens the result drops below 1.
        differenceInSize = desiredRatio / currentRatio;



        return differenceInSize;

    }
}
