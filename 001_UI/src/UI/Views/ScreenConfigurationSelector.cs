/*
 * Steps through ScreenConfiguration values with the base selector's previous and next buttons,
 * shows a text label for the current value and reports each user step through OnValueChanged. The
 * enum value doubles as the selected index, so the values are taken to run from zero with no gaps.
 */
using System;
using UI.Data;

namespace UI.Views
{
	public class ScreenConfigurationSelector : SelectorBase
	{
		private ScreenConfiguration _currentScreenConfiguration;

		public Action<ScreenConfiguration> OnValueChanged;

		public void Initialize(ScreenConfiguration currentScreenConfiguration)
		{
			_currentScreenConfiguration = currentScreenConfiguration;
			// The count of enum names sets the upper bound, so next is disabled at that count
			// minus one.
			_numberElements = Enum.GetNames(typeof(ScreenConfiguration)).Length;
			_indexSelectedItem = (int) currentScreenConfiguration;
			SetValueText();
			SetButtonsInteractableStatus();
			// Runs last, after the index and count are set, because the base uses them to enable
			// the buttons.
			Initialize();
		}

		public void SetValue(ScreenConfiguration screenConfiguration)
		{
			_currentScreenConfiguration = screenConfiguration;
			_indexSelectedItem = (int) screenConfiguration;
			SetValueText();
			SetButtonsInteractableStatus();
		}

		protected override void PreviousItem()
		{
			int newValue = _indexSelectedItem - 1;
			_currentScreenConfiguration = (ScreenConfiguration) newValue;
			SetValueText();
			SetNewValue(newValue);
			OnValueChanged?.Invoke(_currentScreenConfiguration);
		}

		protected override void NextItem()
		{
			int newValue = _indexSelectedItem + 1;
			SetNewValue(newValue);
			_currentScreenConfiguration = (ScreenConfiguration) newValue;
			SetValueText();
			OnValueChanged?.Invoke(_currentScreenConfiguration);
		}

		private void SetValueText()
		{
			string value = _currentScreenConfiguration switch
			{
				ScreenConfiguration.Fullscreen => "Полный экран",
				ScreenConfiguration.Windowed => "В окне",
				_ => throw new ArgumentOutOfRangeException(),
			};
			_value.text = value;
		}
	}
}
