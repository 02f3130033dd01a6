/*
 * Gives the main menu scene one static handle to its settings sound. Initialize, called from
 * Main.Start, throws outside the main menu scene and otherwise stores this instance, which
 * Instance returns after a null assertion. Both sound methods act on the one serialized
 * AudioSource.
 */
using UnityEngine;
using Classes;
using UnityEngine.SceneManagement;
using System;

namespace MainMenuLevel
{
    public class SoundController : MonoBehaviour, IInitializable
    {
        private static SoundController _instance;

        [SerializeField] private AudioSource _settingsMasterVolumeChangeSound;

        public static SoundController Instance
        {
            get
            {
                AssertsManager.AssertByNull(_instance);
                return _instance;
            }
        }

        public void Initialize()
        {
            if (SceneManager.GetActiveScene().name != Consts.SCENES_MAIN_MENU_NAME)
            {
                throw new Exception("Данный скрипт должен загружаться в определенную сцену!");
            }

            _instance = this;
        }

        public void PlayMasterVolumeChangeSound()
        {
            // A call made while the sound is still playing is ignored rather than restarting it.
            if (_settingsMasterVolumeChangeSound.isPlaying == false)
            {
                _settingsMasterVolumeChangeSound.Play();
            }
        }

        public void SetMasterVolume(float value)
        {
            // A value outside 0 to 1 fails the range assertion.
            AssertsManager.AssertByRange(value, 0f, 1f, "soundMasterVolume был вне диапазона!");

            _settingsMasterVolumeChangeSound.volume = value;
        }
    }
}
