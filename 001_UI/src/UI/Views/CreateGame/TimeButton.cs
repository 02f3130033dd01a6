/*
 * A mode button that holds a main and an additional time set in the Inspector and reports both
 * through OnButtonClick when clicked. Select and Deselect record the selection and switch to the
 * base class's pressed or default colours.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views.CreateGame
{
    public class TimeButton : ModeButtonBase
    {
        [SerializeField]
        private int _mainTime;
        [SerializeField]
        private int _additionalTime;

        private bool _isSelected;

        public event Action<int, int> OnButtonClick;
        public int MainTime { get => _mainTime; }
        public int AdditionalTime { get => _additionalTime; }

        /// <summary>
        /// Call this only once: each call adds another click listener and another theme
        /// subscription.
        /// </summary>
        public override void Initialize()
        {
            _button.onClick.AddListener(() =>
            {
                OnButtonClick?.Invoke(_mainTime, _additionalTime);
            });

            // ModeButtonBase.OnDestroy removes this handler again.
            Data.ThemeData.OnColorThemeChange += SetColors;
            SetColors();
        }

        public void Select()
        {
            _isSelected = true;
            SetPressedColors();
        }

        public void Deselect()
        {
            _isSelected = false;
            SetDefaultColors();
        }
    }
}
