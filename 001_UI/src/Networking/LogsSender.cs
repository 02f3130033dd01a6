using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Classes;

namespace Networking
{
    /// <summary>
    /// Отправляет хвост файла логов (до 1 МБ) на лог-сервер, адрес которого задан в
    /// Diagnostics.LogSenderParams: POST http://адрес:порт/logs, тело - байты файла.
    /// Ровно одно из событий LogSent/LogSendingError вызывается в потоке, начавшем отправку.
    /// </summary>
    public class LogsSender
    {
        public event Action LogSent;
        public event Action LogSendingError;

        private readonly float _timeoutSeconds;

        public LogsSender(float timeoutSeconds)
        {
            _timeoutSeconds = timeoutSeconds;
        }

        public void SendLog()
        {
            _ = SendLogAsync();
        }

        private async Task SendLogAsync()
        {
            bool isSent;
            // Файл читается до начала отправки, пока логгер не пишет в него из этого потока.
            if (!LogFileReader.TryReadLogFile(out byte[] fileData))
            {
                LogSendingError?.Invoke();
                return;
            }

            LogSenderParamsClass logSenderParams = Diagnostics.Instance.LogSenderParams;
            var uri = new UriBuilder("http", logSenderParams.LogServerAddress.ToString(),
                logSenderParams.LogServerPort, "logs").Uri;
            try
            {
                using var httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(_timeoutSeconds) };
                using var content = new ByteArrayContent(fileData);
                using HttpResponseMessage response = await httpClient.PostAsync(uri, content);
                isSent = response.IsSuccessStatusCode;
                if (!isSent)
                {
                    ValravioLogger.LogError(0, $"Лог-сервер ответил кодом {(int) response.StatusCode}");
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                ValravioLogger.LogError(0, $"Ошибка отправки логов: {e.Message}");
                isSent = false;
            }

            if (isSent)
            {
                LogSent?.Invoke();
            }
            else
            {
                LogSendingError?.Invoke();
            }
        }
    }
}
