// Stand-in for Unity's asset type Sprite: a blank placeholder (nothing is drawn).
namespace UnityEngine
{
    public sealed partial class Sprite : Object
    {
    }
}
