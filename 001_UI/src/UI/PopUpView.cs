/*
 * Renders a PopUpModel as a pop-up with a title, a message and a row of buttons built from the
 * model. Initialize logs an error and stops for any model that is not a PopUpModel. Otherwise it
 * copies title and message, picks the message alignment by length and rebuilds the buttons.
 * CreateButtons first destroys what it built last time, then either places a loader or clones a
 * button template per button model, routing each click to that model's CallOperation. SetTitle and
 * SetMessage take a current and a previous value but apply only the current one.
 */
using System.Collections.Generic;
using TMPro;
using UI.Data;
using UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Logger = Classes.ValravioLogger;

namespace UI
{
    public class PopUpView : View
    {
        [SerializeField]
        private RectTransform _parentRectTransform;
        
        [SerializeField] 
        private TMP_Text _title;
        
        [SerializeField]
        private TMP_Text _message;

        [Space, SerializeField]
        private Components.AccentButton _accentButton;
        
        [SerializeField]
        private Components.AlternativeButton _alternativeButton;

        [SerializeField]
        private Components.Loader _loader;
        
        [SerializeField] 
        private Transform _buttonsContent;

        /// <summary>
        /// Every instantiated button or loader is kept here so ClearButtons can destroy it before
        /// the next build.
        /// </summary>
        private List<GameObject> _buttons = new List<GameObject>();
        
        public override void Initialize(IModel model)
        {
            PopUpModel popUpModel = model as PopUpModel;
            
            if (popUpModel == null)
            {
                Logger.Log(Classes.LogLevel.Error, $"Class: '{nameof(PopUpView)}', Method: '{nameof(Initialize)}', Message: 'model is not {nameof(PopUpModel)}'");
                
                return;
            }
            
            _title.text = popUpModel.Title.Value;
            _message.text = popUpModel.Message.Value;

            // Messages under 75 characters are centred, others left-aligned on the midline. For
            // example, a 40-character message is centred and a 120-character one is left-aligned.
            // A null Message.Value would throw here.
            if (popUpModel.Message.Value.Length < 75)
            {
                _message.alignment = TextAlignmentOptions.Center;
            }
            else
            {
                _message.alignment = TextAlignmentOptions.MidlineLeft;
            }

            CreateButtons(popUpModel);
        }
        
        public void SetTitle(string current, string previous)
        {
            _title.text = current;
        }
        
        public void SetMessage(string current, string previous)
        {
            _message.text = current;
        }
        public override void Unsubscribe()
        {
        }

        protected override void Subscribe()
        {
        }
        
        private void CreateButtons(PopUpModel popUpModel)
        {
            ClearButtons();
            
            // Only a null list shows the loader. An empty list yields neither buttons nor a
            // loader.
            if (popUpModel.ButtonsModels == null)
            {
                Components.Loader loader = Instantiate(_loader, Vector3.zero, Quaternion.identity, _buttonsContent);
                _buttons.Add(loader.gameObject);
                
                return;
            }
            
            foreach (ButtonsModel buttonsModel in popUpModel.ButtonsModels)
            {
                if (buttonsModel.ButtonType == ButtonType.Alternative)
                {
                    Components.AlternativeButton alternativeButton = Instantiate(_alternativeButton, Vector3.zero, Quaternion.identity, _buttonsContent);
                    // Clones are activated explicitly, so they show even when the serialized
                    // template object is inactive. A button type other than Alternative or Accent
                    // gets no button.
                    alternativeButton.gameObject.SetActive(true);
                    
                    alternativeButton.SetLabel(buttonsModel.Label);

                    alternativeButton.OnButtonClick += buttonsModel.CallOperation;
                    
                    _buttons.Add(alternativeButton.gameObject);
                }

                if (buttonsModel.ButtonType == ButtonType.Accent)
                {
                    Components.AccentButton accentButton = Instantiate(_accentButton, Vector3.zero, Quaternion.identity, _buttonsContent);
                    accentButton.gameObject.SetActive(true);
                    
                    accentButton.SetLabel(buttonsModel.Label);

                    accentButton.OnButtonClick += buttonsModel.CallOperation;
                    
                    _buttons.Add(accentButton.gameObject);
                }
            }

            // Forces the layout to recompute now so the pop-up is sized to the new buttons this
            // frame. The loader path returns before this call.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_parentRectTransform);
        }
        
        private void ClearButtons()
        {
            foreach (GameObject button in _buttons)
            {
                // Destroy takes effect at the end of the frame, while Clear drops the references
                // at once.
                Destroy(button.gameObject);
            }
            
            _buttons.Clear();
        }

        private void StartCorrectionLayout()
        {
        }
    }
}
