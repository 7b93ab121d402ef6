// Stand-in for UnityEngine (Unity engine): RectTransform (anchors, pivot, size; local position follows the anchors).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 anchoredPos;

        internal RectTransform()
        {
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => anchoredPos;
            set => anchoredPos = value;
        }

        public Vector2 offsetMin
        {
            get => anchoredPos - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPos += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPos + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPos += Vector2.Scale(offset, pivot);
            }
        }

        // A root RectTransform spans the screen, as a screen-space canvas does.
        public Rect rect
        {
            get
            {
                Vector2 size;
                if (parentT is RectTransform p)
                {
                    Rect pr = p.rect;
                    size = new Vector2(pr.width * (anchorMax.x - anchorMin.x), pr.height * (anchorMax.y - anchorMin.y)) + sizeDelta;
                }
                else
                {
                    // A root, or a RectTransform under a plain Transform, takes the screen size
                    // and ignores sizeDelta; in Unity such a rect is just sizeDelta unless a
                    // canvas drives it.
                    size = new Vector2(Screen.width, Screen.height);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        // Where anchoredPosition (0,0) lies in the parent's local space.
        Vector2 AnchorReference
        {
            get
            {
                if (!(parentT is RectTransform p))
                {
                    return Vector2.zero;
                }
                Rect pr = p.rect;
                float ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x;
                float ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
                return new Vector2(pr.x + ax * pr.width, pr.y + ay * pr.height);
            }
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 r = AnchorReference;
            return new Vector3(r.x + anchoredPos.x, r.y + anchoredPos.y, lp.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            Vector2 r = AnchorReference;
            anchoredPos = new Vector2(value.x - r.x, value.y - r.y);
            lp.z = value.z;
        }

        /// <summary>
        /// Stands in for Unity swapping a Transform for a RectTransform when one is added: this
        /// takes old's place under the same parent and takes over old's children, rotation, scale
        /// and local position.
        /// </summary>
        internal void TakeOver(Transform old)
        {
            parentT = old.parentT;
            if (parentT != null)
            {
                parentT.children[parentT.children.IndexOf(old)] = this;
            }
            foreach (Transform child in old.children)
            {
                child.parentT = this;
                children.Add(child);
            }
            old.children.Clear();
            lr = old.lr;
            ls = old.ls;
            localPosition = old.lp;
        }

        internal override void CopyPose(Transform from)
        {
            base.CopyPose(from);
            if (from is RectTransform r)
            {
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                sizeDelta = r.sizeDelta;
                pivot = r.pivot;
                anchoredPos = r.anchoredPos;
            }
        }
    }
}
