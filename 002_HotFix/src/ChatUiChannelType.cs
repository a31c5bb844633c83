/// <summary>
/// Starts at 1, so a default of zero matches no channel.
/// </summary>
public enum ChatUiChannelType {
	Breadcast = 1, //广播
	World = 2, //世界
	State = 3, //国家
	Sys = 4, //系统
}
