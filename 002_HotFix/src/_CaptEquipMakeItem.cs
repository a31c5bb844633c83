/*
 * Drives the Busy panel for one captain equipment production job. The constructor resolves the
 * child objects and wires the buttons once. OnShow stores the team and job, fills the icon and
 * text from the produced pid, and snaps the slider to the current progress. Refresh is called by
 * the factory on progress and finish events and redraws by the job's ProduceState. Busy shows the
 * speed-up button and remaining time, and Finish shows the harvest button, a full slider and a
 * button effect. The button handlers read _info.used when clicked, not when wired.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 生产界面下部的产品列表
/// </summary>
public class _CaptEquipMakeItem
{
    [Tooltip("icon")]
    private Image _icon;

    private Image _qua;
    [Tooltip("生产状态的列表项")]
    private GameObject _busy;
    [Tooltip("空闲状态的列表项")]
    private GameObject _free;
    [Tooltip("正在生产的产品名称")]
    private Text _name;
    [Tooltip("生产完成剩余时间")]
    private Text _leftTime;
    [Tooltip("生产加速按钮")]
    private Button _speedUp;
    [Tooltip("生产收获按钮")]
    private Button _gain;
    [Tooltip("生产进度条")]
    private Slider _slider;
    private Text _desc;
    private P_ProduceItem _info;
    private CaptEquipProduceInfo _produce;
    private _AlertYesNo _alert;
    public Transform transform
    {
        get; private set;
    }
    public _CaptEquipMakeItem(Transform trans)
    {
        transform = trans;
        _name = transform.Find<Text>("Text_name", true);
        _icon = transform.Find<Image>("Icon/Img_icon", true);
        _qua = transform.Find<Image>("Icon/Img_qua", true);
        _slider = transform.Find<Slider>("Slider", true);
        _leftTime = transform.Find<Text>("Slider/Fill Area/Text", true);
        _speedUp = transform.Find<Button>("Icon/Btn_speedUp", true);
        _gain = transform.Find<Button>("Icon/Btn_gain", true);
        _desc = transform.Find<Text>("Text_desc", true);

        InitButtons();
    }
    public void OnShow(ProduceTeamInfo produceList, P_ProduceItem info)
    {
        Refresh(produceList, info);
        RefreshIcon();
        // Passing jump makes the slider go through JumpToValue instead of the value setter used by
        // later time updates.
        RefreshTime(info.left_time,true);
    }
    private void RefreshIcon()
    {
        int pid = _info.pid;
        ItemForShow item = ItemForShow.Create(ItemId.CaptEquip, pid);
        _icon.sprite = item.GetIcon();
        _qua.color = _ColorConfig.GetQuaColorHSV(item.GetQua());
        _name.text = item.GetName();
        _name.color = _ColorConfig.GetQuaColor(item.GetQua());
        cfg_commander_equip equip = Cfg.CaptEquip.GetData(pid);
        _desc.text = string.Format("[{0}]",Cfg.CaptEquip.GetCaptEquipSlotName(equip.slotType));
        _desc.color = _ColorConfig.GetQuaColor(equip.qua);
    }
    public void Refresh(ProduceTeamInfo produceList, P_ProduceItem info)
    {
        // The team is cast to CaptEquipProduceInfo because Harvest and the speed-up dialog take
        // that type.
        _produce = (CaptEquipProduceInfo)produceList;
        _info = info;
        DoRefresh();
    }
    private void DoRefresh()
    {
        switch (_info.used)
        {
            case ProduceState.Busy:
                _gain.gameObject.SetActive(false);
                _speedUp.gameObject.SetActive(true);
                RefreshTime(_info.left_time);
                break;
            case ProduceState.Finish:
                _slider.GetComponent<ContinuousSlider>().JumpToValue(1);
                _gain.gameObject.SetActive(true);
                _speedUp.gameObject.SetActive(false);
                _leftTime.text = Lang.Get("完成");
                // The effect is added only when none tagged EquipMake is already on the gain
                // button, so repeated finish refreshes do not stack effects.
                if (EffectManager.FindEffect<RectBtnEffect>(_gain.transform, IconTag.EquipMake) == null)
                {
                    new RectBtnEffect(_gain.transform, 12, IconTag.EquipMake);
                }
                break;
        }
    }
    public void RefreshTime(int leftTime,bool jump = false)
    {
        // Negative times are clamped to 0 for the text. Progress is 1 minus the fraction left; for
        // example, 300 left of a 1200 total gives 0.75.
        int left = Math.Max(leftTime, 0);
        string time = GLobal.TimeFormat(left, true, true);
        float percent = 1 - leftTime / (float)_info.total_time;
        if (jump)
        {
            _slider.GetComponent<ContinuousSlider>().JumpToValue(percent);
        }
        else
        {
            _slider.GetComponent<ContinuousSlider>().value = percent;
        }
        // A zero time left shows the finished text instead of a formatted time.
        if (left == 0)
        {
            _leftTime.text = Lang.Get("完成");
        }
        else
        {
            _leftTime.text = time;
        }
    }
    private void InitButtons()
    {
        // The speed-up button opens the speed-up dialog while busy, but harvests if the job has
        // already finished when it is clicked.
        _speedUp.onClick.AddListener(() =>
        {
            switch (_info.used)
            {
                case ProduceState.Busy:
                    MoneySpeedUp();
                    break;
                case ProduceState.Finish:
                    _produce.Harvest(_info.pid, _info.building_pos);
                    break;
            }
        });
        _gain.onClick.AddListener(() =>
        {
            switch (_info.used)
            {
                case ProduceState.Finish:
                    _produce.Harvest(_info.pid, _info.building_pos);
                    break;
            }
        });
    }
    //消耗钻石加速
    private void MoneySpeedUp()
    {
        // The speed-up dialog receives both the job and its team.
        DialogManager.Show<_D_SelectSpeedUp>().OnShowCaptEquip(_info,_produce);
    }
    public void Close()
    {
        if(_alert != null && _alert.isActiveAndEnabled)
        {
            _alert.Close();
        }
    }
}
