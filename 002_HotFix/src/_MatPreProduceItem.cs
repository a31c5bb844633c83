/*
 * Displays one pre-production slot in one of three states. It is free when no P_ProduceItem is
 * given, busy when the item carries pre_json_data, and otherwise a normal slot with a produce
 * button. OnCreate looks up the state panels and widgets and subscribes a per-second countdown to
 * TimeManager, which OnDestroy unsubscribes. Refresh picks the state and fills the busy panel from
 * the parsed JSON. It also rebinds both buttons so they open the workshop selection dialog for the
 * slot's current _info, as a new pre-production or as a reset.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class _MatPreProduceItem : ListItem
{
    [Tooltip("生产状态的列表项")]
    private GameObject _busy;

    [Tooltip("空闲状态的列表项")]
    private GameObject _free;

    [Tooltip("操作项")]
    private GameObject _normal;

    private Image _icon;
    private Image _iconQua;
    private Text _count;
    private Text _leftTime;

    private Button _produceBtn;
    private Button _resetproduceBtn;
    private Text _resetCountText;

    private MatProduceInfo _matProduce;
    private P_ItemInBag _graph;
    private int _qua;
    private int _teamType;
    private int _preLeftTime;
    [HideInInspector]
    public P_ProduceItem _info;
    private ProduceTeamInfo _produce;
    private System.Action<long> _onTimePassSecond;

    public override void OnCreate()
    {
        _busy = transform.Find("Busy").gameObject;
        _free = transform.Find("Free").gameObject;
        _normal = transform.Find("normal").gameObject;

        _icon = transform.Find<Image>("Busy/Icon/Icon", true);
        _iconQua = transform.Find<Image>("Busy/Icon/IconQua", true);
        _count = transform.Find<Text>("Busy/Icon/Text", true);
        _leftTime = transform.Find<Text>("Busy/TextName", true);

        _produceBtn = transform.Find<Button>("normal/Button", true);
        _resetproduceBtn = transform.Find<Button>("Busy/BtnReset", true);
        _resetCountText = _resetproduceBtn.GetComponentInChildren<Text>();

        InitEvent ();
    }
		
	private void InitEvent ()
	{
		// Counts the cached time down once per second; the handler is removed in OnDestroy.
		_onTimePassSecond = (ts) => {
			// Each tick writes the current value and then decrements it. With 3 seconds left the
			// ticks show 3, 2, 1, and the text stops changing once the counter reaches zero.
			if (_preLeftTime > 0) {
                _leftTime.text = Lang.Get("开始生产倒计时") + "  " + GLobal.TimeFormat(_preLeftTime, false, true);
				_preLeftTime--;
			}
		};
		TimeManager.Instance.TimePassSecond += _onTimePassSecond;
	}

    public override void OnDestroy()
    {
        TimeManager.Instance.TimePassSecond -= _onTimePassSecond;
        base.OnDestroy();
    }

    public void Refresh(P_ProduceItem info)
    {
        _info = info;
        // The reset button is hidden first so the free and normal states never show one left over
        // from an earlier busy refresh.
        _resetproduceBtn.gameObject.SetActive(false);
        if (_info==null)
        {
            _normal.SetActive(false);
            _busy.SetActive(false);
            _free.SetActive(true);
        }
        else if (!string.IsNullOrEmpty(_info.pre_json_data))
        {
            _normal.SetActive(false);
            _busy.SetActive(true);
            _free.SetActive(false);

            // The JSON supplies the output item type and count shown in the busy panel.
            P_PreProduceItem preProduceData = LitJson.JsonMapper.ToObject<P_PreProduceItem> (_info.pre_json_data);

            _icon.sprite = Cfg.Item.GetItemIcon (preProduceData.out_put_type);
            _iconQua.color = _ColorConfig.GetQuaColorHSV (Cfg.Item.GetItemQua (preProduceData.out_put_type));
            _count.text = Cfg.Item.GetItemName (preProduceData.out_put_type) + "x" + preProduceData.out_put_count.ToString ();

            // The server's left_time seeds the local countdown that the per-second handler
            // decrements.
            _preLeftTime = info.left_time;
            _leftTime.text =  Lang.Get("开始生产倒计时") + "  " + GLobal.TimeFormat(_preLeftTime, false, true);

            // Reset needs building 28 at level 3 or above and a positive reprepare_produce_count,
            // and that count also becomes the button label.
            if (Singleton<BuildingInfo>.Instance.GetBuildingLv(28) >= 3 && info.reprepare_produce_count > 0)
            {
                _resetCountText.text = info.reprepare_produce_count.ToString();
                _resetproduceBtn.gameObject.SetActive(true);
            }
            else
            {
                _resetproduceBtn.gameObject.SetActive (false);
            }
        }
        else // 增加生产按钮
        {
            _normal.SetActive(true);
            _busy.SetActive(false);
            _free.SetActive(false);

            // 默认显示研究所等级
            int matLevel = Uinfo.Instance.Building.GetBuildingLv (28);
            // 玩家设置的最高显示 _teamType
            _teamType = PlayerPrefs.GetInt (User.Uid + "produceMatLevel");
            // PlayerPrefs returns 0 for a missing key. So when no value is saved, or the saved
            // value is below 3, the team type comes from the building level instead.
            if (_teamType < 3) {
                _teamType = Cfg.Mat.GetTeamTypeByNeedLv (matLevel);
            }
        }

        // SetListener replaces the previous handler, and the lambda reads _info only when clicked,
        // so a reused row acts on its latest data.
        _produceBtn.onClick.SetListener (() => {
            DialogManager.Show<_D_WorkshopSelect>().OnShow(_info, WorkshopProduceType.PreProduce);
        });

        _resetproduceBtn.onClick.SetListener (() => {
            DialogManager.Show<_D_WorkshopSelect>().OnShow(_info, WorkshopProduceType.ResetPreProduce);
        });
    }
}
