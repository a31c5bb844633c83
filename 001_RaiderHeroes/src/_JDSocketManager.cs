/*
 * Owns two game sockets: a main one for the first connection and a spare one for reconnecting,
 * with DefaultSocket pointing at whichever is live. Update pumps received data on DefaultSocket
 * while it is connected, and on the spare every frame. Errors go through HandleJDException, which
 * treats any error before the first successful connect as a connect failure and otherwise starts a
 * reconnect or asks the player to log in again. When the spare reports connected during a
 * reconnect, it becomes DefaultSocket and the afterReconnected callback from RegisiterInterface
 * runs. ConnectSocket starts the first connection.
 */
using System;
using System.Net.Sockets;
using UnityEngine;


/// <summary>
/// 通讯管理
/// 主socket失败时，启动重连socket
/// 
/// 1) 断网后重连
///     成功   ---- 判定会话有效，则尝试socket_2，切换socket及关闭socket1
///     失败   ---- 切换到idle状态
///     
/// 2) 重连过程中，不可新建session
/// 3) 结束socket会话
/// 4) 切换socket时，idle一个闲置socket并新建一个闲置socket
/// 
/// 协议类型
/// 1.核心点：SOCKET相关的类完全区分开来
/// 2.各种异常处理，需要加上try catch，避免unity进程异常卡死现象
/// </summary>
public class _JDSocketManager : MonoBehaviour
{
    private static _JDSocketManager _instance;

    /// <summary>
    /// 主socket
    /// </summary>
    private JDSocket _mainSocket;

    /// <summary>
    /// 断线重连临时创建的socket
    /// </summary>
    private JDSocket _reconnectSocket;

    // 重连最大尝试次数
    public const int MaxReconnectCount = 2;
    /// <summary>
    /// Name of the alert loading shown when the reconnect network loading is already listed.
    /// </summary>
    public const string SocketLoadingAlertName = "ReconnectLoading";

    //客户端登录游戏服务器的经过
    //1.（DESTRUCTION）客户端初始化(登陆界面时可输主服ID，但uid最后必须确认为游戏服服务器scode之下)
    //2.get altas set
    //3.connect to socket with altasSets data get
    //4.login game server
    //
    //重连经过：
    //    1.再一次调用连接altasSets (需要关闭自动重连，不然出现不必要的自动登录行为)
    //        1）缓存“账户登陆时间”以比较账户是不是在altasSets发送请求的时候过期了
    //    2.关闭当前主socket
    //    3.socket创建成功->链接取回的游戏服
    //    4.登录游戏服

    /// <summary>
    /// 用户点退出时，不自动登陆游戏
    /// </summary>
    private System.Action _logout;

    /// <summary>
    /// 游戏服数据请求成功。客户端访问游戏赋数据初始化完成
    /// </summary>
    private System.Action _afterReconnected;
    private System.Action _onConnected;
    private System.Action<string> _onConnectFailed;
    /// <summary>
    /// False until the first connect succeeds. While it is false, socket errors go to the
    /// connect-failure callback instead of reconnect handling.
    /// </summary>
    private bool _connectedOnce;
    /// <summary>
    /// Counts attempts since the last success. A value above 0 also tells Update that a connected
    /// spare means a reconnect has finished.
    /// </summary>
    private int _reconnectCount = 0;

    public static _JDSocketManager Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    /// <summary>
    /// Null until the first connect succeeds, then the main socket, and after a reconnect the
    /// spare.
    /// </summary>
    public JDSocket DefaultSocket { get; private set; }

    void Awake()
    {
        // Only the first instance creates sockets. A later one keeps null sockets, which Update,
        // OnApplicationQuit and OnDestroy check for.
        if (_instance == null)
        {
            _instance = this;
            _mainSocket = new JDSocket();
            _reconnectSocket = new JDSocket();
        }
    }

    void OnApplicationQuit()
    {
        if (_mainSocket != null && _mainSocket.Connected)
        {
            _mainSocket.Close();
        }
    }

    void CreateIdleSockets()
    {
        _reconnectSocket = new JDSocket();
    }

    public void Update()
    {
        if (DefaultSocket != null && DefaultSocket.Connected == true)
        {
            try
            {
                // Errors thrown while reading arrive here as JDException and go through
                // HandleJDException.
                DefaultSocket.NetReceiveThreadHandle();
            }
            catch (JDException jdException)
            {
                HandleJDException(jdException);
            }
        }

        if (_reconnectSocket != null)
        {
            try
            {
                // The spare is pumped every frame, whether or not a reconnect is underway.
                _reconnectSocket.NetReceiveThreadHandle();
                // 重连成功: the reconnect socket becomes the default one, and the game logs in again.
                if (_reconnectCount > 0 && _reconnectSocket.Connected)
                {
                    _reconnectCount = 0;
                    // Switching is skipped when the spare is already DefaultSocket from an earlier
                    // reconnect.
                    if (DefaultSocket != _reconnectSocket)
                    {
                        SwitchSocket();
                    }
                    _NetworkLoading.Instance.Hide(Constant.NetworkLoadingIndex_Reconnect);
                    OnReconnected();
                }
            }
            catch (JDException jdException)
            {
                //如果是重接的socket出错，有出错机制
                if (IsVoluntarySocketException(jdException.ErrorCode))
                {
                    // A Disconnecting code from the spare ends this attempt: it is logged, then
                    // handled like any other error through OnReconnectFailed.
                    ExitReconnectProcess("OnReconnectFailed close connect");
                    OnReconnectFailed(jdException);
                }
                else
                {
                    HandleJDException(jdException);
                }
            }
        }
    }

