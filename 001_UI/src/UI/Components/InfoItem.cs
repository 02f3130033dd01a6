/*
 * Shows a single value as text: SetValue writes the given string into the serialized TMP text.
 */
using UnityEngine;

namespace UI.Components
{
    public class InfoItem : MonoBehaviour
    {
        [SerializeField] private TMPro.TMP_Text _value;

        public void SetValue(string value)
        {
            _value.text = value;
        }
    }
}
