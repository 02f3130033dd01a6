/*
 * Binds the sound-settings panel's three volume sliders (general, sounds and music) to a
 * SoundSettingsModel and relays slider changes as float events. Initialize seeds the sliders and
 * then subscribes. UpdateValues and the per-slider Update methods later push model values back
 * into the sliders.
 */
using System;
using UI.Data;
using UnityEngine;
namespace UI.Views
{
    public class Sound : SettingsContent
    {
        [Space]
        [SerializeField] private SettingSlider _generalVolume;
        [SerializeField] private SettingSlider _soundsVolume;
        [SerializeField] private SettingSlider _musicVolume;
        public event Action<float> OnGeneralVolumeChange;
        public event Action<float> OnSoundsVolumeChange;
        public event Action<float> OnMusicVolumeChange;

        /// <summary>
        /// Seeds the sliders before subscribing, so the initial values are not relayed through
        /// these handlers.
        /// </summary>
        public void Initialize(SoundSettingsModel soundSettingsModel)
        {
            _generalVolume.Initialize(soundSettingsModel.GeneralVolume);
            _soundsVolume.Initialize(soundSettingsModel.SoundsVolume);
            _musicVolume.Initialize(soundSettingsModel.MusicVolume);
            Subscribe();
        }

        /// <summary>
        /// Does not subscribe again, so it can be called repeatedly after Initialize without adding
        /// duplicate handlers.
        /// </summary>
        public void UpdateValues(SoundSettingsModel soundSettingsModel)
        {
            _generalVolume.UpdateValue(soundSettingsModel.GeneralVolume);
            _soundsVolume.UpdateValue(soundSettingsModel.SoundsVolume);
            _musicVolume.UpdateValue(soundSettingsModel.MusicVolume);
        }

        public void UpdateGeneralVolumeValues(float current) => _generalVolume.UpdateValue(current);
        public void UpdateSoundsVolumeValues(float current) => _soundsVolume.UpdateValue(current);
        public void UpdateMusicVolumeValues(float current) => _musicVolume.UpdateValue(current);

        protected override void Subscribe()
        {
            _generalVolume.OnValueChanged += GeneralVolumeChange;
            _soundsVolume.OnValueChanged += SoundsVolumeChange;
            _musicVolume.OnValueChanged += MusicVolumeChange;
        }

        /// <summary>
        /// Removes exactly the method groups added in Subscribe. Subscribing again without this
        /// first would relay each change twice.
        /// </summary>
        protected override void Unsubscribe()
        {
            _generalVolume.OnValueChanged -= GeneralVolumeChange;
            _soundsVolume.OnValueChanged -= SoundsVolumeChange;
            _musicVolume.OnValueChanged -= MusicVolumeChange;
        }

        /// <summary>
        /// Values pass through unchanged, within whatever range the sliders produce.
        /// </summary>
        private void GeneralVolumeChange(float value) => OnGeneralVolumeChange?.Invoke(value);
        private void SoundsVolumeChange(float value) => OnSoundsVolumeChange?.Invoke(value);
        private void MusicVolumeChange(float value) => OnMusicVolumeChange?.Invoke(value);
    }
}
