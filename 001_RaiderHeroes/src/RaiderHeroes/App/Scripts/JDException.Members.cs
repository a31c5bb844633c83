namespace RaiderHeroes.App.Scripts
{
    using System.Net.Sockets;

    public enum JDExceptionType
    {
        Execute,
        Underlying,
        Disconnected
    }

    public partial class JDException
    {
        /// <summary>
        /// Underlying when a SocketException lies beneath; Disconnected when the heartbeat went
        /// unanswered or the connect was given up; Execute otherwise.
        /// </summary>
        public JDExceptionType Type
        {
            get
            {
                if (GetBaseSocketException(out _))
                {
                    return JDExceptionType.Underlying;
                }
                if (triggerType == TriggerType.HeartBeat || triggerType == TriggerType.GiveUpConnect)
                {
                    return JDExceptionType.Disconnected;
                }
                return JDExceptionType.Execute;
            }
        }

        /// <summary>
        /// The error of the underlying SocketException, or Success when there is none.
        /// </summary>
        public SocketError ErrorCode => GetBaseSocketException(out var e) ? e.SocketErrorCode : SocketError.Success;

        public string ErrorMessage => Message;
    }
}
