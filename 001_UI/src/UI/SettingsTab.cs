/*
 * A settings tab button that reports its serialized SettingsType through OnTabClick once
 * Initialize has wired the click. Its look is handed to SettingsTabPainter on select and unselect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class SettingsTab : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        
        [SerializeField]
        private SettingsTabPainter _tabPainter;
        
        [SerializeField]
        private SettingsType settingsType;

        /// <summary>
        /// A public delegate field, not an event. Outside code can therefore replace or invoke it,
        /// and assigning with = drops earlier handlers.
        /// </summary>
        public Action<SettingsType> OnTabClick;

        public SettingsType SettingsType => settingsType;

        public void Initialize()
        {
            _button.onClick.AddListener(() => OnTabClick?.Invoke(settingsType));
            
            _tabPainter.Initialize();
        }

        public void Select()
        {
            _tabPainter.SelectTab();
        }

        public void Unselect()
        {
            _tabPainter.UnselectTab();
        }
    }
}
