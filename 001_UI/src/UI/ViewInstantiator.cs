/*
 * Creates, places, shows and destroys View instances on the UI canvases. Views are made from the
 * prefab list when needed, put under the root canvas stretched to fill it, and tracked in
 * _viewsOnScene. TryGetView reuses a tracked instance of the requested type, while TryGetPopUp
 * always makes a new one. ShowView moves a view to the overlay or height canvas according to its
 * flags and shows it. For a view that is not an overlay, it also hides the previous current view,
 * so one main view stays visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Classes;
using UI.Data;
using UnityEngine;
using LogType = UI.LogType;

namespace UI
{
    public class ViewInstantiator : MonoBehaviour
    {
        [SerializeField, Space] 
        private List<View> _viewPrefabs = new List<View>();

        [SerializeField]
        private Transform _rootCanvas;
        
        [SerializeField]
        private Transform _rootCanvasHeight;

        [SerializeField]
        private Transform _rootCanvasOvelay;

        private List<View> _viewsOnScene = new List<View>();

        private View _currentView;

        public void ShowView(View view)
        {
            SetCanvas(view);
            
            try
            {
                view.Show();
            }
            catch (Exception exception)
            {
                // Logs and prints the exception, then throws it again, so _currentView stays
                // unchanged when Show fails.
                ValravioLogger.Log(LogType.Exeption, $"Class: '{nameof(ViewInstantiator)}', Method: '{nameof(ShowView)}', Message: 'catch'");
                Console.WriteLine(exception);
                throw;
            }

            // Overlay views stack on top of the current view and never become _currentView.
            if (view.IsOverlay)
            {
                return;
            }
            
            // check if CurrentView is null or the same as Target view
            if (_currentView != null && _currentView != view)
            {
                _currentView.Hide();
            }
            _currentView = view;
        }

        public void ShowPopUp(View view)
        {
            SetCanvas(view);
            view.Show();
        }

        public void DestroyWindow(View view)
        {
            foreach (View viewOnScene in _viewsOnScene)
            {
                if (viewOnScene == view)
                {
                    // The method returns right after Remove, which is needed because changing a
                    // List during foreach throws on the next step. A view that is not in the list
                    // is neither removed nor destroyed.
                    _viewsOnScene.Remove(viewOnScene);
                    Destroy(view.gameObject); 
                    return;
                }
            }
        }

        /// <summary>
        /// Leaves _currentView as it was, so a later ShowView of a different view calls Hide on it
        /// again.
        /// </summary>
        public void HideAllViews()
        {
            foreach (View view in _viewsOnScene)
            {
                view.Hide();
            }
        }

        public bool TryGetView<T>(out T requiredView) where T : class
        {
            requiredView = default(T);
            // Returns the first tracked instance of T, and creates a new one from the prefabs only
            // when none exists.
            foreach (T view in _viewsOnScene.OfType<T>())
            {
                requiredView = view;
                return true;
            }
            
            return TryInstantiateView(out requiredView);
        }

        public bool TryGetPopUp<T>(out T requiredView) where T : class
        {
            return TryInstantiateView(out requiredView);
        }
        
        public void ClearSubscriptions()
        {
            foreach (View view in _viewsOnScene)
            {
                view.Unsubscribe();
            }
        }

        public void ClearViewsOnScene()
        {
            // Destroys every tracked view and clears the list after the loop, not inside it, while
            // _currentView is left as it was.
            foreach (View view in _viewsOnScene)
            {
                Destroy(view.gameObject);
            }

            _viewsOnScene.Clear();
        }

        private bool TryInstantiateView<T>(out T requiredView) where T : class
        {
            bool isAvailable = false;
            requiredView = default(T);
            
            foreach (T view in _viewPrefabs.OfType<T>())
            {
                // Only the first prefab of type T is used, and every call makes a fresh instance.
                T instantiatedView = InstantiateView(view as View) as T;
                requiredView = instantiatedView;
                isAvailable = true;
                return isAvailable;
            }
                
            ValravioLogger.Log(LogType.Exeption, $"Class: '{nameof(ViewInstantiator)}', Method: '{nameof(TryInstantiateView)}', Message: 'isAvailable = false'");
            return isAvailable;
        }

        private View InstantiateView(View view)
        {
            if (view == null || _rootCanvas == null)
            {
                ValravioLogger.Log(LogType.Warning, $"Class: '{nameof(ViewInstantiator)}', Method: '{nameof(InstantiateView)}', Message: 'view == null || _rootCanvas == null'");
                return null;
            }

            // Setting both offsets to zero makes the RectTransform fill its anchors inside
            // _rootCanvas, which covers the whole canvas when the anchors are stretched.
            View instantiatedView = Instantiate(view, Vector3.zero, Quaternion.identity, _rootCanvas);
            RectTransform rectTransform = instantiatedView.GetComponent<RectTransform>();
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
            // Activated here so a prefab saved as inactive still appears. It is also added to
            // _viewsOnScene so that TryGetView, HideAllViews and the clear methods can find it.
            instantiatedView.gameObject.SetActive(true);
            _viewsOnScene.Add(instantiatedView);

            return instantiatedView;
        }

        private void SetCanvas(View view)
        {
            // Overlay parenting is applied first, so a view that also has IsHeight ends up on the
            // height canvas when SetParent is called again.
            if (view.IsOverlay && _rootCanvasOvelay != null)
            {
                view.gameObject.transform.SetParent(_rootCanvasOvelay);
            }
            else if (_rootCanvasOvelay == null)
            {
                // This log is written whenever the overlay canvas is unassigned, even for views
                // that are not overlays.
                ValravioLogger.Log(LogType.Exeption, $"Class: '{nameof(ViewInstantiator)}', Method: '{nameof(SetCanvas)}', Message: '_rootCanvasOvelay == null'");
            }
            
            if (view.IsHeight && _rootCanvasHeight != null)
            {
                view.gameObject.transform.SetParent(_rootCanvasHeight);
                return;
            }
            if(_rootCanvasHeight == null)
            {
                ValravioLogger.Log(LogType.Exeption, $"Class: '{nameof(ViewInstantiator)}', Method: '{nameof(SetCanvas)}', Message: '_rootCanvasHeight == null'");
            }
        }
    }
}
