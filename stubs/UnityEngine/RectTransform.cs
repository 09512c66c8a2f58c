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
    }
}
