/*
 * Builds one row of a base-coating list, filled through one of three entry points. Refresh takes
 * server data, RefreshUnlock takes a config entry only, and RefreshFreeCoating takes a config id.
 * Each sets _baseData and _data, then toggles which buttons and panels are visible. OnCreate must
 * run first: it looks up every child widget and registers the button handlers and a per-second
 * timer callback. The timer updates the remaining-time and cooldown texts from
 * TimeManager.ServerTimestamp, and calls RefreshUI again just after the shared cooldown runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class _CoatingItem : ListItem
{
    private Image _imgIcon;
    private Text _txtName;
    private Text _txtDesc;
    private Text _txtTime;

    private Button _btnUse;
    private Button _btnCancel;
    private Button _btnExChange;

    private GameObject _btnCD;

    private GameObject _objInfo;
    private Text _txtState;
    private GameObject _objUsing;

    /// <summary>
    /// Config entry for the shown coating; every Refresh path sets it before SetInfo reads it, and
    /// the exchange button reads its id.
    /// </summary>
    private cfg_coating _baseData;

    /// <summary>
    /// Per-player coating state; null for rows built by RefreshUnlock or RefreshFreeCoating, which
    /// the timer and SetInfo test for.
    /// </summary>
    private P_Coating_Data _data;
    private Text _refreshTime;
    private Text _buff1;
    /// <summary>
    /// Kept in a field so OnDestroy can remove the same delegate instance from TimePassSecond.
    /// </summary>
    private System.Action<long> _onTimePassSecond;

    public override void OnCreate()
    {
        _imgIcon = transform.Find<Image>("Img/Icon");
        _txtName = transform.Find<Text>("name");
        _txtDesc = transform.Find<Text>("desc");
        _txtTime = transform.Find<Text>("time");

        _btnUse = transform.Find<Button>("BtnUse");
        _btnExChange = transform.Find<Button>("BtnExchange");
        _btnCancel = transform.Find<Button>("BtnCancel");

        _objInfo = transform.Find("Info").gameObject;
        _txtState = transform.Find<Text>("Info/Text");

        _objUsing = transform.Find("IsUsing").gameObject;
        _btnCD = transform.Find("CD").gameObject;
        _refreshTime = transform.Find<Text>("CD/Text");
        _buff1 = transform.Find<Text>("desc1");

        // The button lambdas read _data and _baseData when clicked, not when registered, so they
        // act on whichever Refresh call ran last.
        InitBtn();
    }

    private void InitBtn()
    {
        _btnUse.onClick.AddListener(() =>
        {
            // Using a coating requires the Shop building at level 20 or higher; below that only a
            // message is shown and ShowCoating is not called.
            if (Singleton<BuildingInfo>.Instance.GetBuildingLv(BuildingType.Shop) < 20)
            {
                MessageManager.Show(Lang.Get("{0}等级不足20级，无法使用", Cfg.Building.GetBuildingName(BuildingType.Shop)));
                return;
            }
            Singleton<CoatingInfo>.Instance.ShowCoating(_data.coating_id, null);
        });
        _btnCancel.onClick.AddListener(() =>
        {
            // Removal runs only after the Yes button; ShowCoating with id 0 is the call made for
            // it, and 0 is also the id the timer treats as no coating.
            var tip = Alert.YesNo(Lang.Get("卸下皮肤后，剩余冷却时间结束前将无法穿戴基地涂装，是否继续？"));
            tip.SetYesCallback(() =>
            {
                Singleton<CoatingInfo>.Instance.ShowCoating(0, null);
                tip.Close();
            });
            tip.SetNoCallback(() =>
            {
                tip.Close();
            });
        });
        _btnExChange.onClick.AddListener(() =>
        {
            // The exchange price is fixed at 20000000 metal; the confirmation dialog opens only
            // when IsCountEnough returns true.
            if (ItemHelper.IsCountEnough(
                (int)ResType.Metal, 20000000))
            {
                var tip = Alert.YesNo(Lang.Get("是否消耗{0}金属兑换钢铁堡垒(永久)", GLobal.NumFormatRes(20000000)));
                tip.SetYesCallback(() =>
                {
                    // _baseData.id is used because exchange rows come from RefreshFreeCoating,
                    // where _data is null.
                    Singleton<CoatingInfo>.Instance.ExChangeCoating(_baseData.id, null);
                    tip.Close();
                });

            }
        });
        // Runs every second for the life of the row and is removed in OnDestroy; config-only rows
        // have null data and only clear the time text.
        _onTimePassSecond = ts =>
        {
            if (_data != null)
            {
                if (_data.forever == 1)
                {
                    _txtTime.text = "";
                }
            }

            if (_data == null||_data.coating_id==0)
            {
                _txtTime.text = "";
                return;
            }

            // The remaining time is rewritten only while end_ts has not passed; after that the
            // last written text stays.
            if (_data.end_ts - TimeManager.ServerTimestamp >= 0)
            {
                _txtTime.text = Lang.Get("剩余激活时间：" + GLobal.TimeFormat(_data.end_ts - TimeManager.ServerTimestamp));
            }

            // The cooldown is the shared CoatingInfo.Coating.cd, so every row reads the same
            // value. Example: cd 1000 at server time 990 gives 10, shown as a countdown. A value
            // in [-1, 0) triggers one RefreshUI, so the row swaps the countdown for the use
            // button. Below -1 nothing happens. RefreshUI is safe here because the return above
            // ensures _data is set.
            var baseIconCd = Singleton<CoatingInfo>.Instance.Coating.cd - TimeManager.ServerTimestamp;
            if (baseIconCd >= 0)
            {
                
                _refreshTime.text = GLobal.TimeFormat(baseIconCd);
            }
            else if (baseIconCd >= -1)
            {
                RefreshUI();
            }
        };
        TimeManager.Instance.TimePassSecond += _onTimePassSecond;
    }

    public override void OnDestroy()
    {
        // Removing the handler keeps TimeManager from calling into a destroyed row.
        TimeManager.Instance.TimePassSecond -= _onTimePassSecond;
        base.OnDestroy();
    }

    public void Refresh(P_Coating_Data data)
    {
        _data = data;
        RefreshUI();
    }

    private void RefreshUI()
    {
        // Requires _data to be non-null; only Refresh and the timer, after its null check, call
        // it.
        _baseData = Cfg.Coating.GetData(_data.coating_id);
        SetInfo();
        // Hidden by default; shown again only on the cooldown branch below.
        _refreshTime.gameObject.SetActive(false);
        // show == 1 marks the coating being worn: only the cancel button and the in-use marker are
        // visible.
        if (_data.show == 1)
        {
            _objUsing.SetActive(true);
            _btnUse.gameObject.SetActive(false);
            _btnExChange.gameObject.SetActive(false);
            _btnCancel.gameObject.SetActive(true);
            _objInfo.SetActive(false);
        }
        else
        {
            _objUsing.SetActive(false);
            _btnCancel.gameObject.SetActive(false);
            _btnExChange.gameObject.SetActive(false);
            _objInfo.SetActive(false);

            // Other rows show either the countdown or the use button, chosen by the shared
            // cooldown; exchange and info stay hidden.
            var baseIconCd = Singleton<CoatingInfo>.Instance.Coating.cd - TimeManager.ServerTimestamp;
            if (baseIconCd >= 0)
            {
                _btnCD.gameObject.SetActive(true);
                _btnUse.gameObject.SetActive(false);
                _refreshTime.gameObject.SetActive(true);
                _refreshTime.text = GLobal.TimeFormat(baseIconCd);
            }
            else
            {
                _btnCD.gameObject.SetActive(false);
                _btnUse.gameObject.SetActive(true);
            }
        }
        // Permanent coatings (forever == 1) clear the time text; the rest show end_ts minus server
        // time through GLobal.TimeFormat.
        if (_data.forever == 1)
        {
            _txtTime.text = "";
        }
        else
        {
            _txtTime.text = Lang.Get("剩余激活时间：" + GLobal.TimeFormat(_data.end_ts - TimeManager.ServerTimestamp));
        }
    }

    /// <summary>
    /// Config-only row: every action button is hidden and the info panel shows a fixed state text.
    /// </summary>
    public void RefreshUnlock(cfg_coating baseData)
    {
        _baseData = baseData;
        _data = null;
        SetInfo();
        _btnUse.gameObject.SetActive(false);
        _btnCancel.gameObject.SetActive(false);
        _btnExChange.gameObject.SetActive(false);

        _objUsing.SetActive(false);
        _objInfo.SetActive(true);
        _txtState.text = Lang.Get("敬请期待");
        _txtTime.text = "";
    }

    /// <summary>
    /// Row known only by config id: the exchange button is the one action shown, and _data stays
    /// null, so the timer only clears the time text.
    /// </summary>
    public void RefreshFreeCoating(int coatingId)
    {
        _baseData = Cfg.Coating.GetData(coatingId);
        _data = null;
        SetInfo();
        _btnUse.gameObject.SetActive(false);
        _btnCancel.gameObject.SetActive(false);
        _btnExChange.gameObject.SetActive(true);

        _objUsing.SetActive(false);
        _objInfo.SetActive(false);
        _txtTime.text = "";
    }

    /// <summary>
    /// Name, description and icon come from _baseData; the extra buff line shows only when _data is
    /// set, which is on rows filled by Refresh.
    /// </summary>
    private void SetInfo()
    {
        _txtName.text = _baseData.name;
        _txtDesc.text = _baseData.desc;
        _imgIcon.sprite = Cfg.Coating.GetIcon(_baseData.icon);
        if (_data != null)
        {
            _buff1.text = Cfg.Coating.GetData(_baseData.id).Describe;
            _buff1.gameObject.SetActive(true);
        }
        else
        {
            _buff1.gameObject.SetActive(false);
        }
    }
}
