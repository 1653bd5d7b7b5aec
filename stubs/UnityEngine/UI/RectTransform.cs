// Stand-in for Unity's RectTransform: the UI rectangle (anchors, pivot, size) kept over the Transform's local position.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        // Engine hook: Instantiate copies the rectangle of the original's RectTransform.
        internal void CopyRect(RectTransform o)
        {
            anchorMinValue = o.anchorMinValue; anchorMaxValue = o.anchorMaxValue;
            pivotValue = o.pivotValue; sizeDeltaValue = o.sizeDeltaValue;
        }

        /// <summary>
        /// Setting this leaves the children's localPosition as it is, unlike Unity, which moves
        /// them to keep their anchoredPosition. So their anchoredPosition shifts here instead.
        /// Example: a child anchored at x 1 under a parent with pivot 0.5. Widening the parent from
        /// 100 to 200 moves the anchor point from 50 to 100, and the child's anchoredPosition.x
        /// drops by 50.
        /// </summary>
        public Vector2 sizeDelta { get { return sizeDeltaValue; } set { sizeDeltaValue = value; } }

        public Vector2 anchorMin { get { return anchorMinValue; } set { Vector2 p = anchoredPosition; anchorMinValue = value; anchoredPosition = p; } }
        public Vector2 anchorMax { get { return anchorMaxValue; } set { Vector2 p = anchoredPosition; anchorMaxValue = value; anchoredPosition = p; } }
        public Vector2 pivot { get { return pivotValue; } set { Vector2 p = anchoredPosition; pivotValue = value; anchoredPosition = p; } }

        // The local position of the point between the anchors (weighted by the pivot) in the parent's rect.
        Vector2 AnchorReference()
        {
            RectTransform p = parent as RectTransform;
            if (p == null) return new Vector2(0f, 0f);
            Rect r = p.rect;
            return new Vector2(
                r.x + r.width * (anchorMinValue.x + (anchorMaxValue.x - anchorMinValue.x) * pivotValue.x),
                r.y + r.height * (anchorMinValue.y + (anchorMaxValue.y - anchorMinValue.y) * pivotValue.y));
        }

        public Vector2 anchoredPosition
        {
            get { Vector3 l = localPosition; Vector2 a = AnchorReference(); return new Vector2(l.x - a.x, l.y - a.y); }
            set { Vector3 l = localPosition; Vector2 a = AnchorReference(); localPosition = new Vector3(value.x + a.x, value.y + a.y, l.z); }
        }

        public Rect rect
        {
            get
            {
                float w = sizeDeltaValue.x, h = sizeDeltaValue.y;
                RectTransform p = parent as RectTransform;
                if (p != null)
                {
                    Rect r = p.rect;
                    w += r.width * (anchorMaxValue.x - anchorMinValue.x);
                    h += r.height * (anchorMaxValue.y - anchorMinValue.y);
                }
                return new Rect(-pivotValue.x * w, -pivotValue.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x - sizeDeltaValue.x * pivotValue.x, a.y - sizeDeltaValue.y * pivotValue.y); }
            set
            {
                Vector2 o = offsetMin, a = anchoredPosition;
                float dx = value.x - o.x, dy = value.y - o.y;
                sizeDeltaValue = new Vector2(sizeDeltaValue.x - dx, sizeDeltaValue.y - dy);
                anchoredPosition = new Vector2(a.x + dx * (1f - pivotValue.x), a.y + dy * (1f - pivotValue.y));
            }
        }

        public Vector2 offsetMax
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x + sizeDeltaValue.x * (1f - pivotValue.x), a.y + sizeDeltaValue.y * (1f - pivotValue.y)); }
            set
            {
                Vector2 o = offsetMax, a = anchoredPosition;
                float dx = value.x - o.x, dy = value.y - o.y;
                sizeDeltaValue = new Vector2(sizeDeltaValue.x + dx, sizeDeltaValue.y + dy);
                anchoredPosition = new Vector2(a.x + dx * pivotValue.x, a.y + dy * pivotValue.y);
            }
        }
    }
}
