// Stand-in for Unity's UnityEngine.Rendering.GraphicsSettings: the current render pipeline asset
// with the project's rendering layer names (Default, Outline).
namespace UnityEngine.Rendering
{
    public partial class RenderPipelineAsset : ScriptableObject
    {
        private string[] _renderingLayerMaskNames = { "Default", "Outline" };

        public string[] renderingLayerMaskNames => _renderingLayerMaskNames;
    }

    public sealed partial class GraphicsSettings : Object
    {
        private static RenderPipelineAsset _current;

        public static RenderPipelineAsset currentRenderPipeline
            => _current ??= ScriptableObject.CreateInstance<RenderPipelineAsset>();
    }
}
