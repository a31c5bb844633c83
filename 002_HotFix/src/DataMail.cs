/*
 * Turns mail type ids into cfg_mail rows and builds display text from them. Each of the four text
 * getters passes an index from 0 to 3, matching MailTextType. That index picks one '&'-separated
 * section of the params string. The section's '$'-separated values are localized and put into the
 * row's format through string.Format, and GlobalUtils.SolveLine processes the result. The getters
 * call through Cfg.Mail rather than this instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// content格式 "2$aaa","default","2$$$",
/// </summary> 
public class MailTextType{
	public const int OutTitle = 0;
	public const int OutDesc = 1;
	public const int InTitle = 2;
	public const int InDesc = 3;
}


public class DataMail {
	public const int MaxMailsToShow = 10;
	public Dictionary<int, cfg_mail> Data { get; private set; }

	public void Init(Dictionary<int, cfg_mail> data) {
		this.Data = data;
	}

	/// <summary>
	/// Unlike the other tables, an unknown type throws KeyNotFoundException here instead of
	/// returning null.
	/// </summary>
	public cfg_mail GetData(int mtype) {
		cfg_mail data = null;
		this.Data.TryGetValue(mtype, out data);
		if (data == null) {
			throw new KeyNotFoundException("Can't find the mail data, type = " + mtype);
		}
		return data;
	}

	public int SysOrNormal(int mtype) {
		return GetData(mtype).type;
	}

	public bool IsScoutMail(int mtype){
		 return mtype == 172 || mtype == 171 || mtype == 174 || mtype == 173;
	}

    public bool IsStarDestroyerMail(int mtype)
    {
        return mtype == 470 || mtype == 480;
    }


	public string GetMailOutTitle(int mtype, string @params) {
		var data = GetData(mtype);
		return Cfg.Mail.CreateMailText(0, @params, data.out_title, mtype);
	}

	public string GetMailOutDesc(int mtype, string @params) {
		var data = GetData(mtype);
		return Cfg.Mail.CreateMailText(1, @params, data.out_desc,mtype);
	}

	public string GetMailInTitle(int mtype, string @params) {
		var data = GetData(mtype);
		return Cfg.Mail.CreateMailText(2, @params, data.in_title,mtype);
	}

	public string GetMailInDesc(int mtype, string @params) {
		var data = GetData(mtype);
		return Cfg.Mail.CreateMailText(3, @params, data.in_desc,mtype);
	}

	public string CreateMailText(int index, string mailParams, string format, int mtype) {
		// With no params, the format is returned unchanged, placeholders included, and SolveLine
		// is not applied.
		if (string.IsNullOrEmpty(mailParams)) {
			return format;
		}
		// Example: params "a$b&c$d" with index 1 give ["c","d"]. An index beyond the number of
		// sections throws IndexOutOfRangeException.
		string[] paramList = mailParams.Split('&')[index].Split('$');
		for (int i = 0; i < paramList.Length; i++) {
			// A value containing "args" is translated as JSON. Any other value is used as a
			// localization key.
			if (paramList[i].Contains("args")) {
				paramList[i] = Lang.TranslateJsonString(paramList[i], false);
			} else {
				paramList[i] = Lang.Get(paramList[i]);
			}
		}
		string solvedline;
		// A format that refers to more arguments than were supplied raises FormatException. It is
		// rethrown with the type, params and format so the text can be traced.
		try {
			solvedline = string.Format(format, paramList);
		} catch(Exception) {
			throw new Exception("Mail Format Wrong: mtype=" + mtype + " mailParams=" + mailParams + " format =" + format);
		}
		return GlobalUtils.SolveLine(solvedline);
	}

	public string GetMailOutDesFormat(int mtype) {
		return GlobalUtils.SolveLine(GetData(mtype).out_desc);
	}

	/// <summary>
	/// Icons shown in mail, or not yet read, use 498-rank, so rank 1 gives icon_497. Read icons
	/// outside mail use 501-rank, so rank 1 gives icon_500.
	/// </summary>
	public Sprite GetBattleRankIcon(int rank, bool inMail = true, bool read = false) {
		if (inMail || !read) {
			return JDResources.Load<Sprite>(string.Format("Icon/icon_{0}", (498-rank)));
		}
		return JDResources.Load<Sprite>(string.Format("Icon/icon_{0}", (501-rank)));
	}

}
