// Stand-in for UnityEngine.EventSystems (UIBehaviour, EventSystem, BaseEventData, PointerEventData), plain: tracks selection and which pointers are over UI, no raycasting.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored and not stored, unlike Unity, whose BaseEventData
        /// keeps it for its module and selection properties.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        private readonly List<KeyValuePair<int, GameObject>> m_PointersOver = new List<KeyValuePair<int, GameObject>>();

        public static EventSystem current
        {
            get
            {
                m_EventSystems.RemoveAll(e => e == null);
                return m_EventSystems.Count > 0 ? m_EventSystems[0] : null;
            }
        }

        public GameObject currentSelectedGameObject => m_CurrentSelected;
        public bool alreadySelecting => m_SelectionGuard;

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }

            m_SelectionGuard = true;
            if (selected == m_CurrentSelected)
            {
                m_SelectionGuard = false;
                return;
            }

            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            m_SelectionGuard = false;
        }

        /// <summary>
        /// Answers from the table that SetPointerOverGameObject fills, not from an input module's
        /// last raycast as in Unity.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            foreach (var entry in m_PointersOver)
            {
                if (entry.Key == pointerId) return entry.Value != null && entry.Value.activeInHierarchy;
            }
            return false;
        }

        /// <summary>Stand-in only: the host says which UI object a pointer is over (null when none), as the input module's raycast would.</summary>
        public void SetPointerOverGameObject(int pointerId, GameObject target)
        {
            m_PointersOver.RemoveAll(e => e.Key == pointerId);
            if (target != null) m_PointersOver.Add(new KeyValuePair<int, GameObject>(pointerId, target));
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            m_EventSystems.Remove(this);
            base.OnDisable();
        }
    }
}
