// Stand-in for UnityEngine.RectTransform: the transform of UI objects, with anchors, pivot and
// size. The anchored position is kept as the x/y of the local position.
namespace UnityEngine
{
    /// <summary>Transform of a UI object.</summary>
    public class RectTransform : Transform
    {
        Vector2 sizeDeltaField = new Vector2(100f, 100f);
        Vector2 pivotField = new Vector2(0.5f, 0.5f);
        Vector2 anchorMinField = new Vector2(0.5f, 0.5f);
        Vector2 anchorMaxField = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPositionField.x, localPositionField.y);
            set => localPositionField = new Vector3(value.x, value.y, localPositionField.z);
        }

        public Vector3 anchoredPosition3D
        {
            get => localPositionField;
            set => localPositionField = value;
        }

        public Vector2 sizeDelta
        {
            get => sizeDeltaField;
            set => sizeDeltaField = value;
        }

        public Vector2 pivot
        {
            get => pivotField;
            set => pivotField = value;
        }

        public Vector2 anchorMin
        {
            get => anchorMinField;
            set => anchorMinField = value;
        }

        public Vector2 anchorMax
        {
            get => anchorMaxField;
            set => anchorMaxField = value;
        }

        /// <summary>Lower left corner relative to the lower left anchor.</summary>
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDeltaField, pivotField);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDeltaField -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivotField);
            }
        }

        /// <summary>Upper right corner relative to the upper right anchor.</summary>
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDeltaField, Vector2.one - pivotField);
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDeltaField += offset;
                anchoredPosition += Vector2.Scale(offset, pivotField);
            }
        }

        Vector2 ParentSize()
        {
            if (parentField is RectTransform p) return p.rect.size;
            return new Vector2(Screen.width, Screen.height);
        }

        /// <summary>The rectangle in local space: size from the anchors and sizeDelta, placed by the pivot.</summary>
        public Rect rect
        {
            get
            {
                var ps = ParentSize();
                float w = sizeDeltaField.x + ps.x * (anchorMaxField.x - anchorMinField.x);
                float h = sizeDeltaField.y + ps.y * (anchorMaxField.y - anchorMinField.y);
                return new Rect(-pivotField.x * w, -pivotField.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize();
            int i = (int)axis;
            var sd = sizeDeltaField;
            if (i == 0) sd.x = size - ps.x * (anchorMaxField.x - anchorMinField.x);
            else sd.y = size - ps.y * (anchorMaxField.y - anchorMinField.y);
            sizeDeltaField = sd;
        }
    }
}
