/*
 * Caches the getServerInfoOpen reply; Info lazily creates an empty P_ServerInfoOpen, so readers
 * get an object instead of null before the first reply or after a null reply.
 */
using System;

public class ServerInfoOpen : Singleton<ServerInfoOpen>
{
    P_ServerInfoOpen _info;
    public P_ServerInfoOpen Info
    {
        get
        {
            if(_info == null)
            {
                _info = new P_ServerInfoOpen();
            }
            return _info;
        }
        private set
        {
            _info = value;
        }
    }

    public void Refresh(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_ServerInfoOpen>("getServerInfoOpen", null, (data) => {
            _info = data;

            if (callback != null)
            {
                callback();
            }
        });
    }
}
