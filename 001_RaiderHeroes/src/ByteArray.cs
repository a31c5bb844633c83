using System.Buffers.Binary;
using System.IO;

/// <summary>
/// Buffer a socket message is written into before JDSocket.Send; numbers are big-endian.
/// </summary>
public class ByteArray
{
    private readonly MemoryStream _stream = new MemoryStream();

    public byte[] Buffer { get { return _stream.GetBuffer(); } }
    public int Length { get { return (int)_stream.Length; } }

    public void Clear()
    {
        _stream.SetLength(0);
    }

    public void WriteInt(int value)
    {
        var bytes = new byte[4];
        BinaryPrimitives.WriteInt32BigEndian(bytes, value);
        _stream.Write(bytes, 0, 4);
    }

    /// <summary>
    /// Writes the length as a ushort, then the bytes.
    /// </summary>
    public void WriteStringUShort(byte[] bytes)
    {
        var head = new byte[2];
        BinaryPrimitives.WriteUInt16BigEndian(head, (ushort)bytes.Length);
        _stream.Write(head, 0, 2);
        _stream.Write(bytes, 0, bytes.Length);
    }
}
