/*
 * Holds SDK parameters by string key in a dictionary created on the first Set. Set overwrites an
 * existing key. Get<T> returns true only when the key exists and its value is a T; otherwise it
 * returns false with value left at default(T).
 */
using System.Collections.Generic;
using UnityEngine;

public class SdkParam
{
    Dictionary<string, object> _dict;

    public void Set(string key, object value)
    {
        if (_dict == null)
            _dict = new Dictionary<string, object>();

        if (_dict.ContainsKey(key))
        {
            _dict[key] = value;
        }
        else
            _dict.Add(key, value);
    }
    public bool Get<T>(string key, out T value)
    {
        value = default(T);
        if (_dict != null)
        {
            object v;
            if (_dict.TryGetValue(key, out v))
            {
                if (v is T)
                {
                    value = (T)v;
                    return true;
                }
                // The key exists but holds another type. The error is logged with both type names,
                // and the method returns false.
                Debug.LogError("SdkParam的值与试图访问的类型不符  key=" + key + "   value=" + v + "   type=" + typeof(T).Name + "  ==>> { " + v.GetType().Name + " }");
            }
        }
        return false;
    }
}
