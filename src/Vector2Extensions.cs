using UnityEngine;

public static class Vector2Extensions
{
    /// <summary>
    /// Angle from the positive x axis, counter-clockwise, in degrees from -180 to 180.
    /// </summary>
    public static float AngleDeg(this Vector2 v)
    {
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
    }
}
