/// <summary>
/// Sent to the native side as a plain int through P_UpdateParams.mode, so the numbers must stay as
/// they are.
/// </summary>
public enum PackageUpdateMode
{
    DOWNLOAD = 1, //校验基文件分辨率,下载 apk,android调用安装
    OPEN_URL = 2, //校验基文件分辨率,跳 url
    OPEN_STORE = 3, //校验基文件分辨率,跳 store
    NOTICE = 4, //弹出公告
}

#region Login & Pay

// 6.2.2. 玩家登录成功的回调
public class P_LoginData
{
    /// <summary>
    /// Left unset, this stays 0, which is neither 1 nor -1.
    /// </summary>
    public int code; // 1=成功; -1=失败
    public string login_id; // 玩家账号 ID
    public string login_session; // 玩家账号认证有效性的令牌
    public string login_account; // 玩家账号
    public string login_channel; // 玩家账号渠道
    public string msg; // 提示信息,如:“登录失败”
}


/// <summary>
/// LitJson uses the field names as JSON keys. Renaming a field, login_serssion included, changes
/// what the native side receives.
/// </summary>
public class P_PaymentSendData
{
    public string order_id;     //1.订单号 | 123456789-1613440018070
    public string product_id;    //2.产品ID | PRODUCT_DIMOND_1
    public string product_name;  //3.产品名称 | 钻石(Top-up 1800)
    /// <summary>
    /// A float holds whole amounts exactly only up to 16777216, so 3900 is exact but amounts with
    /// fractions may not be.
    /// </summary>
    public float order_money;    //4.订单金额 | 上游通知原始金额 3900
    public int product_count;    //5.产品数量 | 上游充值目标商品数量 3
    public int role_id;          //6.角色 ID | 123456789
    public string role_name;     //7.角色名称 | 小明
    public int role_level;       //8.角色等级 | 125
    public int role_gold;        //9.角色游戏币余额 | 300000
    public int role_vip;         //10.角色 VIP 等级 | 15
    public string role_create_ts;//11.角色创建时间 |  20160811 20:07:00
    public string server_id;     //12.游戏区服 ID | 1
    public string server_name;   //13.游戏区服名称 | 天龙八部3
    public long server_time;     //12.服务器时间 | 服务器角色充值时间
    public string login_id;      //13.玩家平台账号 ID | FB_123456877654578
    public string login_serssion;//14.玩家账号认证有效性令牌 | FB_Token
    public string login_account; //15.玩家账号 | test1234567
}

/// <summary>
/// PlatformLocal.DoPay puts its cancel message in otherParams.
/// </summary>
public class P_SdkParamWithFunc
{
    public string callback;// help for client. response the sdk server
    public string otherParams;
}

public class P_DTData
{
    public int role_id; //5.角色ID
    public string role_name; //6.角色名称
    public int role_level; //7.角色等级
    public int role_gold; //8.角色游戏币余额
    public int role_vip; //9.角色VIP等级
    public string role_create_ts; //10.角色创建时间
    public string server_id; //11.游戏区服ID
    public string server_name; //12.游戏区服名称
    public long server_time;//12.服务器时间
    public string login_id; //13.玩家平台账号ID
    public string login_serssion; //14.玩家账号认证有效性令牌
    public string login_account; //15.玩家账号
}

public class P_None
{
}

public class P_PayParams
{
    public string callback;
    public string otherParams;
}
#endregion
#region Package Update

public class P_UpdateData
{

    /// <summary>
    /// Read from server data together with mode and url. The url doc-comment below explains url by
    /// mode value.
    /// </summary>
    public UpdateType type;
    /// <summary>
    /// 新版本资源版本号
    /// </summary>
    public string newver; 
    /// <summary>
    /// 更新URL链接
    /// 
    /// 服务器程序员的说明：
    /// 三个场景情况: mode=1,2时这字段为下载地址 mode=3时这字段为AppStore地址
    /// </summary>
    public string url;    
    /// <summary>
    /// 服务器程序员的说明：弃用,保持兼容性
    /// </summary>
    public string url_hotfix;
    /// <summary>
    /// 暂未提供此字段
    /// </summary>
    public int force; 
    /// <summary>
    /// 此字段决定进入游戏进行下载(DOWNLOAD = 1), 进入游戏打开pkurl(OPEN_URL = 2),进入游戏跳转Store(OPEN_STORE = 3),渠道登陆时打开pkurl,渠道登陆时跳转store
    /// </summary>
    public PackageUpdateMode mode;
    /// <summary>
    /// 额外数据 
    /// 
    /// 服务器程序员的说明：
    ///  mode=4时这字段为 公告的JSON 类型新闻如下:{"is_force":1 ,"news":"主机游戏介入防沉迷系统，用户将不能继续游戏，请联系客服（FB）","news_id":14}
    /// </summary>
    public string data;
}

/// <summary>
/// PlatformIos and PlatformAndroid copy their arguments into this unchanged before serializing it.
/// </summary>
public class P_UpdateParams
{
    public string url;
    public int mode;
    public int force;
}
#endregion

public class News
{
    public string news;
    public int is_force;
    public int news_id;
}

/// <summary>
/// Wraps a News object whose fields match the keys of the mode=4 notice JSON.
/// </summary>
public class P_ServerNotice
{
    public News news;
}

#region 客服
public class P_ServiceParams
{
    public string sid; // 游戏服分组标识 sid。若没有则填 default
    public string uid; // 用户 ID。若没有则填 default
    public string uname; // 游戏角色名。若没有则填 default
    public string uversion; // 游戏角色版本，若没有则填 default
    public string ulv; // 游戏角色等级。若没有则填 default
    public string ustate; // 游戏角色状态。 若没有则填 default
    public string uvip; // 游戏角色 VIP 等级。若没有则填 default
    public string upayfee; // 游戏角色充值金额，若没有则填 default
    public string uphoto;    // 角色头像
    public string uos;      // 手机操作系统，如 iOS 9.2，若没有则填 default
    public string sname; // 〈区服名称。若没有则填 default
    public string glang; // 游戏角色语言，若没有则填 default
    public string account; // 记录玩家的登入账户
}
#endregion

public class P_int_
{//兼容之前的数据流int d;
    public int d;
}

public class P_PlatformLogEvent
{
    public string eventName;
    public string extra;
}

/// <summary>
/// Filled from the getSDKConfig JSON on device and from LangManager in PlatformLocal.
/// </summary>
public class P_SDKConfig
{
    public string DefaultLang;
    public int LangMode;
}



#region voice demo
public class P_VoiceData
{
    public long iRequestID; //  语音请求ID
    public string strDownloadURL; // 语音文件下载URL
    public int iDuration; // 语音文件时长，单位秒
    public int iFileSize; // 语音文件大小，单位字节
    public string strLocalPath; // 语音文件本地路径
    public string strText; // 语音转文字内容
    public int errorcode; // 服务器返回的错误码
}
#endregion
