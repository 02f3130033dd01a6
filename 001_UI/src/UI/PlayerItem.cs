/*
 * Row for one player in a list. The main button raises OnFriendClick, the menu button raises
 * OnMenuClick, and hover and press feedback are painted on the substrate image using the theme's
 * interactive colours. Initialize attaches both listeners, shows the message icon, hides the
 * substrate and sets the status label and icon. The model passed to Initialize is not read.
 */
using System;
using TMPro;
using UI.Data;
using UI.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
	public class PlayerItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
	{
		[SerializeField]
		private Button _button;
		
		[SerializeField]
		private Image _substrate;
		
		[SerializeField]
		private Image _avatar;
		
		[SerializeField]
		private Image _statusIcon;

		[SerializeField]
		private Image _lockIcon;

		[SerializeField]
		private TMP_Text _name;

		[SerializeField]
		private TMP_Text _statusLabel;

		[SerializeField]
		private GameObject _messageIcon;

		[SerializeField]
		private Button _menu;

		[SerializeField]
		private Button _add;
		
		[SerializeField]
		private Image _loader;

		public event Action OnFriendClick;
		public event Action OnMenuClick;

		public event Action OnAddClick;

		public void Initialize(PlayerItemModel playerItemModel)
		{
			_button.onClick.AddListener(() => 
			{ 
				OnFriendClick?.Invoke();
			});
            
			EnableMessageIcon();

			// The substrate stays hidden from here on, so the colours set by the pointer handlers
			// are not seen until Select makes it visible.
			Unselect();
			SetupStatus();
			
			_menu.onClick.AddListener(() => 
			{ 
				OnMenuClick?.Invoke();
			});
		}

		public void EnableMessageIcon()
		{
			_messageIcon.SetActive(true);
		}

		public void DisableMessageIcon()
		{
			_messageIcon.SetActive(false);
		}

		public void Select()
		{
			_substrate.gameObject.SetActive(true);
		}

		public void Unselect()
		{
			_substrate.gameObject.SetActive(false);
		}

		/// <summary>
		/// Always writes the same fixed label and a fixed green colour, whatever the player's data.
		/// </summary>
		public void SetupStatus()
		{
			_statusLabel.text = "Онлайн";
			
			_statusIcon.color = new Color32(94, 185, 61, 255);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			SetHighlightColors();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			SetDefaultColors();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			SetClickColors();
		}

		private void SetDefaultColors()
		{
			// ButtonState.BaseEmpty is cast to int and used as an index into the interactive
			// colour group, like the literal indices 2 and 6 below.
			_substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.BaseEmpty);
		}

		private void SetHighlightColors()
		{
			_substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 2);
		}

		private void SetClickColors()
		{
			_substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 6);
		}
	}
}
