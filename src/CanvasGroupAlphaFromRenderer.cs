using UnityEngine;

public class CanvasGroupAlphaFromRenderer : MonoBehaviour {

	private CanvasGroup group;

    private CanvasRenderer canvasRenderer;

    // Use this for initialization
    private void Start()
    {
        // Both components must sit on this object, or Update throws.
        this.group = GetComponent<CanvasGroup>();
        this.canvasRenderer = GetComponent<CanvasRenderer>();
    }


    // Update is called once per frame
    private void Update()
    {
        // Copied every frame so that a fade on this renderer also fades the group's children.
        group.alpha = canvasRenderer.GetAlpha();
    }

}
