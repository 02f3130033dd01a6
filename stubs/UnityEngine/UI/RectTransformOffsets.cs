// Stand-in for Unity's RectTransform.offsetMin/offsetMax (the UI part of RectTransform): the
// lower-left and upper-right corners of the rect relative to its anchors. Setting one corner
// keeps the other where it is.
namespace UnityEngine
{
    public partial class RectTransform
    {
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 shift = value - offsetMin;
                sizeDelta -= shift;
                anchoredPosition += Vector2.Scale(shift, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 shift = value - offsetMax;
                sizeDelta += shift;
                anchoredPosition += Vector2.Scale(shift, pivot);
            }
        }
    }
}
