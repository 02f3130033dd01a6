/*
 * Feedback form that sends the typed text through OnSendButtonClick and a log request through
 * OnSendLogClick. Initialize must be called to attach both button listeners, and the text is read
 * when the button is clicked, not stored earlier.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ContactWithDevelopers : MonoBehaviour
    {
        [SerializeField]
        private TMP_InputField _message;
        
        [SerializeField]
        private Button _send;

        [SerializeField]
        private Button _copyLog;

        public event Action<string> OnSendButtonClick;
        
        public event Action OnSendLogClick;
        
        public void Initialize()
        {
            _send.onClick.AddListener(() => 
            { 
                OnSendButtonClick?.Invoke(_message.text);
            });

            _copyLog.onClick.AddListener(() =>
            {
                OnSendLogClick?.Invoke();
            });
        }
    }
}
