/*
 * A stacked figure follows another figure. Each Tick moves the follower's view, through the view
 * module, to the target view's current world position plus a fixed offset set at creation.
 */
namespace InGameLevel.Animation
{
    public class FigureFollowHandler
    {
        private readonly FigureView _figureView;
        private readonly FigureView _target;
        private readonly UnityEngine.Vector3 _offset;

        private readonly IViewModule _viewModule;
        public FigureFollowHandler(IViewModule viewModule, FigureView figureView, FigureView target, UnityEngine.Vector3 offset)
        {
            _figureView = figureView;
            _target = target;
            _offset = offset;

            _viewModule = viewModule;
        }

        public void Tick()
        {
            // The position is read fresh on every call, so the follower moves with every change to
            // the target's transform.
            UnityEngine.Vector3 targetPosition = _target.GameObject.transform.position + _offset;
            _viewModule.RelocateFigureTo(_figureView, targetPosition);
        }
    }
}
