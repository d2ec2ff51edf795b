// Stand-in for Unity's UnityEngine.RectTransform (not Unity's code): anchors, pivot and size kept as
// Unity keeps them; anchoredPosition is the localPosition relative to the anchor point in the parent.
namespace UnityEngine
{
    /// <summary>
    /// Unity's GetLocalCorners, GetWorldCorners, SetInsetAndSizeFromParentEdge and Edge enum are
    /// absent; a parent that is not a RectTransform counts as a zero-sized rect.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        internal void CopyRect(RectTransform from)
        {
            _anchorMin = from._anchorMin;
            _anchorMax = from._anchorMax;
            _pivot = from._pivot;
            _sizeDelta = from._sizeDelta;
        }

        private Rect ParentRect
        {
            get
            {
                RectTransform p = _parent as RectTransform;
                return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
            }
        }

        // The point in the parent's space that anchoredPosition is measured from.
        private Vector2 AnchorReference
        {
            get
            {
                Rect r = ParentRect;
                float ax = _anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x;
                float ay = _anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y;
                return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
            }
        }

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { Vector2 p = anchoredPosition; _anchorMin = value; anchoredPosition = p; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { Vector2 p = anchoredPosition; _anchorMax = value; anchoredPosition = p; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { Vector2 p = anchoredPosition; _pivot = value; anchoredPosition = p; }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 r = AnchorReference;
                return new Vector2(_localPosition.x - r.x, _localPosition.y - r.y);
            }
            set
            {
                Vector2 r = AnchorReference;
                localPosition = new Vector3(r.x + value.x, r.y + value.y, _localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get { Vector2 p = anchoredPosition; return new Vector3(p.x, p.y, _localPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); localPosition = new Vector3(_localPosition.x, _localPosition.y, value.z); }
        }

        public Rect rect
        {
            get
            {
                Rect p = ParentRect;
                float w = p.width * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x;
                float h = p.height * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y;
                return new Rect(-_pivot.x * w, -_pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get
            {
                Vector2 p = anchoredPosition;
                return new Vector2(p.x - _sizeDelta.x * _pivot.x, p.y - _sizeDelta.y * _pivot.y);
            }
            set
            {
                Vector2 current = offsetMin;
                Vector2 offset = new Vector2(value.x - current.x, value.y - current.y);
                Vector2 p = anchoredPosition;
                _sizeDelta = new Vector2(_sizeDelta.x - offset.x, _sizeDelta.y - offset.y);
                anchoredPosition = new Vector2(p.x + offset.x * (1f - _pivot.x), p.y + offset.y * (1f - _pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get
            {
                Vector2 p = anchoredPosition;
                return new Vector2(p.x + _sizeDelta.x * (1f - _pivot.x), p.y + _sizeDelta.y * (1f - _pivot.y));
            }
            set
            {
                Vector2 current = offsetMax;
                Vector2 offset = new Vector2(value.x - current.x, value.y - current.y);
                Vector2 p = anchoredPosition;
                _sizeDelta = new Vector2(_sizeDelta.x + offset.x, _sizeDelta.y + offset.y);
                anchoredPosition = new Vector2(p.x + offset.x * _pivot.x, p.y + offset.y * _pivot.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect p = ParentRect;
            if (axis == Axis.Horizontal)
            {
                _sizeDelta = new Vector2(size - p.width * (_anchorMax.x - _anchorMin.x), _sizeDelta.y);
            }
            else
            {
                _sizeDelta = new Vector2(_sizeDelta.x, size - p.height * (_anchorMax.y - _anchorMin.y));
            }
        }
    }
}
