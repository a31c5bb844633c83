/*
 * Builds and sends the two chat requests through the default socket's shared send buffer, both
 * under operation code 17. Each packet begins with a length, a request index from
 * BaseRpc.IncreaseIndex and the operation code, followed by a sub-type int: 2 sends a message, 1
 * requests history.
 */
using System.Text;

public class ChatSystem:Singleton<ChatSystem>
{
    /// <summary>
    /// 发送聊天
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="channel"></param>
    /// <param name="channel2"></param>
    /// <param name="mtype">聊天的类型</param>
    public void SendChat(string msg, int channel, int channel2, int mtype)
    {
        JDSocket socket = _JDSocketManager.Instance.DefaultSocket;
        int operationCode = 17;
        var buf = socket.SendBuf;
        // The buffer belongs to the socket and is reused, so it must be cleared before each write.
        buf.Clear();

        // Colour filtering runs before encoding, so the length below matches the bytes actually
        // sent.
        msg = GlobalUtils.BlockColor(msg);
        var body = Encoding.UTF8.GetBytes(msg);
        // The length counts every field after itself: index, opcode, type, two channels, a 2-byte
        // prefix, the body and mtype. A 10-byte body gives 20 + 2 + 10 + 4 = 36.
        int length = 4 + 4 + 4 + 4 + 4 + 2 + body.Length + 4;

        buf.WriteInt(length);
        buf.WriteInt(BaseRpc.IncreaseIndex());
        buf.WriteInt(operationCode);

        buf.WriteInt(2); //send type
        buf.WriteInt(channel);
        buf.WriteInt(channel2);
        buf.WriteStringUShort(body);
        buf.WriteInt(mtype);

        socket.Send(buf);
    }

    /// <summary>
    /// 获取聊天历史
    /// </summary>
    public void GetChatHistory()
    {
        JDSocket socket = _JDSocketManager.Instance.DefaultSocket;
        int operationCode = 17;
        var buf = socket.SendBuf;
        buf.Clear();

        // Covers index, opcode and the sub-type int, but not the length field itself.
        int length = 4 + 4 + 4;

        buf.WriteInt(length);
        buf.WriteInt(BaseRpc.IncreaseIndex());
        buf.WriteInt(operationCode);

        buf.WriteInt(1);

        socket.Send(buf);
    }
}