    public void OnApplicationPause(bool pause)
    {
        if (!pause && _reconnectSocket != null)
        {
            var idSocket = _reconnectSocket;
            var errCode = idSocket.ErrCode;
            
            // On resume, an error code left on a connected spare is shown to the player as an
            // alert.
            if (idSocket.Connected && !string.IsNullOrEmpty(errCode))
            {
                _AlertBase.SelectAlert("Network reconnect faild", errCode, "OK", null);
            }
        }
    }

    /// <summary>
    /// Closes both sockets and starts over with fresh ones, as before the first connect.
    /// </summary>
    public void ClearAllSockets()
    {
        _mainSocket.Close();
        _reconnectSocket.Close();
        _mainSocket = new JDSocket();
        // The spare is closed above because CreateIdleSockets only replaces the reference.
        CreateIdleSockets();
        DefaultSocket = null;
        _connectedOnce = false;
        _reconnectCount = 0;
    }

    public void RegisiterInterface(System.Action logout, System.Action afterReconnected)
    {
        _logout = logout;
        _afterReconnected = afterReconnected;
    }

    private void HandleJDException(JDException jdException)
    {
        HMSG.LogEx("--- handle jd exception begin");

        // Before any successful connect there is nothing to reconnect to, so the error is reported
        // to the ConnectSocket caller instead.
        if (!_connectedOnce)
        {
            OnDefaultConnectFailed(jdException);
            return;
        }

        switch (jdException.Type)
        {
            //executable exception
            case JDExceptionType.Execute:

                HMSG.Log("JDSocketManager handle execute exception: ");
                HMSG.Log(jdException.ToString());
                HMSG.Log(jdException.Message);
                // Execute errors reconnect only for the Disconnecting code, while Underlying
                // errors always try.
                if (IsVoluntarySocketException(jdException.ErrorCode))
                {
                    TryStartReconnect();
                }
                break;

            //Underlying exception
            case JDExceptionType.Underlying:

                HMSG.Log("JDSocketManager handle execute exception: ");
                HMSG.Log(jdException.ToString());
                HMSG.Log(jdException.Message);
                TryStartReconnect();
                break;

            //disconnected
            case JDExceptionType.Disconnected:

                var fsm = FSMSystem.GetFSM("Login");
                var curStateName = fsm.GetStateName(fsm.currentState);
                var loginFailedStateName = typeof(_LoginState_ConnectFailed).Name;

                // No prompt appears while the Login state machine already sits in
                // _LoginState_ConnectFailed. Otherwise, OK moves the connection to the game proxy
                // and Cancel runs the logout callback from RegisiterInterface.
                if (curStateName != loginFailedStateName)
                {
                    _AlertBase.SelectAlert("Network disconnected", "Login again?", "OK", "Cancel", () =>
                        {
                            _ConnectManager.Instance.ToState(_ConnectManager.SIType.Proxy_Game, null, true);
                        }, () =>
                        {
                            _logout();
                        }, 9999999999999);
                }
                
                break;

            //default
            default:
                break;
        }

        HMSG.LogEx("--- handle jd exception finish");
    }

    private void TryStartReconnect()
    {
        HMSG.LogEx("jd try reconnect...");

        // Caps attempts at MaxReconnectCount. Calls one and two start a reconnect; the third
        // resets the count to 0 and does nothing, so a fourth would start over.
        if (_reconnectCount >= MaxReconnectCount)
        {
            _reconnectCount = 0;
            return;
        }

        ++_reconnectCount;
        // The current socket is closed before the spare connects to the host and port stored on
        // _mainSocket.
        DefaultSocket.Close();
        _reconnectSocket.ReconnectSocket(_mainSocket.Host, _mainSocket.Port);

        var delayTime = 15f;
        //一开始4秒内检查重连不成功直接显示重连按钮
        _Scheduler.Instance.PerformWithDelay(2.5f, delegate ()
        {
            // After 2.5 s, if the spare has not connected, the intro video is removed and the city
            // controller is told a reconnect is running.
            if (!_reconnectSocket.Connected)
            {
                _StartAnimationIntroVideo.Instance.DestroyGameObject();
                CityController.Instance.OnReconnect();
                delayTime = 15f - 4f;
            }
        });

        // Shows the reconnect network loading for 15 s, or, when it is already listed, an alert
        // loading named SocketLoadingAlertName instead.
        if (!_NetworkLoading.Instance.ContainIndex(Constant.NetworkLoadingIndex_Reconnect))
        {
            _NetworkLoading.Instance.Show(Constant.NetworkLoadingIndex_Reconnect, delayTime);
        }
        else
        {
            _AlertLoading.Instance.Show(_JDSocketManager.SocketLoadingAlertName, "Reconnect...", delayTime, null);

        }
    }

