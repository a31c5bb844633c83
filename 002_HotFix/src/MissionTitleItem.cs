/*
 * Section header row in the mission list. OnCreate caches the text, icon and get-all button.
 * Refresh sets the title, colour and icon from the section index and stores the list of claimable
 * mission ids. Only index 0 shows the get-all button, in green text, while other sections use a
 * light cyan. Clicking get-all sends the stored ids to MissionInfo.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using System;
/// <summary>
/// 任务标题子项
/// </summary>
public class MissionTitleItem : ListItem
{
    private Text _textType; //类型名称文本
    private Image _imgType; //类型图标
    private Button _btnGetAll; //一键领取所有奖励按钮

    /// <summary>
    /// Holds the caller's list itself, so changes the caller makes later are seen at click time.
    /// </summary>
    private List<int> _finishedMissionIds;  //可领取的任务id列表，用于一键领取

    /// <summary>
    /// 初始化控件对象
    /// </summary>
    public override void OnCreate()
    {
        _textType = transform.FindText("Text_Type");
        _imgType = transform.FindImage("Img_Type");
        _btnGetAll = transform.FindButton("BtnGetAll");
        _btnGetAll.onClick.AddListener(GetAllRewards);
    }

    /// <summary>
    /// 一键领取所有可领取任务的奖励
    /// </summary>
    private void GetAllRewards()
    {
        if(_finishedMissionIds == null)
        {
            // Clicking before any Refresh, or after one given null, throws here.
            throw new Exception("finished mission tid list is null,please check");
        }
        
        Singleton<MissionInfo>.Instance.GetAllRewards(_finishedMissionIds);
    }

    /// <summary>
    /// 刷新标题类型
    /// </summary>
    /// <param name="index">标题索引</param>
    /// <param name="tidList">该标题下可领取的任务id列表，由界面上对应的可领取任务提供</param>
    public void Refresh(int index,List<int> tidList)
    {
        _finishedMissionIds = tidList;
        // Only the first section, index 0, shows the get-all button.
        _btnGetAll.gameObject.SetActive(index == 0);
        _textType.text = DataMission.GetSubindexDesc(index);
        _textType.color = index == 0? 
            new UnityEngine.Color32(0,255,0,255):new UnityEngine.Color32(153, 255, 255, 255);
        _imgType.sprite = DataMission.GetSubindexIcon(index);
    }
}
