// Stand-in for the Unity engine's UI package (UnityEngine.UI): graphics, text, images, buttons and sliders, with
// no drawing.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [System.NonSerialized] internal bool dirty = true;
        public Color color = Color.white;

        // A graphic enabled again rebuilds its vertices in the next frame.
        internal override void Reenabled() { dirty = true; }
        internal void Populate() { OnPopulateMesh(new VertexHelper()); }
        /// <summary>
        /// Only clears the vertices, while Unity's Graphic fills a quad over its rect by default.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white };
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public float minValue = 0f;
        public float maxValue = 1f;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        // The value stays within minValue..maxValue and fires onValueChanged only when it changes.
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Max(minValue, Mathf.Min(maxValue, value));
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();

        public void Clear() { vertices.Clear(); }
        public void AddUIVertexQuad(UIVertex[] verts) { vertices.AddRange(verts); }
    }
}
