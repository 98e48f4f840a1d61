// Stand-in for UnityEngine.UI's graphics (Graphic, MaskableGraphic, Image, RawImage, Text) and their mesh (UIVertex, VertexHelper, BaseMeshEffect), plain: holds their values and builds a flat quad mesh, no rendering.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0;
        public Vector4 uv1;
        public Vector4 uv2;
        public Vector4 uv3;

        private static readonly Color32 s_DefaultColor = new Color32(255, 255, 255, 255);
        private static readonly Vector4 s_DefaultTangent = new Vector4(1f, 0f, 0f, -1f);

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero,
            normal = Vector3.back,
            tangent = s_DefaultTangent,
            color = s_DefaultColor,
            uv0 = Vector4.zero,
            uv1 = Vector4.zero,
            uv2 = Vector4.zero,
            uv3 = Vector4.zero
        };
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5
    }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        void LayoutComplete();
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    /// <summary>
    /// Vertices and triangle indices live only in these lists. Unity's VertexHelper can also fill a
    /// Mesh through FillMesh and has quad and stream helpers that are not here.
    /// </summary>
    public class VertexHelper : IDisposable
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public VertexHelper() { }

        public int currentVertCount => m_Vertices.Count;

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        public void Dispose() => Clear();

        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = m_Vertices[i];

        public void SetUIVertex(UIVertex vertex, int i) => m_Vertices[i] = vertex;

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0)
        {
            var v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            v.uv0 = uv0;
            m_Vertices.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        internal void CopyVertices(List<UIVertex> results)
        {
            results.Clear();
            results.AddRange(m_Vertices);
        }
    }

    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        [SerializeField] private Color m_Color = Color.white;

        private bool m_VertsDirty = true;
        private readonly List<UIVertex> m_BuiltVertices = new List<UIVertex>();

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (m_Color == value) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        /// <summary>A UI graphic always sits on a RectTransform; as Unity does when the component is added, a plain Transform is turned into one.</summary>
        public RectTransform rectTransform => transform as RectTransform ?? (RectTransform)gameObject.AddComponent(typeof(RectTransform));

        /// <summary>Stand-in only: the vertices of the last mesh rebuild, after every mesh effect on the object ran.</summary>
        public IReadOnlyList<UIVertex> builtVertices => m_BuiltVertices;

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        /// <summary>
        /// Layout and material dirtiness are dropped in this stub, whereas Unity queues a layout
        /// rebuild and a material update.
        /// </summary>
        public virtual void SetLayoutDirty() { }

        public virtual void SetVerticesDirty() => m_VertsDirty = true;

        public virtual void SetMaterialDirty() { }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender || !m_VertsDirty) return;
            UpdateGeometry();
            m_VertsDirty = false;
        }

        public virtual void LayoutComplete() { }

        /// <summary>
        /// No pixel snapping happens here, while Unity snaps the rect to pixels on a pixel-perfect
        /// canvas.
        /// </summary>
        public Rect GetPixelAdjustedRect()
        {
            var rt = rectTransform;
            return rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f);
        }

        protected virtual void UpdateGeometry()
        {
            using (var vh = new VertexHelper())
            {
                OnPopulateMesh(vh);
                foreach (var modifier in GetComponents<IMeshModifier>())
                {
                    if (modifier is Behaviour behaviour && !behaviour.enabled) continue;
                    modifier.ModifyMesh(vh);
                }
                vh.CopyVertices(m_BuiltVertices);
            }
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin, 0f), c, new Vector4(0f, 0f, 0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax, 0f), c, new Vector4(0f, 1f, 0f, 0f));
            vh.AddVert(new Vector3(r.xMax, r.yMax, 0f), c, new Vector4(1f, 1f, 0f, 0f));
            vh.AddVert(new Vector3(r.xMax, r.yMin, 0f), c, new Vector4(1f, 0f, 0f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        /// <summary>
        /// This LateUpdate stands in for Unity's CanvasUpdateRegistry, which calls
        /// Rebuild(PreRender) on each dirty graphic before the canvas draws.
        /// </summary>
        protected virtual void LateUpdate()
        {
            Rebuild(CanvasUpdate.PreRender);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>
    /// Image draws Graphic's plain quad here, so sprite and fill amount do not shape its mesh as
    /// they do in Unity.
    /// </summary>
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set
            {
                if (m_Sprite == value) return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (m_FillAmount == clamped) return;
                m_FillAmount = clamped;
                SetVerticesDirty();
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get => m_Texture;
            set
            {
                if (m_Texture == value) return;
                m_Texture = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;

        public virtual string text
        {
            get => m_Text;
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text)) return;
                    m_Text = "";
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        /// <summary>
        /// Text lays out even-width quads without any font, whereas Unity's Text builds glyph quads
        /// from its Font and leaves the mesh empty when no font is set.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            TextQuads.PopulateQuadPerCharacter(vh, m_Text, GetPixelAdjustedRect(), color, false);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        private Graphic m_Graphic;

        protected Graphic graphic
        {
            get
            {
                if (m_Graphic == null) m_Graphic = GetComponent<Graphic>();
                return m_Graphic;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (graphic != null) graphic.SetVerticesDirty();
        }

        protected override void OnDisable()
        {
            if (graphic != null) graphic.SetVerticesDirty();
            base.OnDisable();
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    internal static class TextQuads
    {
        /// <summary>One quad per visible character laid out left to right across the rect; corner order is Unity's for the text kind.</summary>
        internal static void PopulateQuadPerCharacter(VertexHelper vh, string text, Rect r, Color32 color, bool bottomLeftFirst)
        {
            vh.Clear();
            if (string.IsNullOrEmpty(text)) return;
            float advance = r.width / text.Length;
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsWhiteSpace(text[i])) continue;
                float x0 = r.xMin + advance * i;
                float x1 = x0 + advance;
                var bl = new Vector3(x0, r.yMin, 0f);
                var tl = new Vector3(x0, r.yMax, 0f);
                var tr = new Vector3(x1, r.yMax, 0f);
                var br = new Vector3(x1, r.yMin, 0f);
                int start = vh.currentVertCount;
                if (bottomLeftFirst)
                {
                    vh.AddVert(bl, color, new Vector4(0f, 0f, 0f, 0f));
                    vh.AddVert(tl, color, new Vector4(0f, 1f, 0f, 0f));
                    vh.AddVert(tr, color, new Vector4(1f, 1f, 0f, 0f));
                    vh.AddVert(br, color, new Vector4(1f, 0f, 0f, 0f));
                }
                else
                {
                    vh.AddVert(tl, color, new Vector4(0f, 1f, 0f, 0f));
                    vh.AddVert(tr, color, new Vector4(1f, 1f, 0f, 0f));
                    vh.AddVert(br, color, new Vector4(1f, 0f, 0f, 0f));
                    vh.AddVert(bl, color, new Vector4(0f, 0f, 0f, 0f));
                }
                vh.AddTriangle(start, start + 1, start + 2);
                vh.AddTriangle(start + 2, start + 3, start);
            }
        }
    }
}
