/// <summary>
/// One exchangeable coin entry of a fission device, as the server sends it.
/// </summary>
public class FissionDeviceCoin {
    public int          item_id;//道具id
    public int          count;//可兑换数量
    public int          lv;//装置等级
}
