/*
 * Drives one slot of the fleet panel bound to a P_ShipSdInfo. OnShow picks the locked, free or
 * occupied layout, and in the occupied case ShowInfo fills the ship's icon, level, name, soldier
 * slider and attack interval. The soldier caption is written by ShowText, which runs from ShowInfo
 * and on each SdShipChange event, and by DoShowText, which runs every second from the time
 * manager. OnShow sets _delay, and only the Delay call at the end of ShowText clears it 0.75
 * seconds later, so the per-second ticks stay silent until ShowText has run at least once after a
 * show.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _ShipSDItem
{
    private GameObject _objBuzy;
    private GameObject _objFree;
    private GameObject _objLock;

    private Image _imageIcon, _imageIconBg, _imgShipType;
    private Button _btnShipDetail;
    private Text _txtName, _txtLv;

    private Slider _sldSolider;
    private Text _txtSolider;
    private Button _btnAdd;
    private Button _btnChange;
    private Text _txtInt;  //攻击间隔
    private Image _fillRect1;
    //Free
    private Button _btnUp;
    //Lock
    private Text _txtLock;
    /// <summary>
    /// 星际星际会议数据
    /// </summary>
    private P_ShipSdInfo _info;

    private P_ShipInfo _shipData;
    private readonly Transform _transform;
    private readonly System.Action<long> _onTimePassSecond;

    /// <summary>
    /// 是否显示补兵中
    /// </summary>
    private bool _show;
    /// <summary>
    /// Blocks the per-second DoShowText; it is set true by OnShow and cleared by the callback that
    /// Delay schedules.
    /// </summary>
    private bool _delay;
    /// <summary>
    /// Dot counter for the repairing caption, cycling 0, 1, 2, 3 and back to 0; ShowText and
    /// DoShowText share it, so both advance the same animation.
    /// </summary>
    private int _i;

    public _ShipSDItem(Transform t)
    {
        _transform = t;
        _i = 0;
        _objBuzy = _transform.Find("Busy").gameObject;
        _objFree = _transform.Find("Free").gameObject;
        _objLock = _transform.Find("Lock").gameObject;

        _imageIcon = _transform.Find<Image>("Busy/Icon/Img_icon");
        _imageIconBg = _transform.Find<Image>("Busy/Icon/Img_bg");
        _imgShipType = _transform.Find<Image>("Busy/ImagesIcon/ImagesIcon");
        _txtLv = _transform.Find<Text>("Busy/Icon/Text_lv");

        _btnShipDetail = _transform.Find<Button>("Busy/Btn_detail");
        _txtName = _transform.Find<Text>("Busy/Text_name");


        _sldSolider = _transform.Find<Slider>("Busy/Slider");
        _txtSolider = _transform.Find<Text>("Busy/Slider/Text_solider");
        _btnAdd = _transform.Find<Button>("Busy/Btn_addsoldier");
        _btnChange = _transform.Find<Button>("Busy/Btn_exchange");
        _fillRect1 = _transform.Find<Image>("Busy/Slider/Fill Area/FillRect");

        _txtInt = _transform.Find<JDText>("Busy/ImagesTime/Text");
      
        _btnUp = _transform.Find<Button>("Free");
        _txtLock = _transform.Find<Text>("Lock/Text_lockdesc");

        // Both subscriptions stay until the slot's object is destroyed, and are removed then.
        _onTimePassSecond = ts =>
        {
            DoShowText();
        };
        TimeManager.Instance.TimePassSecond += _onTimePassSecond;

        EventCenter.Instance.SdShipChange.AddListener(ShowText);
        JDBehaviourManager.RegisterOnDestroy(_transform.gameObject, go =>
        {
            TimeManager.Instance.TimePassSecond -= _onTimePassSecond;
            EventCenter.Instance.SdShipChange.RemoveListener(ShowText);
        });
    }

    public void OnShow(P_ShipSdInfo info, int index, SDShipState state)
    {
        _info = info;
        _show = false;

        // Holds the timer updates off until ShowText next runs and schedules Delay; in the locked
        // and free layouts nothing here calls ShowText, so only an SdShipChange event releases it.
        _delay = true;
        if (state == SDShipState.Lock)
        {
            _objBuzy.SetActive(false);
            _objFree.SetActive(false);
            _objLock.SetActive(true);
            _txtLock.text = Lang.Get("星际议会{0}级时特勤舰队舰位{1}解锁", (index - 1), index + 1);
        }
        else if (state == SDShipState.Free)
        {
            _objBuzy.SetActive(false);
            _objFree.SetActive(true);
            _objLock.SetActive(false);
            // The slot position handed to the dialog is index + 1, while the occupied layout's
            // change button uses info.index_pos.
            _btnUp.onClick.SetListener(() =>
            {
                DialogManager.Show<_D_Top_ChangeBattleFleet>()
                    .OnShow(null, -21, index + 1);
            });
        }
        else
        {
            _objBuzy.SetActive(true);
            _objFree.SetActive(false);
            _objLock.SetActive(false);
            _shipData = ShipYardInfo.Instance.FindShip(_info.ship_id);

            ShowInfo();

            //换船按钮
            _btnChange.onClick.SetListener(() =>
            {
                DialogManager.Show<_D_Top_ChangeBattleFleet>()
                             .OnShow(_shipData, -21,info.index_pos);
            });

           
            //补兵按钮
            _btnAdd.onClick.SetListener(() =>
            {
                // Cost grows with the missing share of soldiers and is rounded up: max 300 and
                // soldier 200 give ceil(100 * 100 / 300) = ceil(33.3) = 34.
                int gold = Mathf.CeilToInt((_info.max_soldier - _info.soldier) * 100f / _info.max_soldier);

                var dialog = Alert.YesNo(Lang.Get("是否花费{0}氪晶修复神盾局守卫？", gold));
                dialog.SetYesCallback(() =>
                {
                    // The purchase request is sent only when item 10 covers the cost, and the
                    // dialog closes whether or not it was sent.
                    if (ItemHelper.IsCountEnough(10, gold))
                        StarMeetingInfo.Instance.AddSoldierByGold(info.index_pos);

                    dialog.Close();
                });
            });
        }
    }

    public void ShowInfo()
    {
        DataShip data = Cfg.Ship;
        _txtSolider.text = "";
        _imageIcon.sprite = data.GetShipIcon(_shipData.ship_id);
        _imageIconBg.color = _ColorConfig.GetQuaColorHSV(_shipData.qua);
        _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(_shipData.type);
        _txtLv.text = string.Format(Lang.Get("Lv.{0}"), _shipData.ship_lv);
        _txtName.text = data.GetShipName(_shipData.ship_id) + " " + Constans.ReformNum[_shipData.star_lv];
        // The name colour comes from the quality that Uinfo looks up by ship id, while the icon
        // background uses _shipData.qua.
        _txtName.color = _ColorConfig.GetQuaColor(Uinfo.Instance.ShipYard.GetShipQua(_info.ship_id));

        // A full ship disables the add-soldier button and gets a green fill; any shortfall turns
        // the fill yellow. For 150 of 300 soldiers the slider shows 0.5.
        bool needSoldier = _info.soldier < _info.max_soldier;
        _sldSolider.value = _info.soldier / (float)_info.max_soldier;
        _fillRect1.color = needSoldier ? _ColorConfig.SliderYellow : _ColorConfig.SliderGreen;
        _btnAdd.interactable = needSoldier;

        _txtInt.text = string.Format(Lang.Get("攻击间隔{0}秒"), Cfg.Ship.GetShipAtkInterval(_shipData.ship_id));

        _btnShipDetail.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_Airship>()
                         .OnShow(_shipData, 1);
        });

        // Ends by running ShowText, which also starts the 0.75 second Delay that lets the timer
        // updates begin.
        ShowText();
    }
    public void ShowText()
    {
        if (_info == null)
        {
            return;
        }
        // The slot counts as repairing only while its ship is the one StarMeetingInfo marks as
        // being repaired.
        _show = _info.ship_id == StarMeetingInfo.Instance._repairingShipId;

        if (_show)
        {
            if (ResInfo.Instance.TotalEnergy > 0)
            {
                var output = Lang.Get("正在补兵");
                // Appends _i dots before advancing it, so successive calls show 0, 1, 2 and 3 dots
                // and then start over.
                for (int i = 0; i < _i; i++)
                {
                    output += ".";
                }
                _i++;
                if (_i == 4)
                {
                    _i = 0;
                }

                _txtSolider.text = output;
                _txtSolider.color = Color.white;
            }
            else
            {
                // With no energy left, a red warning replaces the repairing caption and its dots.
                _txtSolider.text = Lang.Get("能源不足");
                _txtSolider.color = Color.red;
            }
        }
        else
        {
            if (_info == null || _shipData == null)
            {
                return;
            }
            // A full ship shows its count, e.g. 300/300; otherwise the slot shows a green waiting
            // caption.
            if (_info.soldier >= _info.max_soldier)
            {
                _txtSolider.text = _info.soldier + "/" + _info.max_soldier;
                _txtSolider.color = Color.white;
            }
            else
            {
                _txtSolider.text = Lang.Get("等待补兵");
                _txtSolider.color = Color.green;
            }
        }
        // Reached only when ShowText did not return early, so a null _info or _shipData leaves
        // _delay unchanged.
        Delay();
    }
    /// <summary>
    /// Runs the same caption logic as ShowText but on the per-second tick. It reads _show as
    /// ShowText last set it instead of recomputing it, and does nothing while _delay is set.
    /// </summary>
    private void DoShowText()
    {
        if (_delay)
        {
            return;
        }
        if (_show)
        {
            if (ResInfo.Instance.TotalEnergy > 0)
            {
                string output = Lang.Get("正在补兵");
                for (int i = 0; i < _i; i++)
                {
                    output += ".";
                }
                _i++;
                if (_i == 4)
                {
                    _i = 0;
                }

                _txtSolider.text = output;
                _txtSolider.color = Color.white;
            }
            else
            {
                _txtSolider.text = Lang.Get("能源不足");
                _txtSolider.color = Color.red;

            }

        }
        else
        {
            if (_info == null || _shipData == null)
            {
                return;
            }
            if (_info.soldier >= _info.max_soldier)
            {
                _txtSolider.text = _info.soldier + "/" + _info.max_soldier;
                _txtSolider.color = Color.white;
            }
            else
            {
                _txtSolider.text = Lang.Get("等待补兵");
                _txtSolider.color = Color.green;

            }
        }
    }

    private void Delay()
    {
        // Each call schedules its own callback, so after repeated ShowText calls the flag is
        // cleared once the first 0.75 seconds pass.
        _Scheduler.Instance.PerformWithDelay(0.75f, () =>
        {
            _delay = false;

        });
    }
}
