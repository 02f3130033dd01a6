/*
 * Editor test harness for pop-ups. NaughtyAttributes [Button] methods show, edit and close a small
 * pop-up and a big one through UtilitiesModel. One of the three Set...Models methods must run
 * first: each builds UIModels from the given list with the authorization, menu or game builder and
 * takes the UtilitiesModel out of it. Only the latest pop-up of each size is remembered, so the
 * change and close buttons act on the one shown most recently.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UI.Data;
using UI.Views;
using UnityEngine;

namespace UI.Tests
{
    public class TestPopUp : MonoBehaviour
    {
        /// <summary>
        /// Text written into the small pop-up's message by ChangeSmallPopUpValue.
        /// </summary>
        [SerializeField] private string _smallPopUpValue;
        
        private UIModels _uiModels;
        private UtilitiesModel _utilitiesModel;
        /// <summary>
        /// Replaced on each show, so closing targets only the most recently shown small or big
        /// pop-up.
        /// </summary>
        private PopUpModel _smallPopUpModel;
        private PopUpModel _bigPopUpModel;

        public void SetAuthModels(List<IModel> models)
        {
            var builder = new AuthorizationModelBuilder();

            foreach (var model in models)
            {
                builder.AddModel(model);
            }
            
            _uiModels = builder.Build();
            // If the lookup fails, _uiModels is already replaced but _utilitiesModel keeps
            // whatever it held before, possibly null.
            if (_uiModels.TryGetModel(out UtilitiesModel utilitiesModel) == false)
            {
                Debug.LogError("UtilitiesModel not available");
                return;
            }
            
            _utilitiesModel = utilitiesModel;
        }
        
        public void SetModels(List<IModel> models)
        {
            var builder = new MenuModelBuilder();

            foreach (var model in models)
            {
                builder.AddModel(model);
            }
            
            _uiModels = builder.Build();
            if (_uiModels.TryGetModel(out UtilitiesModel utilitiesModel) == false)
            {
                Debug.LogError("UtilitiesModel not available");
                return;
            }
            
            _utilitiesModel = utilitiesModel;
        }
        
        public void SetGameModels(List<IModel> models)
        {
            var builder = new GameModelBuilder();

            foreach (var model in models)
            {
                builder.AddModel(model);
            }
            
            _uiModels = builder.Build();
            if (_uiModels.TryGetModel(out UtilitiesModel utilitiesModel) == false)
            {
                Debug.LogError("UtilitiesModel not available");
                return;
            }
            
            _utilitiesModel = utilitiesModel;
        }

        [Button]
        public void ShowSmallPopUp()
        {
            // ButtonsModels is null here, so no button models are handed to the pop-up.
            var smallPopUpModel = new PopUpModel
            {
                Title = "Маленькое окно",
                Message = "Маленькое сообщение",
                ButtonsModels = null,
            };
            
            _smallPopUpModel = smallPopUpModel;

            // The model is stored before it is shown, so the close and change buttons have a
            // reference to it.
            _utilitiesModel.ShowPopUp(smallPopUpModel);
        }
        
        [Button]
        public void ShowBigPopUp()
        {
            var bigPopUpModel = new PopUpModel
            {
                Title = "Большое окно",
                Message = "Очнеь большое сообщение, которое состоит из большого количества слов. Должно занимать" +
                          " несколько строк и растягивать окно." +

                          "Окно должно корректно растягиваться, правильно отображать текст. Кроме того, корректно" +
                          " выглядеть.",
                ButtonsModels = null,
            };
            
            _bigPopUpModel = bigPopUpModel;

            _utilitiesModel.ShowPopUp(bigPopUpModel);
        }
        
        [Button]
        public void ShowBigPopUpWithButtons()
        {
            // Both buttons get the same operation built from CloseBigPopUp and differ only in
            // ButtonType and label.
            var operation = new ButtonOperation(CloseBigPopUp);
            
            var bigPopUpModel = new PopUpModel
            {
                Title = "Большое окно",
                Message = "Очнеь большое сообщение, которое состоит из большого количества слов. Должно занимать" +
                          " несколько строк и растягивать окно." +

                          "Окно должно корректно растягиваться, правильно отображать текст. Кроме того, корректно" +
                          " выглядеть.",
                ButtonsModels = new List<ButtonsModel>
                {
                    new ButtonsModel(operation, ButtonType.Accent, "Совсем закрыть"),
                    new ButtonsModel(operation, ButtonType.Alternative, "Закрыть"),
                },
            };
            
            // This model overwrites any earlier big pop-up, so CloseBigPopUp will close this one.
            _bigPopUpModel = bigPopUpModel;

            _utilitiesModel.ShowPopUp(bigPopUpModel);
        }

        [Button]
        public void ChangeSmallPopUpValue()
        {
            if (_smallPopUpModel != null)
            {
                // Message is set from a string literal above but exposes Value here, so it is a
                // wrapper type that converts from string. The new text goes to the same model
                // instance that was passed to ShowPopUp.
                _smallPopUpModel.Message.Value = _smallPopUpValue;
            }
        }
        
        [Button]
        public void CloseSmallPopUp()
        {
            // Nothing happens until a small pop-up has been shown at least once.
            if (_smallPopUpModel != null)
            {
                _utilitiesModel.ClosePopUp(_smallPopUpModel);
            }
        }
        
        [Button]
        public void CloseBigPopUp()
        {
            if (_bigPopUpModel != null)
            {
                _utilitiesModel.ClosePopUp(_bigPopUpModel);
            }
        }
        
        [Button]
        public void CloseAllPopUps()
        {
            // Closes every pop-up but does not clear the stored models, so the later close buttons
            // still pass the old models.
            _utilitiesModel.CloseAllPopUp();
        }
    }
}
