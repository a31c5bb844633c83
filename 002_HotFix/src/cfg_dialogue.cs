/*
 * Holds a dialogue row whose translated word can be a format string filled from the current
 * player's data. The word getter calls GetParams only when param is non-empty.
 */
using System;

public class cfg_dialogue
{
    public int id { get; set; }
    private string _title; public string title { get { return Lang.TranslateFromDb(_title); } set { _title = value; } }
    public int icon { get; set; }
    private string _word; public string word { get { if (string.IsNullOrEmpty(param)) { return Lang.TranslateFromDb(_word); } else { var t = Lang.TranslateFromDb(_word); return string.Format(t, GetParams()); } } set { _word = value; } }
    public string param { get; set; }
    /// <summary>
    /// Replaces each comma-separated token: "ustate" becomes the result of Player.GetLeagueName(),
    /// "uname" becomes the player's uname, and any other token is kept as written; for example
    /// "uname,7" yields {name, "7"}.
    /// </summary>
    private string[] GetParams()
    {
        if (!string.IsNullOrEmpty(param))
        {
            var s = Uinfo.Instance.Player.Info;
            var list = param.Split(',');
            for (var i = 0; i < list.Length; i++)
            {
                switch (list[i])
                {
                    case "ustate":
                        list[i] = Uinfo.Instance.Player.GetLeagueName();
                        break;
                    case "uname":
                        list[i] = s.uname;
                        break;
                }
            }
            return list;
        }
        else
        {
            return null;
        }
    }
}