    public void ConnectSocket(string host, int port, System.Action onConnected, System.Action<string> onConnectFailed)
    {
        if (_mainSocket == null)
        {
            _mainSocket = new JDSocket();
        }

        _onConnected = onConnected;
        _onConnectFailed = onConnectFailed;

        // The callbacks are stored before the connect starts, since the socket reports back
        // through OnDefaultConnected or OnDefaultConnectFailed.
        _mainSocket.ConnectSocket(host, port, OnDefaultConnected, OnDefaultConnectFailed);
    }

    private void OnDefaultConnected()
    {
        _connectedOnce = true;
        DefaultSocket = _mainSocket;
        if (_onConnected != null)
        {
            _onConnected();
            // Both callbacks are cleared after the success callback runs, so a later failure does
            // not reach this caller.
            ClearConnectCallbacks();
        }
    }

    private void OnDefaultConnectFailed(JDException jdException)
    {
        if (_onConnectFailed != null)
        {
            // Only the error message text is passed on, and both callbacks are then cleared.
            _onConnectFailed(jdException.ErrorMessage);
            ClearConnectCallbacks();
        }
    }

    private void ClearConnectCallbacks()
    {
        _onConnected = null;
        _onConnectFailed = null;
    }

    /// <summary>
    /// 主socket异常处理
    /// </summary>
    private void StartReconnectProcess()
    {

        // Before reconnecting, hides any hot update or package update progress, along with the hot
        // update dialog.
        if (_NetworkLoading.Instance.ContainIndex(Constant.NetworkLoadingIndex_HotUpdate))
        {
            _NetworkLoading.Instance.Hide(Constant.NetworkLoadingIndex_HotUpdate);
            _DialogHotUpdate.Instance.Hide();
        }

        if (_NetworkLoading.Instance.ContainIndex(Constant.NetworkLoadingIndex_PackageUpdrade))
        {
            _NetworkLoading.Instance.Hide(Constant.NetworkLoadingIndex_PackageUpdrade);
        }

        _NetworkLoading.Instance.Hide(Constant.NetworkLoadingIndex_Reconnect);

        // 当没有通讯alert的时候才重连
        if (_AlertManager.CheckShowing("LoadingAlert").Count == 0)
        {
            ReconnectSocket();
        }
    }

    /// <summary>
    /// 重连
    /// </summary>
    private void ReconnectSocket()
    {
        //创建重连socket
        _reconnectSocket.ReconnectSocket(_mainSocket.Host, _mainSocket.Port);

        _reconnectSocket.XTrace("Start autoReconnect create Socket and REQUEST altas");
    }

    private void OnReconnected()
    {
        if (_afterReconnected != null)
        {
            _afterReconnected();
        }
    }

    private void OnReconnectFailed(JDException jdException)
    {
        // Writes the time since startup into InGameFpsShow.FPS before the failure is handled.
        InGameFpsShow.FPS = Time.realtimeSinceStartup.ToString();


        ExitReconnectProcess("重连失败");

        // The failure goes back through HandleJDException, which may start another attempt while
        // the count allows.
        HandleJDException(jdException);
    }

    private void ExitReconnectProcess(string msg)
    {

        HMSG.Log(msg);
    }

    //自动关闭，主动关闭，
    private bool IsVoluntarySocketException(System.Net.Sockets.SocketError socketErrorCode)
    {
        // Only SocketError.Disconnecting counts; every other code is handled as an unexpected
        // error.
        return socketErrorCode == SocketError.Disconnecting;
    }

    /// <summary>
    /// 切换socket
    /// </summary>
    private void SwitchSocket()
    {
        var oldSocket = DefaultSocket;
        DefaultSocket = _reconnectSocket;
        // The old socket is closed after DefaultSocket moves. _mainSocket is left as it is, so
        // later reconnects still read Host and Port from it.
        oldSocket.Close();

        //切换socket后，socket序号重置，确保一致
        DefaultSocket.Reset(0);
    }

    public void Reset()
    {
    }

    void OnDestroy()
    {
        // Closes both sockets when this object goes away; the null checks cover an instance whose
        // Awake created none.
        _mainSocket?.Close();
        _reconnectSocket?.Close();
    }
}
