/*
 * Writes the application version from Application.version into a text field when the splash scene
 * starts.
 */
using Classes;
using UnityEngine;
using UnityEngine.UI;

namespace SplashscreenLevel
{
	public class VersionWriter : MonoBehaviour
	{
		[SerializeField]
		private Text _versionField;

		private void Start()
		{
			AssertsManager.AssertByNull(_versionField, null);
			_versionField.text = "Версия - " + Application.version;
		}
	}
}
