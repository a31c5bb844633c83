using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Socket to the game server. Every message, both ways, is [int length of the rest][int index]
/// [int opcode][body], big-endian, as LoginHelper and ChatSystem write them. A request made by
/// DoSend has opcode RpcOpcode and the body [ushort-string func][ushort-string params]; its reply
/// comes back with the same index and opcode and a JSON body whose element 0 is the result code.
/// Other messages go to MessageHandler. The receive thread only queues; NetReceiveThreadHandle,
/// called by _JDSocketManager every frame, delivers them, so callbacks run on the main thread.
/// </summary>
public class JDSocket
{
    public const int RpcOpcode = 1;

    private Socket _socket;
    private JDException _error;
    private readonly HeartBeat _heartBeat = new HeartBeat();
    private readonly ConcurrentQueue<Action> _mainThreadActions = new ConcurrentQueue<Action>();
    private readonly Dictionary<int, Action<JDSocket, string>> _callbacks = new Dictionary<int, Action<JDSocket, string>>();

    public string Host { get; private set; }
    public int Port { get; private set; }
    public bool Connected { get { return _socket != null; } }
    public string ErrCode { get; private set; }
    public ByteArray SendBuf { get; } = new ByteArray();
    public int Index { get; set; }

    /// <summary>
    /// The controller handed to DoSend; this socket does not use it.
    /// </summary>
    public object JdController { get; set; }

    /// <summary>
    /// Connects at once; the callbacks run before this returns.
    /// </summary>
    public void ConnectSocket(string host, int port, Action onConnected, Action<JDException> onConnectFailed)
    {
        try
        {
            Open(host, port);
        }
        catch (Exception e)
        {
            onConnectFailed(e.RaiseToJDException(JDException.TriggerType.Connect, e.Message));
            return;
        }
        onConnected();
    }

    /// <summary>
    /// Connects without callbacks; a failure is raised by the next NetReceiveThreadHandle.
    /// </summary>
    public void ReconnectSocket(string host, int port)
    {
        try
        {
            Open(host, port);
        }
        catch (Exception e)
        {
            OnRecv(e.RaiseToJDException(JDException.TriggerType.Reconnect, e.Message));
        }
    }

    private void Open(string host, int port)
    {
        Host = host;
        Port = port;
        var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        socket.Connect(host, port);
        _socket = socket;
        ErrCode = null;
        new Thread(() => Receive(socket)) { IsBackground = true }.Start();
    }

    private void Receive(Socket socket)
    {
        try
        {
            var stream = new NetworkStream(socket);
            var head = new byte[4];
            while (true)
            {
                stream.ReadExactly(head);
                var frame = new byte[BinaryPrimitives.ReadInt32BigEndian(head)];
                stream.ReadExactly(frame);
                var message = new NetMessage
                {
                    Index = BinaryPrimitives.ReadInt32BigEndian(frame),
                    Opcode = BinaryPrimitives.ReadInt32BigEndian(frame.AsSpan(4)),
                    JsonString = Encoding.UTF8.GetString(frame, 8, frame.Length - 8)
                };
                RunInMainThread(() => Dispatch(message));
            }
        }
        catch (Exception e)
        {
            // A socket closed by Close is not an error; one that the server closed is Disconnecting.
            if (_socket == socket)
            {
                if (e is System.IO.EndOfStreamException)
                {
                    e = new SocketException((int)SocketError.Disconnecting);
                }
                OnRecv(e.RaiseToJDException(JDException.TriggerType.Receive, e.Message));
            }
        }
    }

    private void Dispatch(NetMessage message)
    {
        _heartBeat.RecvHeartBeat(this);
        if (message.Opcode != RpcOpcode)
        {
            MessageHandler.Handle(this, message);
            return;
        }
        Action<JDSocket, string> callback;
        if (_callbacks.Remove(message.Index, out callback) && callback != null)
        {
            callback(this, message.JsonString);
        }
    }

    /// <summary>
    /// Delivers the received messages and queued actions, then raises a pending error.
    /// </summary>
    public void NetReceiveThreadHandle()
    {
        Action action;
        while (_mainThreadActions.TryDequeue(out action))
        {
            action();
        }
        if (Connected)
        {
            _heartBeat.Update(this);
        }
        var error = _error;
        if (error != null)
        {
            _error = null;
            ErrCode = error.Message;
            throw error;
        }
    }

    public void RunInMainThread(Action action)
    {
        _mainThreadActions.Enqueue(action);
    }

    public void OnRecv(JDException exception)
    {
        _error = exception;
    }

    public void HandleJDException(JDException exception)
    {
        OnRecv(exception);
    }

    public void Send(ByteArray buf)
    {
        try
        {
            _socket.Send(buf.Buffer, 0, buf.Length, SocketFlags.None);
        }
        catch (Exception e)
        {
            OnRecv(e.RaiseToJDException(JDException.TriggerType.Send, e.Message));
        }
    }

    /// <summary>
    /// Sends data.key as the function and data.value as its JSON parameters; callback gets the
    /// reply. errorCallback and controller are not used: a send failure is raised by
    /// NetReceiveThreadHandle.
    /// </summary>
    public void DoSend(ResultData data, Action<JDSocket, string> callback, Action<JDException> errorCallback, object controller)
    {
        int index = ++Index;
        _callbacks[index] = callback;
        byte[] func = Encoding.UTF8.GetBytes(data.key);
        byte[] param = Encoding.UTF8.GetBytes(data.value ?? "");
        SendBuf.Clear();
        SendBuf.WriteInt(4 + 4 + 2 + func.Length + 2 + param.Length);
        SendBuf.WriteInt(index);
        SendBuf.WriteInt(RpcOpcode);
        SendBuf.WriteStringUShort(func);
        SendBuf.WriteStringUShort(param);
        Send(SendBuf);
    }

    /// <summary>
    /// Restarts the message index; replies still awaited are dropped.
    /// </summary>
    public void Reset(int index)
    {
        Index = index;
        _callbacks.Clear();
    }

    public void XTrace(string message)
    {
        Debug.Log(message);
    }

    public void Close()
    {
        var socket = _socket;
        _socket = null;
        if (socket != null)
        {
            socket.Close();
        }
    }
}
