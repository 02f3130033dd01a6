namespace Misc.Settings
{
    /// <summary>
    ///     Врапер для любых данных для использования с SettingsProvider.
    /// </summary>
    public class Field<T>
    {
        public T Value;

        public Field()
        {
            // Fields start at the type default; real defaults come from the attribute through the
            // data provider.
            Value = default(T);
        }

        /// <summary>
        /// Lets a field be read as its value directly, as in the model mapping; a null field throws
        /// here.
        /// </summary>
        public static implicit operator T(Field<T> field)
        {
            return field.Value;
        }
    }
}
