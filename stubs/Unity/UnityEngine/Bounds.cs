// Stand-in for Unity's UnityEngine.Bounds: an axis-aligned box from its center and size.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.size = size;
        }
    }
}
