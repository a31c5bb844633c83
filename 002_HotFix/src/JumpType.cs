public enum JumpType
{
    /// <summary>
    /// Values are explicit and contiguous from 0 to 17.
    /// </summary>
    ResMat = 0,             //材料
    ResCry = 1,             //水晶
    ResEnergy = 2,          //能源
    Exploit = 3,            //功勋
    Soldier = 4,            //援军				
    AF = 5, //航海币
    Kr = 6, //金剥
    ResRobot = 7, //资源机器人
    TechRobot = 8, //科研机器人			
    Bodao = 9, //菠萝奎币
    Line = 10, //联盟贡献      
    //星门目录
    SearchEnergy = 11,  //搜索能量
    ExpandModule = 12,  //扩容模块
    ItemEnergyCore = 13,  //能源核心度
    PirateCoin=14,      //海盗币
    CheckRadar = 15,    //雷达
    ActAF = 16,         //活动航海币
    ZeroMat = 17,       //福利材料商店
}
