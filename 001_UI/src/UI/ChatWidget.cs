/*
 * Chat button with an unread-notification badge. Initialize wires the button to OnChatClick and
 * starts with the badge hidden. After that, UpdateValue switches between the plain icon and the
 * icon with a mark and a count, which is capped in the text at "9+".
 */
using System;
using TMPro;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class ChatWidget : MonoBehaviour
	{
		[SerializeField] 
		private Button _button;
		
		[SerializeField]
		private Image _chatIcon;
		
		[SerializeField]
		private TMP_Text _notificationValue;
		
		[SerializeField]
		private GameObject _chatMark;

		public Action OnChatClick;

		public void Initialize()
		{
			_button.onClick.AddListener(() => { OnChatClick?.Invoke(); });
			HideNotification();
		}

		public void UpdateValue(int value)
		{
			int minNotificationCount = 0;
			
			// Only exactly zero hides the badge, so a negative value goes to ShowNotification and
			// is shown as "0".
			if (value == minNotificationCount)
			{
				HideNotification();
				return;
			}
			
			ShowNotification(value);
		}

		private void ShowNotification(int value)
		{
			_chatIcon.sprite = SpriteData.ChatWithNotification;
			_chatMark.SetActive(true);
			string numberNotifications = GetStringValueNotifications(value);
			_notificationValue.text = numberNotifications;
		}

		private void HideNotification()
		{
			_chatIcon.sprite = SpriteData.ChatWithoutNotification;
			_chatMark.SetActive(false);
		}
		
		private string GetStringValueNotifications(int value)
		{
			string stringValue = value.ToString();
			int defaultValue = 0;
			int maxShowValue = 9;
			string plus = "+";
			
			if (value < defaultValue)
			{
				stringValue = defaultValue.ToString();
			}

			// Examples: 12 becomes "9+", 9 stays "9", and -3 was already turned into "0" above.
			if (value > maxShowValue)
			{
				stringValue = maxShowValue + plus;
			}

			return stringValue;
		}
	}
}
