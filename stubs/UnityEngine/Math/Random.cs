// Stand-in for Unity's Random: the scripts only name the type (a using alias); no member is called.
namespace UnityEngine
{
    public static partial class Random
    {
    }
}
