using System;

namespace Shared.Messaging {
    /// <summary>
    /// Логгер, в который пишут Packer и обертки клиента и сервера
    /// </summary>
    public interface ILogger {
        void LogWarning(string message);
        void LogError(string message);
        void LogError(Exception exception, string message);
    }
}
