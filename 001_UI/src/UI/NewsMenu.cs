/*
 * Drives a set of news tabs and a menu panel that slides out while the mouse is over a hover area.
 * Initialize sets up each tab and selects NewsType.All, which already raises OnTabClick. It then
 * records the panel's resting anchored position and subscribes to tab clicks. EnableWaitingHover
 * starts a coroutine that tests the mouse against the hover area at each fixed step and calls
 * ShowFullMenu or HidePartMenu. The _isHovering flag lets each of these act only on a change.
 * DisableWaitingHover ends the polling, and OnDestroy also unsubscribes and kills the tween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UI.Data;
using UI.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using Logger = Classes.ValravioLogger;

namespace UI
{
    public class NewsMenu : MonoBehaviour
    {
        [SerializeField]
        private List<NewsMenuTab> _newsMenuTabs;
        
        [Space, SerializeField]
        private RectTransform _menuPanel;
        
        [SerializeField]
        private RectTransform _hoverArea;
        
        [SerializeField]
        private Transform _hoverPositions;
        
        private Coroutine _coroutine;
        private Tween _tween;

        private bool _isWaitingHover;
        private bool _isHovering;

        private Vector2 _defaultPosition;

        public event Action<NewsType> OnTabClick;

        public void Initialize()
        {
            foreach (NewsMenuTab newsMenuTab in _newsMenuTabs)
            {
                newsMenuTab.Initialize();
            }

            SelectNewsType(NewsType.All);

            _defaultPosition = _menuPanel.anchoredPosition;

            Subscribe();
        }

        public void EnableWaitingHover()
        {
            _isWaitingHover = true;

            // A second call before DisableWaitingHover starts another loop and overwrites the
            // handle. Both loops still end at their next step once _isWaitingHover is false.
            _coroutine = StartCoroutine(WaitingHover());
        }

        public void DisableWaitingHover()
        {
            _isWaitingHover = false;
            
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
        }

        private void SelectNewsType(NewsType newsType)
        {
            foreach (NewsMenuTab newsMenuTab in _newsMenuTabs)
            {
                if (newsMenuTab.NewsType == newsType)
                {
                    newsMenuTab.Select();
                }
                else
                {
                    newsMenuTab.Deselect();
                }
            }

            // Raised on every selection, including the initial All in Initialize and a click on
            // the tab that is already selected.
            OnTabClick?.Invoke(newsType);
        }

        private void Subscribe()
        {
            foreach (NewsMenuTab newsMenuTab in _newsMenuTabs)
            {
                newsMenuTab.OnButtonClick += SelectNewsType;
            }
        }

        private void Unsubscribe()
        {
            foreach (NewsMenuTab newsMenuTab in _newsMenuTabs)
            {
                newsMenuTab.OnButtonClick -= SelectNewsType;
            }
        }
        
        private void ShowFullMenu()
        {
            if (_isHovering)
            {
                return;
            }

            // The flag is set before the position check. When the menu already sits at or right of
            // the target X, no tween runs, yet HidePartMenu will still animate the panel back when
            // the mouse leaves.
            _isHovering = true;

            if (transform.position.x >= _hoverPositions.transform.position.x)
            {
                return;
            }

            _tween = transform.DOMoveX(_hoverPositions.transform.position.x, 0.2f);
        }
        
        private void HidePartMenu()
        {
            if (_isHovering == false)
            {
                return;
            }
            
            _isHovering = false;
            
            _tween = _menuPanel.DOAnchorPos(_defaultPosition, 0.2f);
        }

        private void OnDestroy()
        {
            Unsubscribe();

            _tween?.Kill();

            DisableWaitingHover();
        }

        #region Coroutines

        private IEnumerator WaitingHover()
        {
            while (_isWaitingHover)
            {
                // A null camera converts the mouse point as for a screen-space overlay canvas. The
                // result is local to _hoverArea, matching its rect for the Contains test.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(_hoverArea, Input.mousePosition, null, out Vector2 localPosition);

                bool isInner = _hoverArea.rect.Contains(localPosition);

                if (isInner)
                {
                    ShowFullMenu();
                }
                else
                {
                    HidePartMenu();
                }

                yield return new WaitForFixedUpdate();
            }
        }

        #endregion
    }
}
