namespace RaiderHeroes.App.Scripts
{
    using Protocols;
    using Protocols.PlatformSdk;
    using System;
    using System.Net.Sockets;
    using UnityEngine;

    public class JDDefaultExceptionHandle
    {
        private static bool _hasInited;
        private static _AlertError _alert;
        private static IPlatform _platform;
        private static Func<string> _getServerInfo;
        private static Func<string> _getVersion;
        private static Action _handler;
        private static Func<string> _getUid;

        public static void Init(Action handler, IPlatform platform, Func<string> getServerInfo, Func<string> getVersion, Func<string> getUid)
        {          
        }

        public static void Clear()
        {
            // Only the handler and flag are reset; the platform and getter delegates stay stored.
            if (_hasInited)
            {
                _handler = null;
                _hasInited = false;
            }
        }

        public static void ShowExceptionAlert(Exception e, string extraMsg = null)
        {
        }

        /// <summary>
        /// Signature matches Application.logMessageReceived: condition, stack trace, log type.
        /// </summary>
        private static void ApplicationOnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
        }

        internal static void ShowAlert(string condition, string stackTrace)
        {
        }
    }
}
