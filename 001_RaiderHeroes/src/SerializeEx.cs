/// <summary>
/// Turns the stored assembly into the bytes that Assembly.Load takes. The build stores the
/// assembly as it is, so the bytes pass on unchanged.
/// </summary>
public static class SerializeEx
{
    public static byte[] ToBytes(byte[] data)
    {
        return data;
    }
}
