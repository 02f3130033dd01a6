/*
 * A mode button that hides the base OnButtonClick with an event carrying its Inspector-set
 * GameMode, so clicks report which mode was chosen.
 */
using System;
using UI.Data;
using UnityEngine;

namespace UI.Views
{
    public class ModeButton : ModeButtonBase
    {
        [SerializeField, Space]
        private GameMode _gameMode;
                 
        public new event Action<GameMode> OnButtonClick;

        public GameMode GameMode => _gameMode;

        public override void Initialize()
        {
            // Only this event is raised, so listeners on the base OnButtonClick get nothing from
            // this subclass.
            _button.onClick.AddListener(() => OnButtonClick?.Invoke(_gameMode));
            ThemeData.OnColorThemeChange += SetColors;
            SetColors();
        }
    }
}
