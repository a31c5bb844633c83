// Stand-in of the game server: it holds no game rules. On 127.0.0.1 one port serves both the HTTP
// calls that Config builds (GET /p16s/p16s_main/<call>.php) and the game socket of JDSocket:
// messages [int length of the rest][int index][int opcode][body], big-endian. Opcode 1 is a
// request [ushort-string func][ushort-string params], the call named func; opcode 10 is the call
// "login". Each is answered with the same index and opcode and the text of replies/<call>.json
// ("{port}" in it becomes this port), else an empty success: [1,{}] (HTTP: {}). Any other
// opcode N is answered only from replies/opN.json, or from opN-K.json where its body starts with the
// int K and that file stands; each line of such a reply is sent as one message (a push), and "{msg}"
// in it becomes the text of a chat message (opcode 17, K 2: [int channel][int channel2][ushort-string msg]).
// A call's reply is followed by the lines of replies/<call>.opN.json, each a push of opcode N (the server's news of the change
// the call made, e.g. the base's new place after moveCastle).
// A reply file holding "close" closes the socket instead (the lost connection).
// GET /patches/<path> serves the file of the patches folder beside the replies folder (the hot
// update's patch files), else 404. The server list's second server ("{port2}" in the replies) is the
// same stand-in on a second, free port, where a file in replies/2/ stands for the one in replies/ (the
// player's data on that server, e.g. a commander in a league). A file <call>.<K>.json stands for the
// call's reply from the K-th time a connection asks it on (the player's data after a change the game
// waits to hear of, e.g. a VIP level reached).
// Usage: GameServer [port, default GAME_SERVER_PORT or 7001] [replies folder]
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class GameServer
{
    public static void Main(string[] args)
    {
        int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "7001");
        string replies = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "replies");
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("game server stand-in on 127.0.0.1:" + port);
        // The server list's second server: the same stand-in on a free port ("{port2}" in the replies).
        var second = new TcpListener(IPAddress.Loopback, 0);
        second.Start();
        int port2 = ((IPEndPoint)second.LocalEndpoint).Port;
        new Thread(() => Accept(second, port, port2, replies, Path.Combine(replies, "2"))) { IsBackground = true }.Start();
        Accept(listener, port, port2, replies, replies);
    }

    static void Accept(TcpListener listener, int port, int port2, string replies, string own)
    {
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client, port, port2, replies, own)) { IsBackground = true }.Start(); // a connection its own thread: it lasts a whole session
        }
    }

    // The reply file of a call: this server's own (replies/2/ for the second), else the common one.
    static string ReplyFile(string replies, string own, string call)
    {
        string file = Path.Combine(own, call + ".json");
        return File.Exists(file) ? file : Path.Combine(replies, call + ".json");
    }

    static string Reply(string replies, string own, int port, int port2, string call, string empty, Dictionary<string, int> asked = null)
    {
        Console.WriteLine("call " + call);
        string file = ReplyFile(replies, own, call);
        if (asked != null)
        {
            asked[call] = asked.GetValueOrDefault(call) + 1;
            for (int k = 2; k <= asked[call]; k++)
                if (File.Exists(ReplyFile(replies, own, call + "." + k)))
                    file = ReplyFile(replies, own, call + "." + k);
        }
        return File.Exists(file) ? File.ReadAllText(file).Replace("{port}", port.ToString()).Replace("{port2}", port2.ToString()) : empty;
    }

    // One message: [int length of the rest][int index][int opcode][body].
    static void Send(Stream stream, int index, int opcode, string line)
    {
        byte[] body = Encoding.UTF8.GetBytes(line);
        var message = new byte[12 + body.Length];
        BinaryPrimitives.WriteInt32BigEndian(message, 8 + body.Length);
        BinaryPrimitives.WriteInt32BigEndian(message.AsSpan(4), index);
        BinaryPrimitives.WriteInt32BigEndian(message.AsSpan(8), opcode);
        body.CopyTo(message, 12);
        stream.Write(message);
    }

    static void Serve(TcpClient client, int port, int port2, string replies, string own)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                var head = new byte[4];
                stream.ReadExactly(head);
                if (Encoding.ASCII.GetString(head) == "GET ")
                {
                    var reader = new StreamReader(stream);
                    string path = reader.ReadLine().Split(' ', '?')[0];
                    while (reader.ReadLine().Length > 0) { }
                    string patch = Path.Combine(replies, "..", path.TrimStart('/'));
                    bool isPatch = path.StartsWith("/patches/");
                    if (isPatch) Console.WriteLine("get " + path);
                    byte[] body = isPatch ? (File.Exists(patch) ? File.ReadAllBytes(patch) : null)
                        : Encoding.UTF8.GetBytes(Reply(replies, own, port, port2, Path.GetFileNameWithoutExtension(path), "{}"));
                    string status = body != null ? "200 OK" : "404 Not Found";
                    body ??= Array.Empty<byte>();
                    stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
                    stream.Write(body);
                    return;
                }
                Console.WriteLine("socket on " + client.Client.LocalEndPoint);
                var asked = new Dictionary<string, int>();
                while (true)
                {
                    var frame = new byte[BinaryPrimitives.ReadInt32BigEndian(head)];
                    stream.ReadExactly(frame);
                    int opcode = BinaryPrimitives.ReadInt32BigEndian(frame.AsSpan(4));
                    string call = opcode == 1 ? Encoding.UTF8.GetString(frame, 10, BinaryPrimitives.ReadUInt16BigEndian(frame.AsSpan(8)))
                        : opcode == 10 ? "login" : "op" + opcode;
                    bool push = opcode != 1 && opcode != 10;
                    if (push && frame.Length >= 12 && File.Exists(ReplyFile(replies, own, call + "-" + BinaryPrimitives.ReadInt32BigEndian(frame.AsSpan(8)))))
                        call += "-" + BinaryPrimitives.ReadInt32BigEndian(frame.AsSpan(8));
                    string reply = Reply(replies, own, port, port2, call, push ? null : "[1,{}]", asked);
                    if (reply?.Trim() == "close")
                    {
                        Console.WriteLine("socket closed on " + call);
                        return;
                    }
                    if (push && reply != null && opcode == 17 && frame.Length >= 22)
                        reply = reply.Replace("{msg}", System.Text.Json.JsonEncodedText.Encode(Encoding.UTF8.GetString(frame, 22, BinaryPrimitives.ReadUInt16BigEndian(frame.AsSpan(20)))).ToString());
                    foreach (string line in reply == null ? [] : push ? reply.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) : [reply])
                        Send(stream, BinaryPrimitives.ReadInt32BigEndian(frame), opcode, line);
                    foreach (string file in push ? [] : Directory.GetFiles(replies, call + ".op*.json")) // the pushes that follow the call's reply
                        foreach (string line in File.ReadAllLines(ReplyFile(replies, own, Path.GetFileNameWithoutExtension(file))))
                            Send(stream, BinaryPrimitives.ReadInt32BigEndian(frame), int.Parse(Path.GetFileNameWithoutExtension(file).Substring(call.Length + 3)), line);
                    stream.ReadExactly(head);
                }
            }
            catch (IOException)
            {
                // The client closed the connection.
            }
        }
    }
}
