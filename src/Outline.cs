/*
 * Pulses a sprite each frame, scaling it uniformly in x and y and fading its alpha with the same
 * sine phase.
 */
using UnityEngine;

public class Outline : MonoBehaviour
{
    SpriteRenderer spriteRenderer;

    float scaleElapsed;
    public float scaleMin = 1.1f;
    public float scaleMax = 1.4f;
    public float speedFactor = 150.0f;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        scaleElapsed += Time.deltaTime;
        // speedFactor is in degrees per second, so 150 gives a 2.4 second cycle, and the sine's
        // range of -1 to 1 maps to scaleMin to scaleMax.
        float scale = (Mathf.Sin((scaleElapsed * speedFactor) * Mathf.Deg2Rad) + 1) / 2 * (scaleMax - scaleMin) + scaleMin;
        transform.localScale = new Vector3(scale, scale, 1);
        Color spriteColor = spriteRenderer.color;
        // Alpha is 0 at scaleMin and 1 at scaleMax.
        spriteColor.a = Mathf.Lerp(0, 1, (scale - scaleMin) / (scaleMax - scaleMin));
        spriteRenderer.color = spriteColor;
    }
}
