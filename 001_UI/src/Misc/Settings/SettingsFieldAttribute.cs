/*
 * Marks a field as part of the settings tree, optionally with a boxed default. The parameterless
 * form leaves DefaultValue null, and the generator then substitutes default(T).
 */
using System;
namespace Misc.Settings
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SettingsFieldAttribute : Attribute
    {
        public object DefaultValue { get; }
        public SettingsFieldAttribute() {}

        public SettingsFieldAttribute(object defaultValue)
        {
            DefaultValue = defaultValue;
        }
    }
}
