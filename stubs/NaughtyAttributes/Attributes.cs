// Stand-in for the NaughtyAttributes inspector attributes the scripts carry. They only mark
// members for the editor's inspector; there is no inspector here, so they hold their arguments
// and do nothing else.
using System;

namespace NaughtyAttributes
{
    /// <summary>Shows a method as an inspector button.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ButtonAttribute : Attribute
    {
        public string Text { get; }

        public ButtonAttribute(string text = null)
        {
            Text = text;
        }
    }

    /// <summary>Groups fields under a foldout in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class FoldoutAttribute : Attribute
    {
        public string Name { get; }

        public FoldoutAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>Shows a field only while another member has the given value.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ShowIfAttribute : Attribute
    {
        public string Condition { get; }
        public Enum EnumValue { get; }

        public ShowIfAttribute(string condition)
        {
            Condition = condition;
        }

        public ShowIfAttribute(string enumName, object enumValue)
        {
            Condition = enumName;
            EnumValue = enumValue as Enum;
        }
    }

    /// <summary>Names a method the inspector calls after it edits the field.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class OnValueChangedAttribute : Attribute
    {
        public string CallbackName { get; }

        public OnValueChangedAttribute(string callbackName)
        {
            CallbackName = callbackName;
        }
    }
}
