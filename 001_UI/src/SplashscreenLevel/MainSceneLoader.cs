/*
 * Runs a splash screen. Start applies graphics settings through SettingsProvider and starts a
 * coroutine, which fades a full-screen filter image out to reveal the screen, waits, fades it back
 * in, and then loads the main scene by build index. A key press at any point loads the main scene
 * at once and cuts the sequence short.
 */
using System.Collections;
using Misc.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SplashscreenLevel
{
	public class MainSceneLoader : MonoBehaviour
	{
		[SerializeField, Tooltip("")]
		private float _initialDelayTime = 0.25f;
		[SerializeField, Tooltip("")]
		private float _imageUpriseTime = 0.5f;
		[SerializeField, Tooltip("")]
		private float _screenDurationTime = 2f;
		[SerializeField, Tooltip("")]
		private float _imageFadingTime = 0.5f;
		[Tooltip("")]
		[SerializeField]
		private int _mainSceneIndex = 1;
		[SerializeField, Tooltip("UI фильтр для скрытия содержимого экрана")]
		private Image _filterImage;

		private void Start()
		{
			if (_filterImage == null)
			{
				Debug.LogError("Splash screen isn`t setup!");
			}
			SettingsProvider.Fields.Graphics.Apply();
			StartCoroutine(MainScreenLoadCoroutine());
		}

		private void Update()
		{
			if (Input.anyKeyDown)
			{
				LoadNextLevel();
			}
		}

		private IEnumerator MainScreenLoadCoroutine()
		{
			// The filter becomes fully opaque before the first wait, so the screen stays covered
			// during the initial delay.
			var tmpColor = _filterImage.color;
			tmpColor.a = 1;
			_filterImage.color = tmpColor;

			yield return new WaitForSeconds(_initialDelayTime);

			// The fade step count is the uprise time divided by the fixed timestep. For example,
			// 0.5 / 0.02 gives 25 steps of 0.04 alpha, one step per fixed update. A time shorter
			// than one step gives zero steps and no fade.
			var cyclesCount = (int) (_imageUpriseTime / Time.fixedDeltaTime);
			for (var i = 0; i < cyclesCount; i++)
			{
				yield return new WaitForFixedUpdate();
				tmpColor.a -= 1f / cyclesCount;
				_filterImage.color = tmpColor;
			}
			// Sets alpha to exactly zero, because repeated float subtraction may not land on it.
			tmpColor.a = 0;
			_filterImage.color = tmpColor;

			yield return new WaitForSeconds(_screenDurationTime);

			cyclesCount = (int) (_imageFadingTime / Time.fixedDeltaTime);
			for (var i = 0; i < cyclesCount; i++)
			{
				yield return new WaitForFixedUpdate();
				tmpColor.a += 1f / cyclesCount;
				_filterImage.color = tmpColor;
			}

			LoadNextLevel();
		}

		private void LoadNextLevel()
		{
			SceneManager.LoadScene(_mainSceneIndex);
		}
	}
}
