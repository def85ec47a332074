// Stand-in for Unity's UnityEngine.UI.Graphic: a UI element's colour and its CanvasRenderer alpha, with cross-fades.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        private CanvasRenderer m_CanvasRenderer;
        private int m_Tween;

        public Color color
        {
            get
            {
                return m_Color;
            }
            set
            {
                // Only stores the colour; Unity's setter also marks the vertices dirty for a
                // redraw.
                m_Color = value;
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null)
                    {
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                    }
                }
                return m_CanvasRenderer;
            }
        }

        /// <summary>
        /// Tweens the CanvasRenderer's alpha to alpha over duration seconds, replacing a running fade.
        /// An inactive graphic, or a zero duration, takes the value at once.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            int tween = ++m_Tween;
            if (duration <= 0f || !enabled || !gameObject.activeInHierarchy)
            {
                canvasRenderer.SetAlpha(alpha);
                return;
            }
            StartCoroutine(Fade(canvasRenderer.GetAlpha(), alpha, duration, ignoreTimeScale, tween));
        }

        private IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale, int tween)
        {
            float elapsed = 0f;
            float last = Time.realtimeSinceStartup;
            while (elapsed < duration)
            {
                // The first step waits a frame, whereas Unity's tween applies one deltaTime step
                // in the frame of the call.
                yield return null;
                if (tween != m_Tween)
                {
                    yield break;
                }
                float now = Time.realtimeSinceStartup;
                elapsed += ignoreTimeScale ? now - last : Time.deltaTime;
                last = now;
                canvasRenderer.SetAlpha(Mathf.Lerp(from, to, elapsed / duration));
            }
        }

        /// <summary>
        /// Empty: no vertices or material reach the CanvasRenderer, unlike Unity.
        /// </summary>
        protected virtual void OnFillVBO(List<UIVertex> vbo)
        {
        }

        protected virtual void UpdateGeometry()
        {
        }

        protected virtual void UpdateMaterial()
        {
        }

        public virtual void ParentMaskStateChanged()
        {
        }
    }
}
