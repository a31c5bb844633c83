/// <summary>
/// A message read from the socket: its index, opcode and UTF-8 JSON body.
/// </summary>
public class NetMessage
{
    public int Index;
    public int Opcode;
    public string JsonString;
}
