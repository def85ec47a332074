/*
 * Fakes an outline around a TextMesh once at startup by making eight child TextMesh copies with
 * its font, size, style and text, tinted outlineColor, each offset outlineSize local units in its
 * own direction; later text changes don't reach the copies.
 */
using UnityEngine;

public class TextOutline : MonoBehaviour
{
    public Color outlineColor;
    public float outlineSize;

    // Start is called before the first frame update
    void Start()
    {
        TextMesh mainNumberTextMesh = GetComponent<TextMesh>();
        for (int i = 0; i < 8; i++)
        {
            // For i from 0 to 7 this gives angles of 0, 45, and so on up to 315 degrees.
            float angle = Mathf.PI * 2 * i / 8;
            Vector3 vDir = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
            vDir = vDir.normalized;

            GameObject textOut = new GameObject();
            textOut.transform.parent = this.transform;
            textOut.transform.localScale = new Vector3(1, 1, 1);

            TextMesh t = textOut.AddComponent<TextMesh>();
            t.font = mainNumberTextMesh.font;
            t.fontSize = mainNumberTextMesh.fontSize;
            t.fontStyle = mainNumberTextMesh.fontStyle;
            t.text = mainNumberTextMesh.text;
            t.color = outlineColor;

            textOut.transform.localPosition = vDir * outlineSize;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
