/*
 * JSON model of the server-list reply. SetServerAddress gives each battle server the index and
 * address of the serverlist entry whose index equals its sid.
 */
using System;

public class P_ServerList1
{
	public News[] news;

	public BattleServerInfo[] battle_serverlist;

	public int login_sid;

	public string login_channel;

	public string server_group;

	public int is_review;

	/// <summary>
	/// The getter is private, so other classes can set the list but reach its entries only through
	/// FindServer.
	/// </summary>
	public ServerInfo[] serverlist { private get; set; }

	public void SetServerAddress()
	{
		for (int i = 0, count = this.battle_serverlist.Length; i < count; i++)
		{
			BattleServerInfo battleServer = this.battle_serverlist[i];
			ServerInfo server = this.FindServer(battleServer.sid);
			battleServer.index = server.index;
			battleServer.address = server.address;
		}
	}

	/// <summary>
	/// The first match wins, and no match throws, which also aborts SetServerAddress partway
	/// through.
	/// </summary>
	public ServerInfo FindServer(string sid)
	{
		for (int i = 0, count = this.serverlist.Length; i < count; i++)
		{
			if (this.serverlist[i].index == sid)
			{
				return this.serverlist[i];
			}
		}
		throw new Exception("find no index in serverlist, battle_serverlist sid =" + sid);
	}
}
