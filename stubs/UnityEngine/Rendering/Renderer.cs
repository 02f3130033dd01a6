// Stand-in for Unity's Renderer and MeshRenderer: nothing is drawn; the rendering layer mask that
// the scripts switch (the figures' outline) is kept. A new renderer is on the first rendering
// layer ("Default"), as in Unity.
namespace UnityEngine
{
    public partial class Renderer : Component
    {
        public uint renderingLayerMask { get; set; } = 1;
    }

    public partial class MeshRenderer : Renderer
    {
    }
}
