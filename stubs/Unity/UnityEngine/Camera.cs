// Stand-in for Unity's UnityEngine.Camera: an orthographic camera mapping viewport, screen and world points.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public float orthographicSize = 5f;

        public Camera()
        {
            all.Add(this);
        }

        /// <summary>
        /// Gives the first live, active and enabled camera whatever its tag, unlike Unity, which
        /// returns only a camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                return all.Find(c => c.isActiveAndEnabled);
            }
        }

        public float aspect
        {
            get
            {
                return (float)Screen.width / Screen.height;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (2 * position.x - 1) * orthographicSize * aspect, p.y + (2 * position.y - 1) * orthographicSize, p.z + position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(
                ((position.x - p.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width,
                ((position.y - p.y) / orthographicSize + 1) / 2 * Screen.height,
                position.z - p.z);
        }
    }
}
