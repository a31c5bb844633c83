using System.Security.Cryptography;
using System.Text;

public static class Util
{
    /// <summary>
    /// The MD5 of bytes as 32 lowercase hex digits.
    /// </summary>
    public static string GetMD5Str(byte[] bytes)
    {
        var sb = new StringBuilder(32);
        foreach (var b in MD5.HashData(bytes))
        {
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }
}
