using System;
using System.Text;
using LitJson;

public static class LoginHelper
{
	public static void DoLogin(string serverIndex, Action<string> callback)
	{
		// Replaces any earlier login handler. The reply is passed back on the main thread.
		MessageHandler.OnLogin = delegate(JDSocket socket, NetMessage message)
		{
			socket.RunInMainThread(delegate
			{
				callback(message.JsonString);
			});
		};
		string jsonData = LoginHelper.CreateLoginParamJson(serverIndex);
		int messageId = 10;
		JDSocket defaultSocket = _JDSocketManager.Instance.DefaultSocket;
		ByteArray sendBuf = defaultSocket.SendBuf;
		sendBuf.Clear();
		byte[] bytes = Encoding.UTF8.GetBytes(jsonData);
		// The declared size is 10 plus the UTF-8 length of the payload. The caller writes three
		// ints and a ushort-prefixed string, and this value is what the server expects in the
		// header.
		int msgSize = 10 + bytes.Length;
		int ownerId = -1;
		sendBuf.WriteInt(msgSize);
		sendBuf.WriteInt(ownerId);
		sendBuf.WriteInt(messageId);
		sendBuf.WriteStringUShort(bytes);
		defaultSocket.Send(sendBuf);
	}

	public static string CreateLoginParamJson(string serverIndex)
	{
		string version = VersionManager.GetVersion();
		string langAndArea = LangManager.GetLangAndArea();
		IPlatform instance = PlatformSdk.GetInstance();
		string text = User.login_id ?? "";
		string text2 = User.login_session ?? "";
		string text3 = LoginHelper.GetPlatformOSCode().ToString();
		string text4 = instance.GetDevicePushId() ?? "";
		string text5 = instance.GetDeviceIdfa() ?? "";
		string text6 = instance.GetPackageName();
		string platformName = instance.getPlatformName();
		string text7 = string.IsNullOrEmpty(User.login_channel) ? instance.GetChannel() : User.login_channel;
		string text8 = instance.GetDeviceId();
		TimeZone currentTimeZone = TimeZone.CurrentTimeZone;
		// Sends whole hours only. During daylight saving an hour is taken off, and values of -12
		// or lower wrap by 24 (for example -12 becomes 12).
		int num = currentTimeZone.GetUtcOffset(DateTime.Now).Hours;
		if (currentTimeZone.IsDaylightSavingTime(DateTime.Now))
		{
			num--;
			if (num <= -12)
			{
				num += 24;
			}
		}
		string text9 = num.ToString();
		// The server reads these fields by position, so their order must not change.
		return JsonMapper.ToJson(new string[]
		{
			platformName,
			text,
			text2,
			text7,
			version,
			langAndArea,
			text3,
			text4,
			serverIndex,
			text5,
			text6,
			text8,
			text9
		});
	}

	public static int GetPlatformOSCode()
	{
		string platformOSType = PlatformSdk.GetInstance().GetPlatformOSType();
		if (platformOSType.Equals("ios"))
		{
			return 0;
		}
		if (platformOSType.Equals("android"))
		{
			return 1;
		}
		// Any OS other than ios or android is sent as 3.
		return 3;
	}
}
