/// <summary>
/// 自动销毁
/// </summary>
internal interface IEffectAutoDestory {

	/// <summary>
	/// 销毁特效
	/// </summary>
	/// <param name="delay"></param>
	void AutoDestory(float delay);
}
