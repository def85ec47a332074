// Stand-in for Unity's UnityEngine.Rect: an axis-aligned rectangle's size (its corner is not kept).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
