/// <summary>
/// 装备或者科技的标签(0 表示全部)，SpriteConfig.GetTagSprite 取其图标
/// </summary>
public enum Tag
{
    进攻 = 1,
    全面,
    收割,
    啃硬,
    护卫,
    支援,
    延缓,
    回合开始,
    战斗开始,
    回合结束,
    遭遇,
    攻击前,
    被击前,
    宽域,
    战列,
    驱逐,
    航母,
    巡洋,
    潜艇,
}
