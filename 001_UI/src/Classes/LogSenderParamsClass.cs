/*
 * Exposes the log server port and address set in the inspector. The address text is parsed on
 * every read, and when it is not a valid IP address the getter falls back to the loopback address
 * and logs a level-1 warning.
 */
using System;
using System.Net;
using UnityEngine;

namespace Classes
{
    [Serializable]
    public class LogSenderParamsClass
    {
        public ushort LogServerPort => _logServerPort;


        public IPAddress LogServerAddress
        {
            get
            {
                if (IPAddress.TryParse(_logServerAddress, out IPAddress address))
                {
                    return address;
                }
                
                ValravioLogger.LogWarning(1,
                    "IP-адрес лог-сервера задан некорректно. Подставлен loopback адрес!");
                return IPAddress.Loopback;
            }
        }
        
        [SerializeField]
        private ushort _logServerPort = 5000;
        
        [SerializeField]
        private string _logServerAddress = "127.0.0.1";
    }
}
