using UnityEngine;

public class Pulse : MonoBehaviour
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
        // Sine is shifted into 0..1, then stretched to scaleMin..scaleMax; with speedFactor 150
        // degrees per second it repeats every 2.4 s.
        float scale = (Mathf.Sin((scaleElapsed * speedFactor) * Mathf.Deg2Rad) + 1) / 2 * (scaleMax - scaleMin) + scaleMin;
        transform.localScale = new Vector3(scale, scale, 1);
    }
}
