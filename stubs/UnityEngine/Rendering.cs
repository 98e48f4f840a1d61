// Stand-in for Unity's renderers (Renderer, SpriteRenderer, TrailRenderer, MeshRenderer, MeshFilter, Mesh, Material, SortingLayer), plain: they hold their values, nothing is drawn.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct SortingLayer
    {
        private static readonly List<string> s_Names = new List<string> { "Default" };
        private static readonly List<int> s_Ids = new List<int> { 0 };

        /// <summary>Sorting layers are project settings; an unknown name joins the list, above the others, the first time it is named.</summary>
        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            int index = s_Names.IndexOf(name);
            if (index >= 0) return s_Ids[index];
            int id = StableId(name);
            s_Names.Add(name);
            s_Ids.Add(id);
            return id;
        }

        public static string IDToName(int id)
        {
            int index = s_Ids.IndexOf(id);
            return index >= 0 ? s_Names[index] : "<unknown layer>";
        }

        private static int StableId(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                if (hash == 0) hash = 1;
                while (s_Ids.Contains(hash)) hash++;
                return hash;
            }
        }
    }

    /// <summary>
    /// Unity's Material has no public parameterless constructor and is built from a shader or from
    /// another material. Here a material can be created with no shader and starts with only a fixed
    /// name.
    /// </summary>
    public class Material : Object
    {
        public Material() { name = "New Material"; }
    }

    /// <summary>
    /// Unity's Renderer also holds materials, bounds and visibility state. This one keeps only the
    /// enabled flag and the sorting fields.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private int m_SortingLayerID;
        [SerializeField] private int m_SortingOrder;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = value; }
        public string sortingLayerName { get => SortingLayer.IDToName(m_SortingLayerID); set => m_SortingLayerID = SortingLayer.NameToID(value); }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private SpriteDrawMode m_DrawMode = SpriteDrawMode.Simple;
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Sprite sprite
        {
            get => m_Sprite;
            set
            {
                m_Sprite = value;
                if (m_DrawMode == SpriteDrawMode.Simple && value != null) m_Size = value.rect.size / value.pixelsPerUnit;
            }
        }

        public Color color { get => m_Color; set => m_Color = value; }
        public Vector2 size { get => m_Size; set => m_Size = value; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        private static readonly ConditionalWeakTable<Mesh, MeshFilter> s_MeshOwners = new ConditionalWeakTable<Mesh, MeshFilter>();

        [SerializeField] private Mesh m_Mesh;

        /// <summary>As in Unity, the first read gives this filter its own copy of the shared mesh.</summary>
        public Mesh mesh
        {
            get
            {
                // Returns null when no mesh is assigned. Unity's getter instead creates a new
                // empty mesh, assigns it to the filter and returns it.
                if (m_Mesh == null) return null;
                if (s_MeshOwners.TryGetValue(m_Mesh, out var owner) && ReferenceEquals(owner, this)) return m_Mesh;
                var instance = new Mesh(m_Mesh);
                s_MeshOwners.Add(instance, this);
                m_Mesh = instance;
                return instance;
            }
            set => m_Mesh = value;
        }
    }

    public sealed class Mesh : Object
    {
        [SerializeField] private Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] private Color[] m_Colors = new Color[0];

        public Mesh() { name = ""; }

        internal Mesh(Mesh source)
        {
            name = source.name + " Instance";
            m_Vertices = (Vector3[])source.m_Vertices.Clone();
            m_Colors = (Color[])source.m_Colors.Clone();
        }

        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set => m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
        }

        public Color[] colors
        {
            get => (Color[])m_Colors.Clone();
            set
            {
                var colors = value ?? new Color[0];
                if (colors.Length != 0 && colors.Length != m_Vertices.Length)
                {
                    Debug.LogError("Mesh.colors is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                    return;
                }
                m_Colors = (Color[])colors.Clone();
            }
        }
    }

    /// <summary>A trail holds its values; nothing is drawn, so Clear has nothing to forget.</summary>
    public sealed class TrailRenderer : Renderer
    {
        [SerializeField] private float m_Time = 5f;
        [SerializeField] private bool m_Emitting = true;
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private Color m_EndColor = Color.white;

        public float time { get => m_Time; set => m_Time = value; }
        public bool emitting { get => m_Emitting; set => m_Emitting = value; }
        public Color startColor { get => m_StartColor; set => m_StartColor = value; }
        public Color endColor { get => m_EndColor; set => m_EndColor = value; }

        public void Clear()
        {
        }
    }
}
