/*
 * Static client for the main server's PHP endpoints, chiefly a cached server list. Get answers
 * from the cache unless SetDirty was called or nothing is cached yet. In that case it requests the
 * list, and OnData parses it, fills in battle server addresses and calls back. Only one callback
 * is stored, so a second Get made before the reply replaces the first. The other calls build their
 * URL from the SDK's main server URL, a path and a query, and report through their own callbacks.
 */
using System;
using LitJson;
using UnityEngine;

public class ServerList
{
	private static Action<P_ServerList1> _callBack;

	private static P_ServerList1 _serverListInfo;

	private static bool _dirty = true;

	private static void OnData(string response, string errorMsg)
	{
		// A network error leaves the cache untouched. The yes button calls Get again with the
		// still-stored callback, and the no button quits the application.
		if (errorMsg != null)
		{
			_AlertYesNo alert = Alert.YesNo(Lang.Get("获取服务列表失败:") + errorMsg, null);
			alert.SetYesButonText(Lang.Get("重试"));
			alert.SetNoButonText(Lang.Get("取消"));
			alert.SetYesCallback(delegate
			{
				ServerList.Get(ServerList._callBack);
				alert.Close();
			});
			alert.SetNoCallback(new Action(Application.Quit));
			return;
		}
		// If ToObject throws, any earlier list stays cached; if SetServerAddress throws, the new
		// list is kept with its addresses only partly filled. Either way the list is marked clean,
		// and the callback runs whenever a list exists.
		try
		{
			ServerList._serverListInfo = JsonMapper.ToObject<P_ServerList1>(response);
			ServerList._serverListInfo.SetServerAddress();
		}
		catch (Exception)
		{
			Alert.Ok(Lang.Get("获取服务器列表失败: json 解析失败"), null);
		}
		ServerList._dirty = false;
		if (ServerList._callBack != null && ServerList._serverListInfo != null)
		{
			ServerList._callBack(ServerList._serverListInfo);
		}
		ServerList._callBack = null;
	}

	public static void SetDirty()
	{
		ServerList._dirty = true;
	}

	public static void Get(Action<P_ServerList1> callBack)
	{
		ServerList._callBack = callBack;
		if (ServerList._dirty || ServerList._serverListInfo == null)
		{
			string url = Config.GetServerListUrl();
			_JDHttp.Instance.Send(Lang.Get("正在获取服务器列表..."), url, new Action<string, string>(ServerList.OnData));
			return;
		}
		if (ServerList._callBack != null)
		{
			ServerList._callBack(ServerList._serverListInfo);
		}
		ServerList._callBack = null;
	}

	public static void DestroyAccount(Action callBack)
	{
		string url = ServerList.GetDestroyAccountUrl();
		// Errors are dropped here and the callback is skipped.
		_JDHttp.Instance.Send(string.Empty, url, delegate(string response, string errorMsg)
		{
			if (errorMsg != null)
			{
				return;
			}
			if (callBack != null)
			{
				callBack();
			}
		});
	}

	private static string GetDestroyAccountUrl()
	{
		string url = ServerList.CreateFullUrl("/p16s/p16s_main/", "server_remove_account.php");
		IPlatform instance = PlatformSdk.GetInstance();
		string platformName = instance.getPlatformName();
		string query = string.Format("?func=destroyaccount&platform={0}&channel={1}&ver={2}&installedVersion={3}&loginid={4}&lang={5}&platformOS={6}&uuid={7}", new object[]
		{
			platformName,
			instance.GetChannel(),
			VersionManager.GetVersion(),
			VersionManager.GetOriginVersion(),
			User.login_id,
			LangManager.GetLangAndArea(),
			instance.GetPlatformOSType(),
			instance.GetDeviceId()
		});
		return url + query;
	}

	public static void GetRecommendChannel(Action<ServerList.P_LoginChannel> callBack)
	{
		string url = ServerList.GetRecommendChannelUrl();
		_JDHttp.Instance.Send(string.Empty, url, delegate(string response, string errorMsg)
		{
			if (errorMsg != null)
			{
				_AlertYesNo alert = Alert.YesNo(Lang.Get("登录失败:") + errorMsg, null);
				alert.SetYesButonText(Lang.Get("重试"));
				alert.SetNoButonText(Lang.Get("取消"));
				alert.SetYesCallback(delegate
				{
					ServerList.GetRecommendChannel(callBack);
					alert.Close();
				});
				alert.SetNoCallback(new Action(Application.Quit));
				return;
			}
			ServerList.P_LoginChannel loginChannel = JsonMapper.ToObject<ServerList.P_LoginChannel>(response);
			if (callBack != null)
			{
				callBack(loginChannel);
			}
		});
	}

	public static void CommitAccountInfo(Action callBack)
	{
		string url = ServerList.GetCommitAccountUrl();
		// The callback runs whether or not the request failed.
		_JDHttp.Instance.Send(string.Empty, url, delegate(string response, string errorMsg)
		{
			if (callBack != null)
			{
				callBack();
			}
		});
	}

	private static string GetRecommendChannelUrl()
	{
		string url = ServerList.CreateFullUrl("/p16s/p16s_main/", Config.PhpName);
		string query = string.Format("?func=loginchannel&uuid={0}", PlatformSdk.GetInstance().GetDeviceId());
		return url + query;
	}

	private static string GetCommitAccountUrl()
	{
		string url = ServerList.CreateFullUrl("/p16s/p16s_login/", "login_account.php");
		// As in the login JSON, the stored login channel is preferred over the SDK channel, and a
		// missing login id or session is sent as empty.
		string query = string.Format("?func=loginChangeAccount&platform={0}&channel={1}&uuid={2}&loginid={3}&loginsession={4}", new object[]
		{
			PlatformWrap.GetPlatformName(),
			string.IsNullOrEmpty(User.login_channel) ? PlatformSdk.GetInstance().GetChannel() : User.login_channel,
			PlatformSdk.GetInstance().GetDeviceId(),
			User.login_id ?? "",
			User.login_session ?? ""
		});
		return url + query;
	}

	/// <summary>
	/// The parts are joined with no separator, so urlpart supplies the slashes: main URL +
	/// /p16s/p16s_main/ + script name.
	/// </summary>
	private static string CreateFullUrl(string urlpart, string php)
	{
		return PlatformSdk.GetInstance().GetMainServerUrl() + urlpart + php;
	}

	public class P_LoginChannel
	{
		public string login_channel;
	}
}
