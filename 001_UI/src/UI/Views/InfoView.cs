/*
 * Unity info screen with a row of InfoElements acting as tabs over a parallel list of content
 * objects, plus a contact block. OpenInfoContent marks the element at an index as selected and
 * shows only the content at the same index. The contact block's send-message and send-log clicks
 * are re-raised as OnSendMessage and OnSendLog.
 */
using System;
using System.Collections.Generic;
using Classes;
using UnityEngine;

namespace UI.Views
{
    public class InfoView : View
    {
        public event Action<string> OnSendMessage;
        public event Action OnSendLog;

        [Space, SerializeField]
        private List<InfoElement> _infoElements;

        /// <summary>
        /// Kept in step with _infoElements: entry i here is the content for element i.
        /// </summary>
        [SerializeField]
        private List<GameObject> _infoContent;

        [SerializeField]
        private ContactWithDevelopers _contactWithDevelopers;

        public override void Initialize(IModel model)
        {
            InitializeInfoElements();
            _contactWithDevelopers.Initialize();

            // Opens the first tab, so both lists need at least one entry.
            var defaultInfoContent = 0;
            OpenInfoContent(defaultInfoContent);
            Subscribe();

            if (model is InfoModel == false)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'InfoView', Method: 'Initialize', Message: 'model is not InfoModel infoModel'");
            }
        }

        protected override void Subscribe()
        {
            foreach (var infoElement in _infoElements)
            {
                infoElement.OnInfoClick += OpenInfoContent;
            }
            _contactWithDevelopers.OnSendButtonClick += SendMessageToDevelopers;
            _contactWithDevelopers.OnSendLogClick += SendLog;
        }

        public override void Unsubscribe()
        {
            foreach (var infoElement in _infoElements)
            {
                infoElement.OnInfoClick -= OpenInfoContent;
            }

            _contactWithDevelopers.OnSendButtonClick -= SendMessageToDevelopers;
            _contactWithDevelopers.OnSendLogClick -= SendLog;
        }

        private void InitializeInfoElements()
        {
            // Each element receives its list position. OpenInfoContent treats the index it
            // receives as a position in both lists.
            for (int i = 0; i < _infoElements.Count; i++)
            {
                _infoElements[i].Initialize(i);
            }
        }

        private void OpenInfoContent(int index)
        {
            SelectInfoElement(index);

            // Hides all content before showing the chosen one, so one panel is active. An index
            // outside _infoContent throws after the others are already hidden.
            foreach (GameObject content in _infoContent)
            {
                content.gameObject.SetActive(false);
            }

            _infoContent[index].gameObject.SetActive(true);
        }

        private void SelectInfoElement(int index)
        {
            // Selects the clicked element and unselects every other one. For example, index 2 of 4
            // leaves only element 2 highlighted.
            for (int i = 0; i < _infoElements.Count; i++)
            {
                if (i == index)
                {
                    _infoElements[i].Select();
                }
                else
                {
                    _infoElements[i].Unselect();
                }
            }
        }

        private void SendMessageToDevelopers(string message) =>
            OnSendMessage?.Invoke(message);

        private void SendLog() =>
            OnSendLog?.Invoke();
    }
}
