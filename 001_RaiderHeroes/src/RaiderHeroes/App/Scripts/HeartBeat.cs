/*
 * Watches a JDSocket connection through Update calls. After 30 seconds without traffic it sends a
 * Heartbeat message. If no reply or push resets the timer within 40 seconds of sending, it reports
 * a HeartBeat JDException to the socket.
 */
namespace RaiderHeroes.App.Scripts
{
    using UnityEngine;

    public class HeartBeat
    {
        public const int IdleTimeToSendHeartBeat = 30;
        private const int HeartBeatWaitTime = 10;
        private bool _isChecking;
        private float _time;

        public void RecvHeartBeat(JDSocket socket)
        {
            this._isChecking = false;
            this._time = 0f;
        }

        public void OnHearbeatPush(JDSocket socket)
        {
            this._isChecking = false;
            this._time = 0f;
        }

        public void SendHeartBeat(JDSocket socket)
        {
            this.DoSendHeartBeart(socket);
            this._isChecking = true;
            this._time = 0f;
        }

        private void DoSendHeartBeart(JDSocket socket)
        {
            ResultData heartbeat = new ResultData();
            heartbeat.key = "Heartbeat";
            socket.DoSend(heartbeat, null, null, socket.JdController);
        }

        public void OnApplicationPause(bool pause)
        {
            // Jumping to 30 makes the next Update send a heartbeat at once; if one was already
            // pending, failure is then about 10 seconds away. The pause flag itself is not read.
            this._time = 30f;
        }

        public void Update(JDSocket socket)
        {
            if (this._time >= 30f)
            {
                if (this._isChecking)
                {
                    if (this._time > 40f)
                    {
                        socket.OnRecv(new JDException(JDException.TriggerType.HeartBeat));
                    }
                }
                else
                {
                    this.SendHeartBeat(socket);
                }
            }
            this._time += Time.deltaTime;
        }
    }
}
