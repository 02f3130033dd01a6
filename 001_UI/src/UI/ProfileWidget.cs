/*
 * Shows the player's avatar, nickname and rating in a clickable panel, with a notification bell
 * that toggles a messages area. Initialize logs each unassigned serialized reference, then stores
 * and shows the model. It disables both buttons and wires their clicks. Finally it resets the
 * display to offline defaults, shows the bell without its mark, paints default colours and
 * subscribes to theme changes. So after Initialize the widget shows defaults even when a model was
 * given. SetOnline redraws from the stored model, and SetOffline returns to defaults. The pointer
 * handlers recolour the substrate, with highlight and click colours gated by _isInteractableTemp.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UI.Components;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using Logger = Classes.ValravioLogger;

namespace UI
{
    public class ProfileWidget : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        [SerializeField]
        private Button _button;

        [SerializeField]
        private Image _substrate;

        [SerializeField]
        private Image _avatar;

        [SerializeField]
        private TMP_Text _name;

        [SerializeField]
        private TMP_Text _rating;
        
        [Space, SerializeField]
        private Button _notification;
        
        [SerializeField]
        private Image _notificationIcon;

        [SerializeField]
        private Image _notificationMark;
        
        [Space, SerializeField]
        private GameObject _notificationMessagesArea;

        [SerializeField]
        private NotificationMessage _notificationMessage;
        
        [SerializeField]
        private Transform _notificationMessagesContent;
        
        private List<NotificationMessage> _notificationMessages;
        
        /// <summary>
        /// Gates the highlight and click colours. Within this class it is only ever set to false,
        /// in SetDisabledStateTemp.
        /// </summary>
        private bool _isInteractableTemp;

        private ProfileModel _profileModel;
        
        public event Action OnProfileClick;

        /// <summary>
        /// The in modifier only keeps the method from reassigning the reference; the model itself
        /// stays mutable.
        /// </summary>
        public void Initialize(in ProfileModel profileModel)
        {
            CheckFields();
            
            if (profileModel != null)
            {
                // A null model is logged and Initialize carries on, leaving _profileModel null so
                // SetOnline does nothing.
                SetProfileModel(profileModel);
            }
            else
            {
                Logger.Log(Classes.LogLevel.Error,
                    $"Class: '{nameof(ProfileWidget)}', Method: '{nameof(Initialize)}', Message: 'profileModel == null'");
            }
            
            SetDisabledStateTemp();
            
            _button.onClick.AddListener(() => OnProfileClick?.Invoke());
            
            _notification.onClick.AddListener(ToggleNotificationMessagesArea);
            
            // This overwrites the values just shown from the model, so the widget starts offline
            // until SetOnline is called.
            SetDefaultValue();
            HideNotification();
            SetDefaultColors();
            
            Subscribe();
        }

        public void SetOnline()
        {
            if (_profileModel != null)
            {
                // Reads the model's current observable values once. Later changes to the model
                // need another call.
                SetProfileModel(_profileModel);
            }
        }

        public void SetOffline()
        {
            SetDefaultValue();
        }
        
        public void SetProfileModel(ProfileModel profileModel)
        {
            _profileModel = profileModel;

            // profileModel must not be null, or reading Avatar throws.
            SetAvatar(profileModel.Avatar.Value);
            SetNickname(profileModel.Nickname.Value);
            SetRating(profileModel.Rating.Value);
        }
        
        public void SetDefaultValue()
        {
            SetAvatar(null);
            SetNickname(null);
            SetRating(null);
        }

        public void SetAvatar(Sprite avatar)
        {
            // Unity's == also treats a destroyed sprite as null, so both cases fall back to
            // SpriteData.DefaultAvatar.
            _avatar.sprite = avatar == null ? SpriteData.DefaultAvatar : avatar;
        }

        public void SetNickname(string nickname)
        {
            // Only null shows "Offline"; an empty string is shown as is.
            _name.text = nickname ?? "Offline";
        }

        public void SetRating(int? rating)
        {
            // Uses TextMeshPro rich text, so 1500 renders with the number in bold. The label is
            // hidden when the rating is null, while 0 is still shown.
            _rating.text = rating == null ? string.Empty : $"Рейтинг: <b>{rating}</b>";
            
            _rating.gameObject.SetActive(rating != null);
        }
        
        public void SetNotificationIconState(int? current)
        {
            // Only a count of exactly 0 shows the marked icon. Any other value, such as 3 or null,
            // shows the plain icon.
            switch (current)
            {
                case 0:
                    ShowNotification();
                    
                    break;
                
                default:
                    HideNotification();
                    
                    break;
            }
        }
        
        public void ShowNotification()
        {
            _notificationIcon.sprite = SpriteData.NotificationWithMark;
            
            _notificationMark.gameObject.SetActive(true);
        }

        public void HideNotification()
        {
            _notificationIcon.sprite = SpriteData.Notification;
            
            _notificationMark.gameObject.SetActive(false);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            SetHighlightColors();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Exit always restores default colours, even though entering and pressing are gated.
            SetDefaultColors();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            SetClickColors();
        }

        private void Subscribe()
        {
            // ThemeData's event is static, so OnDestroy must remove this handler or a destroyed
            // widget would keep being called on theme changes.
            ThemeData.OnColorThemeChange += SetDefaultColors;
        }
        
        private void SetDefaultColors()
        {
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 6);
        }

        private void SetHighlightColors()
        {
            if (_isInteractableTemp == false)
            {
                return;
            }
            
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Base, 4);
        }

        private void SetClickColors()
        {
            if (_isInteractableTemp == false)
            {
                return;
            }
            
            // The colour index comes from casting ElementColorsInteractive.AccentDarkness to int.
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ElementColorsInteractive.AccentDarkness);
        }

        private void ToggleNotificationMessagesArea()
        {
            // Flips the area's own active state on each click of the bell.
            _notificationMessagesArea.gameObject.SetActive(!_notificationMessagesArea.activeSelf);
        }

        private void SetDisabledStateTemp()
        {
            _isInteractableTemp = false;

            // A non-interactable Button does not invoke onClick, so neither OnProfileClick nor the
            // toggle fires from clicks. The pointer handlers still run.
            _button.interactable = _isInteractableTemp;
            _notification.interactable = _isInteractableTemp;
        }

        private void OnDestroy()
        {
            ThemeData.OnColorThemeChange -= SetDefaultColors;
        }
        
        /// <summary>
        /// Only logs each missing reference; it does not stop later code from throwing on it.
        /// </summary>
        private void CheckFields()
        {
            if (_button == null)
            {
                Logger.Log(Classes.LogLevel.Error, $"Class: '{nameof(ProfileWidget)}', Method: '{nameof(CheckFields)}', Message: '{nameof(_button)} == null'");
            }
            
            if (_substrate == null)
            {
                Logger.Log(Classes.LogLevel.Error, $"Class: '{nameof(ProfileWidget)}', Method: '{nameof(CheckFields)}', Message: '{nameof(_substrate)} == null'");
            }
            
            if (_avatar == null)
            {
                Logger.Log(Classes.LogLevel.Error, $"Class: '{nameof(ProfileWidget)}', Method: '{nameof(CheckFields)}', Message: '{nameof(_avatar)} == null'");
            }
            
            if (_name == null)
            {
                Logger.Log(Classes.LogLevel.Error, $"Class: '{nameof(ProfileWidget)}', Method: '{nameof(CheckFields)}', Message: '{nameof(_name)} == null'");
            }
            
            if (_rating == null)
            {
                Logger.Log(Classes.LogLevel.Error, $"Class: '{nameof(ProfileWidget)}', Method: '{nameof(CheckFields)}', Message: '{nameof(_rating)} == null'");
            }
            
            if (_notification == null)
            {
                Logger.Log(Classes.LogLevel.Error, $"Class: '{nameof(ProfileWidget)}', Method: '{nameof(CheckFields)}', Message: '{nameof(_notification)} == null'");
            }
            
            if (_notificationIcon == null)
            {
                Logger.Log(Classes.LogLevel.Error, $"Class: '{nameof(ProfileWidget)}', Method: '{nameof(CheckFields)}', Message: '{nameof(_notificationIcon)} == null'");
            }
            
            if (_notificationMark == null)
            {
                Logger.Log(Classes.LogLevel.Error, $"Class: '{nameof(ProfileWidget)}', Method: '{nameof(CheckFields)}', Message: '{nameof(_notificationMark)} == null'");
            }
            
            if (_notificationMessagesArea == null)
            {
                Logger.Log(Classes.LogLevel.Error, $"Class: '{nameof(ProfileWidget)}', Method: '{nameof(CheckFields)}', Message: '{nameof(_notificationMessagesArea)} == null'");
            }
            
            if (_notificationMessage == null)
            {
                Logger.Log(Classes.LogLevel.Error, $"Class: '{nameof(ProfileWidget)}', Method: '{nameof(CheckFields)}', Message: '{nameof(_notificationMessage)} == null'");
            }
            
            if (_notificationMessagesContent == null)
            {
                Logger.Log(Classes.LogLevel.Error, $"Class: '{nameof(ProfileWidget)}', Method: '{nameof(CheckFields)}', Message: '{nameof(_notificationMessagesContent)} == null'");
            }
        }
    }
}
