using LitJson;

/// <summary>
/// 协议参数。An RPC's parameters go to the server as one JSON array, in call order.
/// </summary>
public static class Json
{
    /// <summary>
    /// E.g. ToJsonString(1, "a", new List&lt;int&gt; { 2, 3 }) gives [1,"a",[2,3]]; no args give [].
    /// </summary>
    public static string ToJsonString(params object[] args)
    {
        return JsonMapper.ToJson(args);
    }
}
