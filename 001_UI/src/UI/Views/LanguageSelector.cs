/*
 * Language picker built on SelectorBase: the enum value is the item index, the label shows the
 * current language, and each previous or next step raises OnValueChanged. Initialize sets the
 * index and element count before the base Initialize runs, and SetValue updates the label and
 * button states without raising the callback.
 */
using System;
using UI.Data;
using TMPro;

namespace UI.Views
{
    public class LanguageSelector : SelectorBase
    {
        private Language _currentLanguage;

        public Action<Language> OnValueChanged;

        public void Initialize(Language language)
        {
            _currentLanguage = language;
            _indexSelectedItem = (int)language;
            _numberElements = Enum.GetNames(typeof(Language)).Length;
            
            SetValue(language);
            Initialize();
        }

        public void SetValue(Language language)
        {
            _currentLanguage = language;
            
            SetValueText();
            SetButtonsInteractableStatus();
        }

        protected override void PreviousItem()
        {
            int index = _indexSelectedItem - 1;
            _currentLanguage = (Language)index;

            SetNewValue(index);
            SetValueText();
            OnValueChanged?.Invoke(_currentLanguage);
        }

        protected override void NextItem()
        {
            int index = _indexSelectedItem + 1;
            _currentLanguage = (Language)index;
            
            SetNewValue(index);
            SetValueText();
            OnValueChanged?.Invoke(_currentLanguage);
        }

        private void SetValueText()
        {
            // Only Russian has a label; any other language value throws
            // ArgumentOutOfRangeException.
            string valueText = _currentLanguage switch
            {
                Language.Russian => "Русский",
                _ => throw new ArgumentOutOfRangeException()
            };

            _value.text = valueText;
        }
    }
}
