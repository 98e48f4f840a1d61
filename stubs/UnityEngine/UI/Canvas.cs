// Stand-in for Unity's canvas types (UnityEngine.Canvas, UnityEngine.CanvasGroup, UnityEngine.UI.CanvasScaler, LayoutRebuilder), plain: holds their settings, no rendering or layout solver.
using UnityEngine.EventSystems;

namespace UnityEngine
{

    /// <summary>
    /// Only the sorting layer and order are held, while Unity's Canvas also has renderMode,
    /// scaleFactor and more.
    /// </summary>
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private int m_SortingLayerID;
        [SerializeField] private int m_SortingOrder;

        public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    /// <summary>
    /// Neither setting changes any scale here, whereas Unity's CanvasScaler sets the canvas scale
    /// factor from them.
    /// </summary>
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

        [SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public ScaleMode uiScaleMode { get => m_UiScaleMode; set => m_UiScaleMode = value; }
        public Vector2 referenceResolution
        {
            get => m_ReferenceResolution;
            set
            {
                const float minimum = 0.00001f;
                if (value.x > -minimum && value.x < minimum) value.x = minimum * Mathf.Sign(value.x);
                if (value.y > -minimum && value.y < minimum) value.y = minimum * Mathf.Sign(value.y);
                m_ReferenceResolution = value;
            }
        }
    }

    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            var controllers = layoutRoot.GetComponentsInChildren<ILayoutController>();
            foreach (var controller in controllers) controller.SetLayoutHorizontal();
            foreach (var controller in controllers) controller.SetLayoutVertical();
            foreach (var element in layoutRoot.GetComponentsInChildren<ICanvasElement>())
            {
                element.Rebuild(CanvasUpdate.PostLayout);
                element.LayoutComplete();
            }
        }
    }
}
