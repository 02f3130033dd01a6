/*
 * A notification entry that forwards clicks of its additional and main buttons as
 * OnAdditionalClick and OnMainClick. This works only after Initialize, and each further call adds
 * another listener per button.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class NotificationMessage : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _message;

        [SerializeField]
        private Button _additional;

        [SerializeField]
        private Button _main;
        
        public event Action OnAdditionalClick;

        public event Action OnMainClick;
        
        public void Initialize()
        {
            _additional.onClick.AddListener(() => OnAdditionalClick?.Invoke());
            
            _main.onClick.AddListener(() => OnMainClick?.Invoke());
        }
    }
}
