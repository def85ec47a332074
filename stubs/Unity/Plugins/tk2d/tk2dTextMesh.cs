// Stand-in for 2D Toolkit's tk2dTextMesh: a text label component holding its text.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField]
    string _text = "";

    public string text
    {
        get
        {
            return _text;
        }
        set
        {
            _text = value;
        }
    }
}
