/*
 * Screen resolution picker built on SelectorBase. The current index points into the model's
 * resolution list, the label shows that entry's width and height, and each previous or next step
 * reports the new index through OnValueChanged. The list and the count are set before SetValue and
 * the base Initialize run.
 */
using System;
using System.Collections.Generic;
using UI.Data;
using TMPro;
using UnityEngine;

namespace UI.Views
{
    public class ResolutionSelector : SelectorBase
    {
        private int _currentResolutionIndex;
        private List<Resolution> _resolutions;

        public Action<int> OnValueChanged;

        public void Initialize(ResolutionModel resolutionModel)
        {
            _resolutions = resolutionModel.Resolutions;
            _currentResolutionIndex = resolutionModel.CurrentResolutionIndex;
            _numberElements = resolutionModel.Resolutions.Count;
            
            SetValue(resolutionModel.CurrentResolutionIndex);
            Initialize();
        }

        public void SetValue(int currentResolutionIndex)
        {
            _currentResolutionIndex = currentResolutionIndex;
            _indexSelectedItem = _currentResolutionIndex;
            
            SetValueText();
            SetButtonsInteractableStatus();
        }

        protected override void PreviousItem()
        {
            int index = _indexSelectedItem - 1;
            _currentResolutionIndex = index;

            SetNewValue(index);
            SetValueText();
            OnValueChanged?.Invoke(_currentResolutionIndex);
        }

        protected override void NextItem()
        {
            int index = _indexSelectedItem + 1;
            _currentResolutionIndex = index;
            
            SetNewValue(index);
            SetValueText();
            OnValueChanged?.Invoke(_currentResolutionIndex);
        }

        private void SetValueText()
        {
            // The list indexer throws ArgumentOutOfRangeException for an index outside 0 to
            // Count-1, which means any index when the list is empty.
            Resolution resolution = _resolutions[_currentResolutionIndex];
            
            // For example, 1920 by 1080 becomes the width, the separator character, then the
            // height.
            _value.text = $"{resolution.width}х{resolution.height}";
        }
    }
}
