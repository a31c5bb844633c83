/*
 * An exception carrying a TriggerType set at construction. GetBaseSocketException walks the
 * InnerException chain and reports the first SocketException found.
 */
namespace RaiderHeroes.App.Scripts
{
    using System;
    using System.Net.Sockets;
    using UnityEngine;

    public partial class JDException : Exception
    {
        public JDException(TriggerType trigger)
        {
            this.triggerType = trigger;
        }

        public JDException(TriggerType trigger, string message) : base(message)
        {
            this.triggerType = trigger;
        }

        public JDException(TriggerType trigger, string message, Exception innerException) : base(message, innerException)
        {
            this.triggerType = trigger;
        }

        public bool GetBaseSocketException(out SocketException socketEcp)
        {
            Exception innerException = this;
            // A JDException wrapping an IOException that wraps a SocketException finds it two
            // steps down; a chain without one gives false and null.
            while (!(innerException is SocketException) && (innerException.InnerException != null))
            {
                innerException = innerException.InnerException;
            }
            socketEcp = innerException as SocketException;
            return socketEcp != null;
        }

        public TriggerType triggerType { get; private set; }

        public enum TriggerType
        {
            Default,
            Connect,
            GiveUpConnect,
            Receive,
            Send,
            HeartBeat,
            Reconnect,
            ExitWithConfirm,
            ExitImmediately,
            ReloginFailed
        }
    }
}
