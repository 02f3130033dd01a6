// Stand-in for Unity's asset types Sprite, Texture2D, Material and Mesh: blank placeholders
// (nothing is drawn).
namespace UnityEngine
{
    public partial class Texture : Object
    {
    }

    public partial class Texture2D : Texture
    {
    }

    public sealed partial class Sprite : Object
    {
    }

    public partial class Material : Object
    {
    }

    public sealed partial class Mesh : Object
    {
    }
}
