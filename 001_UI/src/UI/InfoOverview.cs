/*
 * Info overlay that raises OnCloseClick from both the back button and the substrate button, so
 * either one closes it. OnDestroy removes every listener from those two buttons, not only the ones
 * added here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class InfoOverview : MonoBehaviour
    {
        [SerializeField]
        private Button _back;

        [SerializeField] 
        private Button _substrate;

        public event Action OnCloseClick;

        public void Initialize()
        {
            _back.onClick.AddListener(() =>
            {
                OnCloseClick?.Invoke();
            });

            _substrate.onClick.AddListener(() =>
            {
                OnCloseClick?.Invoke();
            });
        }

        private void OnDestroy()
        {
            _back.onClick.RemoveAllListeners();
            _substrate.onClick.RemoveAllListeners();
        }
    }
}
