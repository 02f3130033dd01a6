// Stand-in for the NaughtyAttributes inspector attributes the scripts carry. They only mark
// members for the editor's inspector; there is no inspector here, so they take their arguments
// and do nothing else.
using System;

namespace NaughtyAttributes
{
    /// <summary>Shows a method as an inspector button.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string text = null)
        {
        }
    }

    /// <summary>Groups fields under a foldout in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class FoldoutAttribute : Attribute
    {
        public FoldoutAttribute(string name)
        {
        }
    }

    /// <summary>Shows a field only while another member has the given value.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition)
        {
        }

        public ShowIfAttribute(string enumName, object enumValue)
        {
        }
    }

    /// <summary>Names a method the inspector calls after it edits the field.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string callbackName)
        {
        }
    }
}
