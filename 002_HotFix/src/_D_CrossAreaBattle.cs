/*
 * Fills an information dialog for a cross-area activity, picking the title, three description
 * lines, the time line and one of two images from the activity id. Any other id blanks all the
 * texts and hides both images. When showPre is set, the time line is replaced by the activity's
 * start time converted to server time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Runtime.CompilerServices;
using System;


public class _D_CrossAreaBattle : Dialog
{
    private Text _txtTitle;
    private Text _txtTime;
    private Text _txtDesc1;
    private Text _txtDesc2;
    private Text _txtDesc3;
    private Button _btnConfirm;
    private Image _img10001;
    private Image _img10002;
    DateTime startTime;
    protected override void InitRef()
    {
        _txtTitle = cuh.Get<Text>("Title");
        _txtTime = cuh.Get<Text>("Time");
        _txtDesc1 = cuh.Get<Text>("Desc1");
        _txtDesc2 = cuh.Get<Text>("Desc2");
        _txtDesc3 = cuh.Get<Text>("Desc3");
        _btnConfirm = cuh.Get<Button>("BtnConfirm");
        _img10001 = cuh.Get<Image>("Img10001");
        _img10002 = cuh.Get<Image>("Img10002");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return true;
    }

    protected override void OnCreate()
    {
        _btnConfirm.onClick.AddListener(Close);
    }

    public void OnShow(P_MapActInfo actInfo,bool showPre)
    {
        // Every case sets all five texts and both images, so nothing carries over when the dialog
        // is shown again for another id.
        switch (actInfo.aid)
        {
            case 10001:
                _txtTitle.text = Lang.Get("跨域夺星");
                _txtDesc1.text = Lang.Get("可参与其他星域星球战的进攻和防守");
                _txtDesc2.text = Lang.Get("只有本星域的指挥官能发起星球战；\n发起星球战后在各大星域的指挥官均可参与；\n攻下的星球只有本星域的指挥官可申请领主；");
                // The level prefix is joined outside the localized text here, while 10002
                // localizes its whole string.
                _txtDesc3.text = "Lv.19" + Lang.Get("星域");
                _img10001.gameObject.SetActive(true);
                _img10002.gameObject.SetActive(false);
                _txtTime.text = Lang.Get("活动持续至中心宇宙开启");
                break;
            case 10002:
                _txtTitle.text = Lang.Get("跨域歼敌");
                _txtDesc1.text = Lang.Get("可参与其他星域基地战的进攻和防守");
                _txtDesc2.text = Lang.Get("在各大星域的指挥官均能发起基地战;\n跨星域发起基地战行军耗时会更长;");
                _txtDesc3.text = Lang.Get("Lv.25 其他国家玩家");
                _img10001.gameObject.SetActive(false);
                _img10002.gameObject.SetActive(true);
                _txtTime.text = Lang.Get("活动持续至中心宇宙开启");
                break;
            default:
                _txtTitle.text = "";
                _txtDesc1.text = "";
                _txtDesc2.text = "";
                _txtDesc3.text = "";
                _txtTime.text = "";
                _img10001.gameObject.SetActive(false);
                _img10002.gameObject.SetActive(false);
                break;
        }
        // Runs after the switch, so it overrides the time text for every case, including the
        // default.
        if (showPre)
        {
            startTime = TimeManager.ToServerDateTime(actInfo.startts);
            // Month, day, hour and minute fill the four placeholders in that order; the year and
            // seconds are not shown.
            _txtTime.text = String.Format(Lang.Get("活动开启时间 {0}月{1}日{2}点{3}分"),startTime.Month,
                startTime.Day,startTime.Hour,startTime.Minute);
        }
    }

}
