/*
 * Text counter for spectators. Initialize shows 0, and UpdateValue formats any int so that
 * negatives read "0" and values above 999 read "999+". For example, 42 shows "42" and 1000 shows
 * "999+".
 */
using TMPro;
using UnityEngine;

namespace UI
{
    public class SpectatorsCounter : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _value;

        public void Initialize()
        {
            int minValueCounter = 0;
            UpdateValue(minValueCounter);
        }
        
        public void UpdateValue(int value)
        {
            string numberViewers = GetStringValueSpectators(value);
            _value.text = numberViewers;
        }

        private string GetStringValueSpectators(int value)
        {
            string stringValue = value.ToString();
            int defaultValue = 0;
            int maxShowValue = 999;
            string plus = "+";
            
            if (value < defaultValue)
            {
                stringValue = defaultValue.ToString();
            }

            if (value > maxShowValue)
            {
                // Adding maxShowValue and plus joins them into the string "999+".
                stringValue = maxShowValue + plus;
            }

            return stringValue;
        }
    }
}
