// Stand-in for TextMeshPro (namespace TMPro): TMP_Text keeps its text, colour and alignment;
// TMP_InputField keeps its text and content type and raises its events when the text changes
// or the field is selected. Nothing is drawn.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        MidlineLeft,
        Center
    }

    public class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private TextAlignmentOptions m_textAlignment = TextAlignmentOptions.MidlineLeft;

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }

        public TextAlignmentOptions alignment
        {
            get => m_textAlignment;
            set => m_textAlignment = value;
        }
    }

    public class TMP_InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            Password
        }

        [System.Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [System.Serializable]
        public class SelectionEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = "";
        [SerializeField] private ContentType m_ContentType;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] private SelectionEvent m_OnDeselect = new SelectionEvent();

        public OnChangeEvent onValueChanged
        {
            get => m_OnValueChanged ??= new OnChangeEvent();
            set => m_OnValueChanged = value;
        }

        /// <summary>Raised with the text when the field gets focus.</summary>
        public SelectionEvent onSelect
        {
            get => m_OnSelect ??= new SelectionEvent();
            set => m_OnSelect = value;
        }

        /// <summary>Raised with the text when the field loses focus.</summary>
        public SelectionEvent onDeselect
        {
            get => m_OnDeselect ??= new SelectionEvent();
            set => m_OnDeselect = value;
        }

        /// <summary>A changed text raises onValueChanged, as typing does.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (value == m_Text)
                {
                    return;
                }
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        public ContentType contentType
        {
            get => m_ContentType;
            set => m_ContentType = value;
        }

        /// <summary>Redraws the shown text; nothing is drawn here.</summary>
        public void ForceLabelUpdate()
        {
        }
    }
}
