namespace UI
{
    /// <summary>
    /// Collects a scene's models and builds the UIModels its presenter reads.
    /// </summary>
    public interface IUIBuilder
    {
        IUIBuilder AddModel(IModel model);
        UIModels Build();
    }
}
