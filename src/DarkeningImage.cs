/*
 * Image that accepts raycasts only while its alpha is at least 0.45, so a fading overlay stops
 * blocking clicks before it is fully clear.
 */
using UnityEngine;
using UnityEngine.UI;

public class DarkeningImage : Image {

    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return color.a >= 0.45f;
    }
}
