/// <summary>
/// The values are explicit, from 0 to 4. Keep each number fixed when renaming or reordering
/// members.
/// </summary>
enum ResShipState
{
    //巨舰锁住
    Lock = 0,

    //巨舰空载
    Umpty = 1,

    //待命中
    Standby = 2,

    //行军
    OntheWay = 3,

    //有资源
    InRes = 4
}
