/*
 * Holds the player's server-side string flags in a local dictionary. Init loads every key and
 * value, hands the daily notice flag to PromptInfo, then runs the callback. The getters read the
 * dictionary, so Init has to have finished first. Writes go to the server, and the dictionary
 * changes only inside the reply callback, so a read straight after a write still sees the old
 * value.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class PlayerFlagsInfo : Singleton<PlayerFlagsInfo>
{
    Dictionary<string, string> PlayerFlags;
    public const string FlightRebelRedPoint = "FlightRebelRedPoint";
    public const string FlightRebelFirst = "FlightRebelFirst";
    public const string DailyNotice = "DailyNotice";
    public const string AutoKillPirate = "KillPirate";
    public const string ShareFleetDeadLine = "ShareFleetDeadLine";
    public const string CanBreakChipQua = "CanBreakChipQua_";
    public const string FissionQuickInstallNeedTip = "FissionQuickInstallNeedTip";

    public const string CanBreakGildingType = "CanBreakGildingType_";

    public static readonly string[] FlightRebelMonsterType = new string[] { "801cur_lv", "802cur_lv", "803cur_lv", "804cur_lv", "805cur_lv" }; 

    public void Init(Action callback)
    {
        Rpc.SendWithTouchBlocking<List<TorneVexStatusInfoItem>>("getTorneVexStatusInfo", null, (List<TorneVexStatusInfoItem> data) =>
        {
            PlayerFlags = new Dictionary<string, string>();
            for (int i = 0; i < data.Count; ++i)
            {
                // A key repeated in the server list makes Add throw.
                PlayerFlags.Add(data[i].status_key, data[i].status_value);
            }
            // A missing daily notice flag is passed as an empty string, not the usual default of
            // "1".
            Singleton<PromptInfo>.Instance.Init(GetFlagValue(DailyNotice, string.Empty));
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Absent keys yield defaultValue, which is "1" unless the caller gives another.
    /// </summary>
    public string GetFlagValue(string key, string defaultValue = "1")
    {
        if (PlayerFlags.ContainsKey(key))
        {
            return PlayerFlags[key];
        }
        return defaultValue;
    }

    public int GetFlagInt(string key, int defaultValue = 1)
    {
        if (PlayerFlags.ContainsKey(key))
        {
            // Stored values go through int.Parse, so a value that is not an integer throws.
            return int.Parse(PlayerFlags[key]);
        }
        return defaultValue;
    }

    /// <summary>
    /// Throws if the key already exists locally. SetFlagValue requires the key to exist, and
    /// AddOrUpdateKey accepts either case.
    /// </summary>
    public void AddKey(string key, string value = "1", Action callback = null)
    {
        if (PlayerFlags.ContainsKey(key))
        {
            throw new Exception("The key already exists and does not need to be created, key = " + key + " ,value = " + PlayerFlags[key]);
        }
        SetDictionary(key, value, callback);
    }

    public void SetFlagValue(string key, string value, Action callback = null)
    {
        if (PlayerFlags.ContainsKey(key))
        {
            SetDictionary(key, value, callback);
        }
        else
        {
            throw new Exception("This key does not exist, please create it first, key = " + key);
        }
    }

    public void AddOrUpdateKey(string key, string value, Action callback = null)
    {
        SetDictionary(key, value, callback);
    }

    public bool IsExist(string key)
    {
        return PlayerFlags.ContainsKey(key);
    }

    void SetDictionary(string key, string value, Action callback = null)
    {
        // Sends the pair to the server, then adds or overwrites it locally only when the reply
        // arrives. The callback runs after that.
        Rpc.SendWithTouchBlocking("setTorneVexStatusKey", Json.ToJsonString(key, value), (JsonData data) =>
        {
            if (PlayerFlags.ContainsKey(key))
            {
                PlayerFlags[key] = value;
            }
            else
            {
                PlayerFlags.Add(key, value);
            }
            if (callback != null)
                callback();
        });
    }
}

public class TorneVexStatusInfoItem
{
    public int uid;
    public string status_key;
    public string status_value;
}
