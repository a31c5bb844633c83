/// <summary>
/// A request for JDSocket.DoSend: the server function and its JSON parameters.
/// </summary>
public class ResultData
{
    public string key;
    public string value;
}
