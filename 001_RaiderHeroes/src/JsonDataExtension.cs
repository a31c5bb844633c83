using LitJson;

public static class JsonDataExtension
{
    // LitJson's JsonData has ContainsKey but no HasKey: true when data is an object holding key.
    public static bool HasKey(this JsonData data, string key)
    {
        return data.IsObject && data.ContainsKey(key);
    }
}
