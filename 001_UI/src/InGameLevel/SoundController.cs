/*
 * Plays the in-game sounds and sets their volume through a static instance. Initialize stores the
 * instance and reports a crash when the active scene is not the in-game scene, although it still
 * stores it. Instance asserts that Initialize has already run. Each play method leaves a sound
 * alone while it is already playing, and SetMasterVolume sets one volume for all three sources.
 */
using Classes;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace InGameLevel
{
    public class SoundController : MonoBehaviour, IInitializable
    {
        private static SoundController _instance;
        [SerializeField] private AudioSource _moveSound;
        [SerializeField] private AudioSource _victorySound;
        [SerializeField] private AudioSource _settingsMasterVolumeChangeSound;
        /// <summary>
        /// Main sets this up from Start, so it is valid only after that point.
        /// </summary>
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
            if (SceneManager.GetActiveScene().name != Consts.SCENES_IN_GAME_NAME)
            {
                CrashHandler.Report("Данный скрипт должен загружаться в определенную сцену!");
            }

            _instance = this;
        }

        public void PlayMoveSound()
        {
            // A sound that is already playing is not restarted, so overlapping requests play it
            // only once.
            if (!_moveSound.isPlaying)
            {
                _moveSound.Play();
            }
        }
        public void PlayVictorySound()
        {
            if (!_victorySound.isPlaying)
            {
                _victorySound.Play();
            }
        }
        public void PlayMasterVolumeChangeSound()
        {
            if (!_settingsMasterVolumeChangeSound.isPlaying)
            {
                _settingsMasterVolumeChangeSound.Play();
            }
        }

        public void SetMasterVolume(float value)
        {
            // Values outside 0 to 1 fail the assert before any volume is set.
            AssertsManager.AssertByRange(value, 0f, 1f, "soundMasterVolume был вне диапазона!");
            _moveSound.volume = value;
            _victorySound.volume = value;
            _settingsMasterVolumeChangeSound.volume = value;
        }
    }
}
