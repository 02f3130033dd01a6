using System;
using System.IO;

namespace Classes
{
    /// <summary>
    /// Обёртка для статического метода чтения файла логов в массив байтов.
    /// Считывает до 1МБ "хвоста" файла
    /// </summary>
    public abstract class LogFileReader
    {
        /// <summary>
        /// Считывает 1 мб хвоста файла формата AppPath/Applitaion.dataPath/log.txt и помещает в <B>fileData</B>.
        /// Метод обёрнут в try-catch, метод возвращает <B>false</B> при ошибке.
        /// <EM>У логгера нельзя вызывать запись в файл во время вызова этого метода, иначе будет ошибка доступа
        /// к закрытому файлу!</EM>
        /// </summary>
        /// <param name="fileData">Массив, в который будут перемещены прочитанные байты</param>
        public static bool TryReadLogFile(out byte[] fileData)
        {
            string logFilePath = ValravioLogger.Instance.LogFilePath;
            // On any failure fileData stays an empty array, never null.
            fileData = Array.Empty<byte>();

            try
            {
                using FileStream fileStream = File.Open(
                    logFilePath, 
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.Read);
                
                var fileLength = fileStream.Length;
                // Seeks to the last 1 MiB, or to the start when the file is smaller. For example,
                // a 3 MiB file is read from byte 2097152.
                fileStream.Position = Math.Max(0, fileLength - (1024 * 1024 * 1));

                fileData = new byte[fileLength - fileStream.Position];
                
                // A single Read is not guaranteed to fill the buffer; a short read is reported as
                // a failure rather than retried.
                int readCount = fileStream.Read(fileData, 0, fileData.Length);

                if (readCount != fileData.Length)
                {
                    ValravioLogger.LogError(0, "Не удалось корректно выполнить считывание файла логов. " +
                        $"Считано {readCount} байт при размере файла {fileLength} байт");
                    return false;
                }
            }
            catch (Exception e)
            {
                ValravioLogger.LogError(0, 
                    $"При считывании файла логов произошла критическая ошибка. Текст: {e.Message}");
                return false;
            }

            return true;
        }
    }
}
