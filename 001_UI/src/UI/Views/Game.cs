/*
 * Binds the game-settings panel's controls to a GameSettingsModel and relays the user's edits
 * outward as typed events. Initialize first seeds every control from the model and then
 * subscribes, so the seeding does not pass through this class's relay handlers. Later,
 * UpdateValues and the per-setting Update methods push model values back into the controls. A
 * change on a control goes through its private Change handler to the matching public On...Change
 * event. On the way, the colour slider's hue is turned into an RGB colour.
 */
using System;
using UI.Data;
using UnityEngine;
namespace UI.Views
{
    public class Game : SettingsContent
    {
        [SerializeField, Space] private SettingToggle _highlightingMoves;
        [SerializeField] private SettingToggle _outlineShapes;
        [SerializeField, Space] private ColorSlider _outlineColor;
        [SerializeField] private OutlineSizeSlider _outlineWidth;
        [SerializeField] private OutlineAlphaSlider _outlineAlpha;
        /// <summary>
        /// Saturation and value stay at full, so only the slider's hue changes the outline colour
        /// that HSVToRGB produces.
        /// </summary>
        private float _saturation = 1f;
        private float _value = 1f;

        public event Action<bool> OnHighlightingMovesChange;
        public event Action<bool> OnOutlineFiguresChange;
        public event Action<Color> OnOutlineColorChange;
        public event Action<float> OnOutlineWidthChange;
        public event Action<float> OnOutlineAlphaChange;

        /// <summary>
        /// Seeds the controls before Subscribe runs, so the values set here are not forwarded
        /// through this class's handlers.
        /// </summary>
        public void Initialize(GameSettingsModel gameSettingsModel)
        {
            _highlightingMoves.Initialize(gameSettingsModel.HighlightingMoves);
            _outlineShapes.Initialize(gameSettingsModel.OutlineFigures);
            _outlineColor.Initialize(gameSettingsModel.OutlineColor);
            _outlineWidth.Initialize(gameSettingsModel.OutlineWidth);
            _outlineAlpha.Initialize(gameSettingsModel.OutlineAlpha);
            Subscribe();
        }

        /// <summary>
        /// Does not subscribe again, so it can be called repeatedly after Initialize without adding
        /// duplicate handlers.
        /// </summary>
        public void UpdateValues(GameSettingsModel gameSettingsModel)
        {
            _highlightingMoves.UpdateValue(gameSettingsModel.HighlightingMoves);
            _outlineShapes.UpdateValue(gameSettingsModel.OutlineFigures);
            _outlineColor.UpdateValue(gameSettingsModel.OutlineColor);
            _outlineWidth.UpdateValue(gameSettingsModel.OutlineWidth);
            _outlineAlpha.UpdateValue(gameSettingsModel.OutlineAlpha);
        }

        public void UpdateHighlightingMovesValues(bool current) => _highlightingMoves.UpdateValue(current);
        public void UpdateOutlineFiguresValues(bool current) => _outlineShapes.UpdateValue(current);
        public void UpdateOutlineColorValues(Color current) => _outlineColor.UpdateValue(current);
        public void UpdateOutlineWidthValues(float current) => _outlineWidth.UpdateValue(current);
        public void UpdateOutlineAlphaValues(float current) => _outlineAlpha.UpdateValue(current);

        /// <summary>
        /// Handlers are added with +=, so calling Subscribe twice without Unsubscribe would forward
        /// each change twice. Unsubscribe removes the same method groups.
        /// </summary>
        protected override void Subscribe()
        {
            _highlightingMoves.OnValueChanged += ChangeHighlightingMoves;
            _outlineShapes.OnValueChanged += ChangeOutlineFigures;
            _outlineColor.OnValueChanged += ChangeOutlineColor;
            _outlineWidth.OnValueChanged += ChangeOutlineWidth;
            _outlineAlpha.OnValueChanged += ChangeOutlineAlpha;
        }

        protected override void Unsubscribe()
        {
            _highlightingMoves.OnValueChanged -= ChangeHighlightingMoves;
            _outlineShapes.OnValueChanged -= ChangeOutlineFigures;
            _outlineColor.OnValueChanged -= ChangeOutlineColor;
            _outlineWidth.OnValueChanged -= ChangeOutlineWidth;
            _outlineAlpha.OnValueChanged -= ChangeOutlineAlpha;
        }

        private void ChangeHighlightingMoves(bool value) => OnHighlightingMovesChange?.Invoke(value);
        private void ChangeOutlineFigures(bool value) => OnOutlineFiguresChange?.Invoke(value);
        private void ChangeOutlineWidth(float value) => OnOutlineWidthChange?.Invoke(value);
        private void ChangeOutlineAlpha(float value)=>OnOutlineAlphaChange?.Invoke(value);

        /// <summary>
        /// The colour slider reports a hue as a float. For example, 0.5 gives HSVToRGB(0.5, 1, 1) =
        /// (0, 1, 1), cyan, and 0 gives (1, 0, 0), red. That colour is what OnOutlineColorChange
        /// listeners receive.
        /// </summary>
        private void ChangeOutlineColor(float value)
        {
            Color color = Color.HSVToRGB(value, _saturation, _value);
            OnOutlineColorChange?.Invoke(color);
        }
    }
}
