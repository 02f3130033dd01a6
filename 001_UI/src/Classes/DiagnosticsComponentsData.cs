/*
 * Holds the serialized references for the crash dialog and drives what its two buttons do.
 * CheckComponents asserts that each of the four references is set, and SubscribeToEvents wires the
 * send-logs and close-game buttons; the outer class only forwards both calls to its nested
 * crash-handler block. Pressing send-logs shows the waiting window, starts a log upload and quits
 * the application when the upload reports success or failure, while close-game quits at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Classes
{
    [Serializable]
    public class DiagnosticsComponentsData
    {
        public CrashHandlerComponents CrashHandler => _crashHandler;

        [SerializeField]
        private CrashHandlerComponents _crashHandler;
        
        public void CheckComponents()
        {
            CrashHandler.CheckComponents();
        }

        public void SubscribeToEvents()
        {
            CrashHandler.SubscribeToEvents();
        }

        [Serializable]
        public class CrashHandlerComponents
        {
            public GameObject CrashDialogWindow => _crashDialogWindow;
            public Button SendLogsButton => _sendLogsButton;
            public Button CloseGameButton => _closeGameButton;
            public GameObject LogTransmittingProcessWindow => _logTransmittingProcessWindow;
            
            [Tooltip("Окно сообщения о критических ошибках. В составе должно содержать кнопку закрытия приложения " +
                     "симплементированной внутрь логикой")]
            [SerializeField]
            private GameObject _crashDialogWindow;
            
            [SerializeField]
            private Button _sendLogsButton;
            
            [SerializeField]
            private Button _closeGameButton;

            [Tooltip("Окно сообщения о процессе отправки файла логов")]
            [SerializeField]
            private GameObject _logTransmittingProcessWindow;
            
            public void CheckComponents()
            {
                AssertsManager.AssertByNull(CrashDialogWindow);
                AssertsManager.AssertByNull(CloseGameButton);
                AssertsManager.AssertByNull(SendLogsButton);
                AssertsManager.AssertByNull(LogTransmittingProcessWindow);
            }
            
            public void SubscribeToEvents()
            {
                // AddListener does not deduplicate, so calling SubscribeToEvents twice makes a
                // single press start two uploads.
                SendLogsButton.onClick.AddListener(OnButtonSendLogsPressed);
                CloseGameButton.onClick.AddListener(OnButtonCloseGamePressed);
            }

            private void OnButtonSendLogsPressed()
            {
                void __OnLogSent()
                {
                    ValravioLogger.Log(2, "Выход из приложения после отправки файла");
                    Application.Quit();
                }
                
                void __OnLogSendingError()
                {
                    ValravioLogger.LogError(0, "Не удалось отправить лог на сервер");
                    // Exit code -1 on a failed upload sets it apart from the code-0 quits of the
                    // other two paths.
                    Application.Quit(-1);
                }

                ValravioLogger.Log(2, "Показано окно ожидания");
                // The waiting window stays active until the application quits; nothing in this
                // class hides it again.
                LogTransmittingProcessWindow.SetActive(true);
                
                Networking.LogsSender sender = new(timeoutSeconds: 2f);
                // Both handlers are attached before SendLog is called, so a result raised during
                // that call is still caught.
                sender.LogSent += __OnLogSent;
                sender.LogSendingError += __OnLogSendingError;
                
                ValravioLogger.Log(2, "Начата отправка файла");
                sender.SendLog();
            }
            
            private void OnButtonCloseGamePressed()
            {
                ValravioLogger.Log(2, "Выход из приложения без отправки файла");
                Application.Quit();
            }
        }
    }
}
