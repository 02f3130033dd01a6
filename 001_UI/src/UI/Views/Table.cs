/*
 * Holds a serialized reference to a TMP search input field and has no behaviour of its own.
 */
using TMPro;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class Table : MonoBehaviour
    {
        [SerializeField] [Space] 
        private TMP_InputField _search;
    }
}
