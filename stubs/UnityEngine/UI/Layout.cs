// Stand-in for Unity's uGUI layout (UnityEngine.UI): the vertical layout group keeps its padding
// and spacing. There is no layout pass here, so a forced rebuild has nothing to do.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : MonoBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();
        [SerializeField] private float m_Spacing;

        public RectOffset padding => m_Padding ??= new RectOffset();

        public float spacing
        {
            get => m_Spacing;
            set => m_Spacing = value;
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
