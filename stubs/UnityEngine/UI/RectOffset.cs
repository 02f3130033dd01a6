// Stand-in for Unity's RectOffset: the top and bottom paddings of a layout group.
namespace UnityEngine
{
    [System.Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Top;
        [SerializeField] private int m_Bottom;

        public int top { get => m_Top; set => m_Top = value; }
        public int bottom { get => m_Bottom; set => m_Bottom = value; }
    }
}
