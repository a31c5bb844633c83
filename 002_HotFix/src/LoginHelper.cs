/*
 * Sends the login request over the default socket and hands the server's JSON reply back on the
 * main thread. DoLogin installs the reply handler first. It then writes a size field, an owner id
 * of -1, message id 10 and the UTF-8 parameter JSON into the socket's shared send buffer.
 * CreateLoginParamJson builds the parameters as a positional string array.
 */
using System;
using System.Text;
using LitJson;

public static class LoginHelper
{
	public static void DoLogin(string serverIndex, Action<string> callback)
	{
		// Assigning this replaces any earlier handler, so only the latest caller's callback
		// receives the reply.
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
		// For example, a 20-byte JSON payload gives a size field of 30.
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
		string loginId = User.login_id ?? "";
		string loginSession = User.login_session ?? "";
		string osCode = LoginHelper.GetPlatformOSCode().ToString();
		string pushId = instance.GetDevicePushId() ?? "";
		string idfa = instance.GetDeviceIdfa() ?? "";
		string packageName = instance.GetPackageName();
		string platformName = instance.getPlatformName();
		string channel = string.IsNullOrEmpty(User.login_channel) ? instance.GetChannel() : User.login_channel;
		string deviceId = instance.GetDeviceId();
		TimeZone currentTimeZone = TimeZone.CurrentTimeZone;
		// Hours truncates partial offsets, so UTC+5:30 gives 5. During daylight saving one hour is
		// taken off, so 2 becomes 1, and a result of -12 or below wraps by 24, so -13 becomes 11.
		int utcOffsetHours = currentTimeZone.GetUtcOffset(DateTime.Now).Hours;
		if (currentTimeZone.IsDaylightSavingTime(DateTime.Now))
		{
			utcOffsetHours--;
			if (utcOffsetHours <= -12)
			{
				utcOffsetHours += 24;
			}
		}
		string timeZoneHours = utcOffsetHours.ToString();
		// The array has no keys, so the position of each value is part of the message format.
		return JsonMapper.ToJson(new string[]
		{
			platformName,
			loginId,
			loginSession,
			channel,
			version,
			langAndArea,
			osCode,
			pushId,
			serverIndex,
			idfa,
			packageName,
			deviceId,
			timeZoneHours
		});
	}

	/// <summary>
	/// The comparison is case-sensitive: ios gives 0, android gives 1 and any other value gives 3.
	/// </summary>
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
		return 3;
	}
}
