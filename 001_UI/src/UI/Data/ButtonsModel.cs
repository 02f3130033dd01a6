/*
 * Pairs a button's operation, type and label. The fields are readonly, so a model keeps the
 * operation it was constructed with.
 */
namespace UI.Data
{
    public class ButtonsModel
    {
        public readonly ButtonOperation ButtonOperation;
        public readonly ButtonType ButtonType;
        public readonly string Label;

        public ButtonsModel(ButtonOperation buttonOperation,
                            ButtonType buttonType,
                            string label)
        {
            ButtonType = buttonType;
            Label = label;
            ButtonOperation = buttonOperation;
        }

        /// <summary>
        /// Runs the stored operation through its Invoke method.
        /// </summary>
        public void CallOperation() => ButtonOperation.Invoke();
    }
}
