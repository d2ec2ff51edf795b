// Stand-in for Unity's UnityEngine.UI.ScrollRect (not Unity's code): keeps its content and scroll
// position; the normalized position moves the content inside the viewport as Unity does, and
// onValueChanged runs when it changes.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private EventSlot<ScrollRectEvent> _onValueChanged;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get { return _onValueChanged.Get(this); }
            set { _onValueChanged.Set(this, value); }
        }

        private RectTransform ViewRect
        {
            get { return viewport != null ? viewport : transform as RectTransform; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalized(value.x, 0);
                SetNormalized(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalized(0); }
            set { SetNormalized(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalized(1); }
            set { SetNormalized(value, 1); }
        }

        // 0 is the left or bottom end, 1 the right or top end, as Unity computes it.
        private float GetNormalized(int axis)
        {
            RectTransform view = ViewRect;
            if (content == null || view == null)
            {
                return 0f;
            }
            float hidden = content.rect.size[axis] - view.rect.size[axis];
            float contentMin = ContentMin(view, axis);
            float viewMin = view.rect.min[axis];
            if (hidden <= 0f)
            {
                return viewMin > contentMin ? 1f : 0f;
            }
            return (viewMin - contentMin) / hidden;
        }

        // The content's lower corner in the view's space (scales of 1 assumed).
        private float ContentMin(RectTransform view, int axis)
        {
            return view.InverseTransformPoint(content.TransformPoint(content.rect.min))[axis];
        }

        private void SetNormalized(float value, int axis)
        {
            RectTransform view = ViewRect;
            if (content == null || view == null)
            {
                return;
            }
            float hidden = content.rect.size[axis] - view.rect.size[axis];
            float contentMinTarget = view.rect.min[axis] - value * hidden;
            Vector3 local = content.localPosition;
            float offset = contentMinTarget - ContentMin(view, axis);
            if (Mathf.Abs(offset) < 0.01f)
            {
                return;
            }
            local[axis] += offset;
            content.localPosition = local;
            // The change event runs at once here, and normalizedPosition's setter can send it
            // twice; Unity's ScrollRect moves the content here and sends onValueChanged from its
            // next LateUpdate.
            onValueChanged.Invoke(normalizedPosition);
        }
    }
}
