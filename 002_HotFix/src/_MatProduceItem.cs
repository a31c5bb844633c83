/*
 * Fills one workshop production row for material crafting and reads the base class fields _info,
 * _name and _leftTime after base.Refresh has run. For Busy or Wait entries it shows the product
 * icon, quality colors, remaining time, completion percentage and count, plus a reset button that
 * depends on workshop level and reproduce count. For Finish entries it shows either the product
 * itself or the last entry of the output reward list. InitUse rebinds both buttons on every
 * refresh so each opens the workshop select dialog for this entry.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 材料制作条目
/// </summary>
public class _MatProduceItem : ProduceListItem
{
	private Button _produceBtn;
	private Button _resetBtn;
	private Text _resetCountText;
	private Image _icon;
    private Image _iconQua;
    private Text _count;

    private Text _txtTime;
    //制作状态颜色
    private Color _colorNormal = new Color(126f / 255f, 229f / 255f, 1);

    //名称
    protected override string GetProductionName(P_ProduceItem info)
    {
        return Cfg.Item.GetItemName(info.pid);
    }

    public override void OnCreate()
	{
        base.OnCreate();
		_produceBtn = transform.Find<Button>("normal/Button", true);
		_resetBtn = transform.Find<Button>("Busy/BtnReset", true);
		_icon = transform.Find<Image>("Busy/Icon/Icon", true);
        _iconQua = transform.Find<Image>("Busy/Icon/IconQua", true);
        _count = transform.Find<Text>("Busy/Icon/Text", true);
        _txtTime = transform.Find<JDText>("Busy/TextTime", true);
        // The reset button's child Text shows the remaining reproduce count.
        _resetCountText = _resetBtn.GetComponentInChildren<Text>();
    }

	public override void Refresh(ProduceTeamInfo produceList, P_ProduceItem info)
	{
		base.Refresh(produceList,info);

        if (info.used == ProduceState.Busy || info.used == ProduceState.Wait)
		{   
			_icon.sprite = Cfg.Item.GetItemIcon(info.pid);
            int qua = Cfg.Item.GetItemQua(info.pid);
            _iconQua.color = _ColorConfig.GetQuaColorHSV(qua);

            // A negative left_time is clamped to 0 before it is formatted.
            int showTime = Math.Max(_info.left_time, 0);
            _txtTime.text = Lang.Get("预计完成生产") + " " + GLobal.TimeFormat(showTime, true, true);
            // Percent done is 100 minus the remaining share, printed without decimals: 30 left of
            // 120 total gives 75 %. Float division means a total_time of 0 yields infinity or NaN
            // rather than an exception.
            _leftTime.text = string.Format("{0:N0} ", 100 - (float)_info.left_time / _info.total_time * 100) + "%";
            _count.text = "x" + info.count;
            _name.text = GetProductionName(_info);
            _name.color = _ColorConfig.GetQuaColor(qua);

            //有再创造按钮 且 有再创造物品
            if (BuildingInfo.Instance.GetBuildingLv((int)BuildingType.Workshop) >= 3 && info.reproduce_count > 0)
            {
                // The button appears only when the workshop is level 3 or higher and at least one
                // reproduce is left.
                _resetBtn.gameObject.SetActive(true);
                _resetCountText.text = info.reproduce_count.ToString();
            }
            else
            {
                _resetBtn.gameObject.SetActive(false);
            }
        }
		// Checked separately from the Busy/Wait block; finished entries never offer reset.
		if (info.used == ProduceState.Finish)
		{
            _resetBtn.gameObject.SetActive(false);
            // A positive pid shows that item; otherwise the output reward string supplies the
            // icon, name and count.
            if (_info.pid > 0)
            {
                _icon.sprite = Cfg.Item.GetItemIcon(info.pid);
                int qua = Cfg.Item.GetItemQua(info.pid);
                _iconQua.color = _ColorConfig.GetQuaColorHSV(qua);
                _name.text = GetProductionName(_info);
                _name.color = _ColorConfig.GetQuaColor(qua);
            }
            else if(!string.IsNullOrEmpty(info.out_put_rewards))
            {
                // Only the last comma-separated entry is shown, read as id|count: "5|2,7|3" gives
                // item 7 with count 3; int.Parse throws if the text is not numeric.
                string rewardStr = _info.out_put_rewards.Split(',').Last();
                int id = int.Parse(rewardStr.Split('|')[0]);
                int count = int.Parse(rewardStr.Split('|')[1]);
                _icon.sprite = Cfg.Item.GetItemIcon(id);
                int qua = Cfg.Item.GetItemQua(id);
                _iconQua.color = _ColorConfig.GetQuaColorHSV(qua);
                _name.text = Cfg.Item.GetItemName(id);
                _name.color = _ColorConfig.GetQuaColor(qua);
                _count.text = "x" + count;
            }
		}
		// Rebinding after every refresh ties the buttons to this row's current entry.
		InitUse();
	}
	//初始化按钮事件
	public void InitUse()
	{
        // Both dialogs get _info as read when clicked; Produce and ResetProduce select the mode.
        _produceBtn.onClick.SetListener(() => { 
			DialogManager.Show<_D_WorkshopSelect>().OnShow(_info,WorkshopProduceType.Produce);
        });
        _resetBtn.onClick.SetListener(() => {
            DialogManager.Show<_D_WorkshopSelect>().OnShow(_info, WorkshopProduceType.ResetProduce);
        });
	}
}
