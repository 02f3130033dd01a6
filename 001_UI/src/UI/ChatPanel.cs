/*
 * Turns a click on the send button into the parameterless OnSendMessageClick event, and Initialize
 * must run first to attach that listener.
 */
using System;
using UI.Data;
using UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class ChatPanel : MonoBehaviour
	{
		[SerializeField]
		private InputField _message;
		
		[SerializeField]
		private Button _sendMessage;

        public event Action OnSendMessageClick;

		public void Initialize()
		{
			_sendMessage.onClick.AddListener(SendMessage);
		}

		private void SendMessage()
		{
			OnSendMessageClick?.Invoke();
		}
	}
}
