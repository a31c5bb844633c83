/// <summary>
/// Returns the character count of a string; a null string throws NullReferenceException.
/// </summary>
public static class JDUtils
{
    public static int StringLength(string str)
    {
        return str.Length;
    }
}
