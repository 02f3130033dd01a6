/*
 * Steps through graphic quality levels with the previous and next controls from SelectorBase,
 * shows a label for the current level and reports each user step through OnValueChanged. The enum
 * value doubles as the item index, so Initialize sets the index and element count before the base
 * Initialize runs. SetValue changes the shown level without raising the callback.
 */
using System;
using UI.Data;
using TMPro;

namespace UI.Views
{
    public class GraphicQualitySelector : SelectorBase
    {
        private GraphicQuality _currentGraphicQuality;

        public Action<GraphicQuality> OnValueChanged;

        public void Initialize(GraphicQuality graphicQuality)
        {
            _currentGraphicQuality = graphicQuality;
            _indexSelectedItem = (int)graphicQuality;
            // The element count is the number of enum names, so an enum of three names gives 3.
            _numberElements = Enum.GetNames(typeof(GraphicQuality)).Length;
            
            SetValue(graphicQuality);
            Initialize();
        }

        public void SetValue(GraphicQuality graphicQuality)
        {
            _currentGraphicQuality = graphicQuality;
            _indexSelectedItem = (int)graphicQuality;
            
            SetValueText();
            SetButtonsInteractableStatus();
        }

        protected override void PreviousItem()
        {
            int index = _indexSelectedItem - 1;
            // The index and the enum value are the same number, so one step down is the previous
            // enum value.
            _currentGraphicQuality = (GraphicQuality)index;

            SetNewValue(index);
            SetValueText();
            OnValueChanged?.Invoke(_currentGraphicQuality);
        }

        protected override void NextItem()
        {
            int index = _indexSelectedItem + 1;
            _currentGraphicQuality = (GraphicQuality)index;
            
            SetNewValue(index);
            SetValueText();
            OnValueChanged?.Invoke(_currentGraphicQuality);
        }
        
        private void SetValueText() 
        {
            // Any value other than these three levels throws ArgumentOutOfRangeException, so every
            // enum member needs a label here.
            string valueText = _currentGraphicQuality switch
            {
                GraphicQuality.Minimum => "Низкое",
                GraphicQuality.Normal => "Среднее",
                GraphicQuality.High => "Высокое",
                _ => throw new ArgumentOutOfRangeException(),
            };

            _value.text = valueText;
        }
    }
}
