// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): normalized scroll position computed from and applied to the content's local position.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;

        RectTransform View => viewport != null ? viewport : transform as RectTransform;

        // 0 = content's bottom/left edge at the view's, 1 = top/right edge at the view's (content a direct child of the view).
        float Get(int axis)
        {
            if (content == null || View == null) return 0f;
            Rect c = content.rect, v = View.rect;
            Vector3 p = content.localPosition;
            float cMin = (axis == 0 ? p.x + c.xMin : p.y + c.yMin), vMin = axis == 0 ? v.xMin : v.yMin;
            float range = (axis == 0 ? c.width - v.width : c.height - v.height);
            if (range <= 0f) return vMin > cMin ? 1f : 0f;
            return (vMin - cMin) / range;
        }

        void Set(int axis, float value)
        {
            if (content == null || View == null) return;
            Rect c = content.rect, v = View.rect;
            float range = axis == 0 ? c.width - v.width : c.height - v.height;
            if (range <= 0f) return;
            float offset = (Get(axis) - value) * range;
            Vector3 p = content.localPosition;
            if (axis == 0) p.x += offset; else p.y += offset;
            content.localPosition = p;
        }

        public float verticalNormalizedPosition { get => Get(1); set => Set(1, value); }
        public Vector2 normalizedPosition
        {
            get => new Vector2(Get(0), Get(1));
            set { Set(0, value.x); Set(1, value.y); }
        }
    }
}
