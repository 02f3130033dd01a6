namespace InGame
{
    /// <summary>
    /// Reads the input device each frame and gives the pointer's state to the scene.
    /// </summary>
    public interface IInputModule
    {
        Input.IPointer Pointer { get; }

        void Initialize(IViewModule viewModule);
        void Tick();
        void LateUpdateTick();
    }
}
