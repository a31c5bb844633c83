/*
 * Shows an error alert for exceptions. Once Init has run, each Exception-type log message Unity
 * reports, and each exception passed to ShowExceptionAlert, opens an AlertError prefab. The alert
 * shows the message plus the server, version and uid strings from Init's callbacks. Init may be
 * called again to replace the callbacks.
 */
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

        /// <summary>
        /// From here on, exceptions that reach the log are shown in an error alert whose OK runs
        /// handler.
        /// </summary>
        public static void Init(Action handler, IPlatform platform, Func<string> getServerInfo, Func<string> getVersion, Func<string> getUid)
        {          
            _handler = handler;
            _platform = platform;
            _getServerInfo = getServerInfo;
            _getVersion = getVersion;
            _getUid = getUid;
            if (!_hasInited)
            {
                _hasInited = true;
                // Removing before adding keeps the handler registered once, even when Init runs
                // again after Clear.
                Application.logMessageReceived -= ApplicationOnLogMessageReceived;
                Application.logMessageReceived += ApplicationOnLogMessageReceived;
            }
        }

        public static void Clear()
        {
            if (_hasInited)
            {
                // Clear resets only the OK handler and the flag; the other callbacks keep their
                // values.
                _handler = null;
                _hasInited = false;
            }
        }

        public static void ShowExceptionAlert(Exception e, string extraMsg = null)
        {
            // With extraMsg, the alert text is extraMsg, a line break, then the exception message.
            ShowAlert(extraMsg == null ? e.Message : extraMsg + "\n" + e.Message, e.StackTrace);
        }

        private static void ApplicationOnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                ShowAlert(condition, stackTrace);
            }
        }

        /// <summary>
        /// One error alert at a time, with the server, version and uid.
        /// </summary>
        internal static void ShowAlert(string condition, string stackTrace)
        {
            // Once an alert has been made, later conditions are dropped rather than queued.
            if (_alert != null)
            {
                return;
            }
            // Init must have run first, as the three callbacks are called without a null check.
            string msg = $"{condition}\n{_getServerInfo()} {_getVersion()} {_getUid()}";
            _alert = JDResources.LoadInstance<GameObject>("AlertError").GetComponent<_AlertError>();
            _alert.SetText(msg);
            _alert.SetButton("Btn_Ok", "OK", _handler);
        }
    }
}
