/*
 * Draws an outline around a TextMesh by placing copies of it in a ring. Start creates one child
 * per direction, each with its own material copy. Every frame, LateUpdate copies the text settings
 * onto each child and offsets it by pixelSize. The copies must be the object's first children,
 * since LateUpdate finds them by index.
 */
using UnityEngine;

public class TextOutline2 : MonoBehaviour
{
    TextMesh textMesh;
    MeshRenderer meshRenderer;

    public float pixelSize = 1.0f;
    public Color outlineColor = Color.black;
    /// <summary>
    /// Sets how many children Start creates, and LateUpdate expects the same count.
    /// </summary>
    public int directions = 16;

    void Start ()
    {
        textMesh = GetComponent<TextMesh>();
        meshRenderer = GetComponent<MeshRenderer>();

        for (int i = 0; i < directions; ++i)
        {
            GameObject outlineObject = new GameObject("Outline", typeof(TextMesh));
            outlineObject.transform.parent = transform;

            outlineObject.transform.localScale = new Vector3(1, 1, 1);

            MeshRenderer otherRenderer = outlineObject.GetComponent<MeshRenderer>();
            otherRenderer.material = new Material(meshRenderer.material);
            otherRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            otherRenderer.receiveShadows = false;
            otherRenderer.sortingLayerID = meshRenderer.sortingLayerID;
            otherRenderer.sortingLayerName = meshRenderer.sortingLayerName;
        }
    }

    void LateUpdate ()
    {
        // Outline alpha is the text alpha squared, e.g. 0.5 gives 0.25, so the outline fades
        // faster than the text.
        outlineColor.a = textMesh.color.a * textMesh.color.a;

        for (int i = 0; i < directions; ++i)
        {
            TextMesh otherTextMesh = transform.GetChild(i).GetComponent<TextMesh>();

            otherTextMesh.color = outlineColor;
            otherTextMesh.text = textMesh.text;
            otherTextMesh.alignment = textMesh.alignment;
            otherTextMesh.anchor = textMesh.anchor;
            otherTextMesh.characterSize = textMesh.characterSize;
            otherTextMesh.font = textMesh.font;
            otherTextMesh.fontSize = textMesh.fontSize;
            otherTextMesh.fontStyle = textMesh.fontStyle;
            otherTextMesh.richText = textMesh.richText;
            otherTextMesh.tabSize = textMesh.tabSize;
            otherTextMesh.lineSpacing = textMesh.lineSpacing;
            otherTextMesh.offsetZ = textMesh.offsetZ;

            // With 16 directions, i = 4 gives angle π/2, so that copy sits pixelSize local units
            // straight above the text.
            float angle = (Mathf.PI * 2.0f) * ((float)i / directions);
            Vector3 vector = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0.0f);
            vector = vector.normalized;
            otherTextMesh.transform.localPosition = vector * pixelSize;

            MeshRenderer otherRenderer = transform.GetChild(i).GetComponent<MeshRenderer>();
            // Copied every frame so that sorting changes on the text reach the outline.
            otherRenderer.sortingLayerID = meshRenderer.sortingLayerID;
            otherRenderer.sortingLayerName = meshRenderer.sortingLayerName;
        }
    }
}
