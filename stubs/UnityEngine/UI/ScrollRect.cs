// Stand-in for UnityEngine.UI.ScrollRect (Unity's UI), plain: holds its normalized position, moves its content within the viewport, drags and coasts by the pointer events the host sends, no rendering.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this stub has no scrollbars, scroll-wheel handling or elastic
    /// overshoot.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, ICanvasElement, ILayoutController
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_StoredPosition = new Vector2(0f, 1f);
        private Vector2 m_PrevPosition = new Vector2(0f, 1f);
        private Vector2 m_Velocity;
        private bool m_Dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }

        protected RectTransform viewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => GetNormalizedPosition(0);
            set => SetNormalizedPosition(value, 0);
        }

        public float verticalNormalizedPosition
        {
            get => GetNormalizedPosition(1);
            set => SetNormalizedPosition(value, 1);
        }

        private float HiddenLength(int axis)
        {
            if (m_Content == null || viewRect == null) return 0f;
            return m_Content.rect.size[axis] - viewRect.rect.size[axis];
        }

        private float GetNormalizedPosition(int axis)
        {
            float hidden = HiddenLength(axis);
            // When the content fits inside the view, the last stored value comes back here, where
            // Unity returns 1 or 0 depending on whether the view's minimum edge lies beyond the
            // content's.
            if (hidden <= 0f) return m_StoredPosition[axis];
            float contentMin = m_Content.localPosition[axis] + m_Content.rect.min[axis];
            return (viewRect.rect.min[axis] - contentMin) / hidden;
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (ApplyPosition(value, axis)) m_Velocity[axis] = 0f;
        }

        private bool ApplyPosition(float value, int axis)
        {
            bool moved = m_StoredPosition[axis] != value;
            var stored = m_StoredPosition;
            stored[axis] = value;
            m_StoredPosition = stored;

            float hidden = HiddenLength(axis);
            if (hidden <= 0f) return moved;
            float target = viewRect.rect.min[axis] - value * hidden - m_Content.rect.min[axis];
            var local = m_Content.localPosition;
            if (Mathf.Abs(local[axis] - target) <= 0.01f) return false;
            local[axis] = target;
            m_Content.localPosition = local;
            return true;
        }

        private void ApplyPosition(Vector2 position)
        {
            ApplyPosition(position.x, 0);
            ApplyPosition(position.y, 1);
        }

        public virtual void StopMovement() => m_Velocity = Vector2.zero;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            m_Velocity = Vector2.zero;
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        private float MoveBy(float normalized, float pixels, int axis)
        {
            float hidden = HiddenLength(axis);
            float length = hidden > 0f ? hidden : (viewRect != null ? viewRect.rect.size[axis] : 0f);
            if (length <= 0f) return normalized;
            return normalized - pixels / length;
        }

        private Vector2 ApplyLimits(Vector2 position)
        {
            // Elastic is clamped like Clamped here, while Unity lets elastic content overshoot and
            // spring back.
            if (m_MovementType == MovementType.Unrestricted) return position;
            for (int axis = 0; axis < 2; axis++)
            {
                float clamped = Mathf.Clamp01(position[axis]);
                if (clamped != position[axis]) m_Velocity[axis] = 0f;
                position[axis] = clamped;
            }
            return position;
        }

        protected virtual void LateUpdate()
        {
            // Scaled game time drives the coasting here, whereas Unity's ScrollRect uses unscaled
            // time, so a time scale of zero stops coasting only in this stub.
            float deltaTime = Time.deltaTime;
            if (!m_Dragging && m_Velocity != Vector2.zero && deltaTime > 0f)
            {
                if (m_Inertia)
                {
                    var position = normalizedPosition;
                    for (int axis = 0; axis < 2; axis++)
                    {
                        m_Velocity[axis] *= Mathf.Pow(m_DecelerationRate, deltaTime);
                        if (Mathf.Abs(m_Velocity[axis]) < 1f) m_Velocity[axis] = 0f;
                        if (axis == 0 ? !m_Horizontal : !m_Vertical) continue;
                        position[axis] = MoveBy(position[axis], m_Velocity[axis] * deltaTime, axis);
                    }
                    ApplyPosition(ApplyLimits(position));
                }
                else
                {
                    m_Velocity = Vector2.zero;
                }
            }

            var current = normalizedPosition;
            if (current != m_PrevPosition)
            {
                m_PrevPosition = current;
                m_OnValueChanged.Invoke(current);
            }
        }

        protected void UpdatePrevData() => m_PrevPosition = normalizedPosition;

        public virtual void Rebuild(CanvasUpdate executing)
        {
            if (executing == CanvasUpdate.PostLayout) UpdatePrevData();
        }

        public virtual void LayoutComplete() { }

        public virtual void SetLayoutHorizontal() { }

        public virtual void SetLayoutVertical() { }

        protected override void OnDisable()
        {
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }
    }
}
