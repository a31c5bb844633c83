using System;

public class P_Chat
{
    /// <summary>
    /// 消息内容
    /// </summary>
    public string msg;
    /// <summary>
    /// 服务器返回的是否成功的消息
    /// </summary>
    //// 0为失败, 1为成功
    public int success = 1;

    /// <summary>
    /// 发信者姓名
    /// </summary>
    public string uname;

    /// <summary>
    /// 信息类型
    /// </summary>
    public int mtype;

    /// <summary>
    /// 发信者等级
    /// </summary>
    public int ulevel;
    /// <summary>
    /// 发信者将衔等级
    /// </summary>
    public int uoffice_lv;
    /// <summary>
    /// 频道 1是综合 2 是联盟
    /// </summary>
    public int channel;

    public int channel2;
    /// <summary>
    /// 用户状态
    /// </summary>
    public int ustate;

   public string league_name;
    /// <summary>
    /// 发信者uid
    /// </summary>
    public int uid;
    /// <summary>
    /// 发信者的世界坐标
    /// </summary>
    public int world_pos;
    /// <summary>
    /// 发信者的军职
    /// </summary>
    public int uchief;
    /// <summary>
    /// 发信者的头像图像id
    /// </summary>
    public int uphoto;

    // isHistory : 0 : 新的消息; 1 : 历史记录
    public int isHistory;
    /// <summary>
    /// 时间
    /// </summary>
    public long ts;

    /// <summary>
    /// 消息id
    /// </summary>
    public int msgid;
    /// <summary>
    /// 头像信息
    /// </summary>
    public int head_frame;

    /// <summary>
    /// 军衔
    /// </summary>
    public int title;

    /// <summary>
    /// 自动翻译的内容
    /// </summary>
    public string trans_msg;

    /// <summary>
    /// 自动力所使用的语言
    /// </summary>
    public string lang;

    /// <summary>
    /// 是否需要自动翻译
    /// </summary>
    public bool translated; 
    /// <summary>
    /// 自动翻译是否还在等待过程中
    /// </summary>
    public bool translating; 
    /// <summary>
    /// 翻译结果
    /// </summary>
    public bool translate_fail;

    /// <summary>
    /// 基础类型
    /// </summary>
    public int basetype;

    public P_chat_data data = null;

    public P_VoiceData datavoice = null;
    /// <summary>
    /// 是否是语音消息
    /// </summary>
    /// <returns></returns>
    public bool IsVoiceMsg()
    {
        // Message type 10000 marks a voice message.
        return mtype == 10000;
    }

    public P_chat_data dataObj()
    {
        return data;
    }
    public bool MsgTypeNeedTranslate()
    {
        // Only message type 0 is offered for auto-translation.
        return mtype == 0;
    }
}

[Serializable]
public class P_chat_data
{
    /// <summary>
    /// 和类型相关数据
    /// </summary>
    public int mtype; // 星球 = 0, 个人 = 1, 联盟 = 2, 世界 = 3
    public int planet_id;
    public int mid;
    public int type;//额外信息
    public string data;
}


public class P_TransMsg
{
	public int id;
	public string source;
	public string trans;
}
