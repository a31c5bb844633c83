/// <summary>
/// Layer is passed as a plain int.
/// </summary>
internal interface IEffectLayer {

	/// <summary>
	/// 设置层
	/// </summary>
	/// <param name="layer"></param>
	void OnLayer(int layer);
}
