namespace InGame.Input
{
    /// <summary>
    /// Phase of the pointer's button in the current frame.
    /// </summary>
    public enum PointerState
    {
        None,
        Down,
        Hold,
        Up
    }
}
