namespace UI.Data
{
    /// <summary>
    /// The action a pop-up button runs.
    /// </summary>
    public delegate void ButtonOperation();

    /// <summary>
    /// The look of a pop-up button.
    /// </summary>
    public enum ButtonType
    {
        Accent,
        Alternative
    }
}
