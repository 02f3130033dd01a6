/*
 * Drives one tab button. A click is reported as the tab's TabType. Select and Unselect set whether
 * the tab can be clicked and tween its icon and label to the active or inactive theme colour. The
 * colour is applied again whenever ThemeData reports a theme change. OnDestroy detaches the
 * listeners and stops the tweens.
 */
using System;
using DG.Tweening;
using UI.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class Tab : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private Image _icon;
        [SerializeField] private TMP_Text _label;
        [SerializeField] private TabType _tabType;
        private bool _isActive;
        private Tween _iconTween;
        private Tween _labelTween;

        public event Action<TabType> OnTabClick;
        public TabType TabType => _tabType;

        public void Initialize()
        {
            // The listener is a lambda, so it cannot be removed by reference, and OnDestroy clears
            // it with RemoveAllListeners.
            _button.onClick.AddListener(() => OnTabClick?.Invoke(_tabType));
            ThemeData.OnColorThemeChange += SetColor;
        }

        public void Select()
        {
            _isActive = true;
            // The selected tab is made non-interactable, so clicking it again raises nothing.
            _button.interactable = !_isActive;
            SetColor();
        }

        public void Unselect()
        {
            _isActive = false;
            _button.interactable = !_isActive;
            SetColor();
        }

        /// <summary>
        /// Active tabs tween to Base colour 4 and inactive tabs to Base colour 2, each over 0.1
        /// seconds with DOTween.
        /// </summary>
        private void SetColor()
        {
            Color endValue;
            if (_isActive)
            {
                endValue = ThemeData.GetElementColor(ColorsGroup.Base, 4);
            }
            else
            {
                endValue = ThemeData.GetElementColor(ColorsGroup.Base, 2);
            }

            _iconTween = _icon.DOColor(endValue, 0.1f);
            _labelTween = _label.DOColor(endValue, 0.1f);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveAllListeners();
            ThemeData.OnColorThemeChange -= SetColor;
            _iconTween?.Kill();
            _labelTween?.Kill();
        }
    }
}
