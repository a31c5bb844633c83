using System;

/// <summary>
/// Hands the server's messages that are not replies to a request to the game: the login reply
/// (opcode 10), chat (opcode 17) and every other opcode as a push.
/// </summary>
public static class MessageHandler
{
    public const int LoginOpcode = 10;
    public const int ChatOpcode = 17;

    public static Action<JDSocket, NetMessage> OnLogin;
    public static Action<string> OnChat;
    public static Action<int, string> OnPush;

    public static void Handle(JDSocket socket, NetMessage message)
    {
        if (message.Opcode == LoginOpcode)
        {
            if (OnLogin != null)
                OnLogin(socket, message);
        }
        else if (message.Opcode == ChatOpcode)
        {
            if (OnChat != null)
                OnChat(message.JsonString);
        }
        else if (OnPush != null)
        {
            OnPush(message.Opcode, message.JsonString);
        }
    }

    public static void Clear()
    {
        OnLogin = null;
        OnChat = null;
        OnPush = null;
    }
}
