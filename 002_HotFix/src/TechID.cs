public static class TechID
{
    /// <summary>
    /// A value of -1 marks the absence of a tech, because every real ID below is positive.
    /// </summary>
    public const int NO_SUCH_TECH = -1;

    /// <summary>
    /// The main base IDs shown are small, such as 15001 and 9001. Moon IDs put the moon number in
    /// the millions digit, so moon N equals N * 1,000,000 + module * 1000 + level.
    /// </summary>
    public const int MAINBASE_AUTOHEALFLEET = 15001;

    /// <summary>
    /// The auto-heal tech uses module 4 on each moon. For example, moon 2 gives 2 * 1,000,000 + 4 *
    /// 1000 + 1 = 2004001.
    /// </summary>
    public const int MOON1_AUTOHEALFLEET = 1004001;

    public const int MOON2_AUTOHEALFLEET = 2004001;

    public const int MOON3_AUTOHEALFLEET = 3004001;

    //通用星系跃迁 --- 这里应该是Lv24，不然中间有Lv25的二级节点时之后的跃迁要多多花一次跃迁费用
    public const int TELEPORT_MOON3_TO_LV25 = 3022001;


    //主母港 - 月球1
    public const int TELEPORT_TO_MOON1 = 1020001;

    //主母港 - 月球2
    public const int TELEPORT_TO_MOON2 = 2020001;

    //主母港 - 月球3
    public const int TELEPORT_TO_MOON3 = 3020001;

    //月球1 - 主母港
    public const int TELEPORT_MOON1 = 1021001;

    //月球2 - 主母港
    public const int TELEPORT_MOON2 = 2021001;

    //月球3 - 主母港
    public const int TELEPORT_MOON3 = 3021001;

    //主母港_解锁舰队编队2
    public const int MAINBASE_UNLOCK_FLEET_2 = 9001;

    //主母港_解锁舰队编队3
    public const int MAINBASE_UNLOCK_FLEET_3 = 9002;

    //月球1_解锁舰队编队2
    public const int MOON1_UNLOCK_FLEET_2 = 1003001;

    //月球1_解锁舰队编队3
    public const int MOON1_UNLOCK_FLEET_3 = 1003002;

    //月球2_解锁舰队编队2
    public const int MOON2_UNLOCK_FLEET_2 = 2003001;

    //月球2_解锁舰队编队3
    public const int MOON2_UNLOCK_FLEET_3 = 2003002;

    //月球3_解锁舰队编队2
    public const int MOON3_UNLOCK_FLEET_2 = 3003001;

    //月球3_解锁舰队编队3
    public const int MOON3_UNLOCK_FLEET_3 = 3003002;

    //月球1_解锁主母港进攻
    public const int MOON1_ATTEND_BASE_STAR_BATTLE = 1018001;


    //月球1_解锁主母港传奇海盗进攻
    public const int MOON1_ATTEND_BASE_LENGEND_PIRATE = 1019001;

    //月球2_解锁主母港进攻
    public const int MOON2_ATTEND_BASE_STAR_BATTLE = 2018001;


    //月球2_解锁主母港传奇海盗进攻
    public const int MOON2_ATTEND_BASE_LENGEND_PIRATE = 2019001;


    //月球3_解锁进攻基地
    public const int MOON3_ATTEND_BASE_ATTACK_PLAYER = 3023001;
    
    /// <summary>
    /// This ID sits outside the moon numbering pattern because its value, 32001, is below
    /// 1,000,000.
    /// </summary>
    public const int MakePurpleCaptEquip = 32001; //制作紫色装备1次 对应该buff为指挥官解锁第一套可插装备
    
    //资源区升级加速解锁
    //resArea(星球模块) --->level(等级)---> lock(开放时间)---->display(展示时间) ---》showfunction（需展示的按钮）
    //functions---->funcid(对应的按钮) applyModule(星球模块) 
    //功能按钮  填写方式   1|0  表示功能/所有  2|0 表示舰队/所有  3|功能|正式     4|功能|停机   5|功能|支援    6|功能|驻守   
    public const int BUILD_ACC = 3026001;
    /// <summary>
    /// The acceleration and resource IDs all belong to moon 3 (the 3xxxxxx range), with modules 26,
    /// 27 and 30.
    /// </summary>
    public const int TECH_ACC = 3027001;
    public const int TECH_SAVE_RES = 3030001;
}
