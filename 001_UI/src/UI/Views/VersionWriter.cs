/*
 * Writes the application version into the version label when the object starts.
 */
using TMPro;
using UnityEngine;

namespace UI.Views
{
    [RequireComponent(typeof(TMP_Text))]
    public class VersionWriter : MonoBehaviour
    {
        [SerializeField] private TMP_Text _version;

        private void Start()
        {
            _version.text = "Версия - " + $"{Application.version}";
        }
    }
}
