/*
 * Drives the top strip of an owned captain's panel: name and level, medal-upgrade progress,
 * assigned ship, formation (sect), and the captured or executed status with its countdown slider.
 * RefreshCid stores the captain id and refreshes the sect, name, patch and ship parts in one go.
 * Status and countdown are refreshed separately through RefreshStatus and RefreshCatchedTs, which
 * take the id as an argument. Button handlers read the _cid field when clicked, so they always act
 * on the captain set by the most recent RefreshCid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _CaptFrontBtns : JDBehaviour
{
    #region cpt_Top

    Text _textCaptainName;
    Image _captainNameBg;
    Text _textPatchCount;
    Button _btnPatchCount;
    Image _iconPatchCount;

    Button _btnAddShip;
    GameObject _objAddShipRedPoint;
    Button _btnSelectShip;
    Image _iconSelectShip;
    Text _textShipName;

    GameObject _objFormation;
    Button _formationBtn;
    Image _formationImg;
    JDText _textFormation;
    HorizontalLayoutGroup _sectLayout;
    /// <summary>
    /// Sect id for the current captain, cached by RefreshSect. It decides whether the formation
    /// icon is shown and whether the button is enabled.
    /// </summary>
    int _sectId;

    GameObject _statusObj;
    Text _statusText;//被俘 / 死亡
    Text _nextTime;//倒计时
    Image _fillColor;
    Slider _slider;
    Text _arrestedPlace;

    Canvas _canvasFrontPanel;

    /// <summary>
    /// Current captain id, set only by RefreshCid and read by every handler and refresh method
    /// without an id argument.
    /// </summary>
    int _cid;

    public override void Awake()
    {
        base.Awake();
        Transform trans = transform;
        _canvasFrontPanel = GetComponent<Canvas>();

        _textPatchCount = trans.Find<Text>("UpgradePatch/TextPatchCount");
        _btnPatchCount = trans.Find<Button>("UpgradePatch");
        _iconPatchCount = trans.Find<Image>("UpgradePatch");
        
        _textCaptainName = trans.Find<Text>("Lv_02/TextName");
        _captainNameBg = trans.Find<Image>("Lv_02");

        _btnAddShip = trans.Find<Button>("AddShip2");
        _objAddShipRedPoint = trans.Find("AddShip2/RedPoint").gameObject;
        _btnSelectShip = trans.Find<Button>("SelectShip"); ;
        _textShipName = trans.Find<JDText>("SelectShip/Text");
        _iconSelectShip = _btnSelectShip.transform.FindImage("Icon");

        _objFormation = trans.Find<Button>("Formation").gameObject;
        _formationBtn = _objFormation.GetComponent<Button>();
        _sectLayout = _objFormation.GetComponent<HorizontalLayoutGroup>();
        _textFormation = _objFormation.transform.Find<JDText>("Text");
        _formationImg = _objFormation.transform.Find<Image>("icon");


        _statusObj = trans.Find("inf_01").gameObject;
        _statusText = trans.Find<Text>("inf_01/Text");
        _nextTime = trans.Find<Text>("inf_01/Slider/Text");
        _fillColor = trans.Find<Image>("inf_01/Slider/Fill Area/Fill");
        _slider = trans.Find<Slider>("inf_01/Slider");

        _arrestedPlace = trans.Find<Text>("inf_01/Text_place");

        // Listeners are added once in Awake and read _cid when clicked, so they never need to be
        // rebound when the captain changes.
        AddBtnListener();
    }

    void AddBtnListener()
    {
        _btnPatchCount.onClick.AddListener(() =>
        {
            // 判断是否被俘
            if (Singleton<CaptainInfo>.Instance.CheckArrestedShowTip(_cid))
                return;

            DialogManager.Show<_D_Top_CaptainQua>().OnShow(_cid);
        });

        _btnAddShip.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_SelectCaptainShip>().OnShow(_cid);
        });

        _btnSelectShip.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_SelectCaptainShip>().OnShow(_cid);
        });

        // Opens the sect strategy dialog only if a sect-and-page entry exists for the captain.
        // Otherwise the click does nothing.
        _formationBtn.onClick.AddListener(() =>
        {
            DataCaptSect.SectAndPage sect = Cfg.CaptSect.GetSectIdByCaptain(_cid);
            if (sect == null)
                return;
            DialogManager.Show<_D_SectStrategy>().ShowType(sect);
        });
    }

    /// <summary>
    /// Sets the id before the refreshes, because each of them reads _cid. It does not touch the
    /// status block, which RefreshStatus handles.
    /// </summary>
    public void RefreshCid(int cid)
    {
        _cid = cid;
        RefreshSect();
        RefreshCaptName();
        RefreshPatchCount();
        RefreshSelectShip();
    }

    public void RefreshSect()
    {
        _sectId = Cfg.CaptSect.GetSectId(_cid);
        _textFormation.text = Cfg.CaptSect.GetSectNameByCid(_cid);
        // Sets the label width to its preferred text width plus 2 units so the horizontal layout
        // can place the icon beside it.
        _textFormation.rectTransform.sizeDelta = new Vector2(_textFormation.preferredWidth + 2f, _textFormation.rectTransform.sizeDelta.y);

        // The icon is shown and tinted only when the sect id is a configured sect. Otherwise it is
        // hidden and the label stands alone.
        if (Cfg.CaptSect.ContainSect(_sectId))
        {
            _formationImg.gameObject.SetActive(true);
            _formationImg.sprite = Cfg.CaptSect.GetSectSprite(_sectId);
            _formationImg.color = new Color(90f / 255, 222f / 255, 1f, 1f);
        }
        else
        {
            _formationImg.gameObject.SetActive(false);
        }

        List<int> _captSectTypes = Cfg.CaptSect.GetOpenSectTypes();
        // The button is enabled only when both the icon-open check for 40 passes and the captain's
        // sect is one of the open sect types. Either failing disables it.
        if (Cfg.IconOpen.IsUnlock(40) && _captSectTypes.Contains(_sectId))
        {
            _formationBtn.interactable = true;
        }
        else
        {
            _formationBtn.interactable = false;
        }

        // The label width changed above, so the layout's horizontal input is recalculated.
        _sectLayout.CalculateLayoutInputHorizontal();
    }

    public void RefreshPatchCount()
    {
        //指挥官界面消失时，自己销毁不处理
        if (!DialogManager.IsDialogShown<_D_Captain>())
            return;

        // An unowned captain has no entry in CaptainDic, so the method stops before indexing it.
        if (!Singleton<CaptainInfo>.Instance.ContainsCapt(_cid))
            return;

        cfg_captain cfg = Cfg.Captain.GetCaptainData(_cid);
        P_Captain captInfo = Singleton<CaptainInfo>.Instance.CaptainDic[_cid];
        _btnPatchCount.GetComponent<Image>().color = _ColorConfig.GetLightQuaColorHSV(captInfo.qua);
        _iconPatchCount.color = _ColorConfig.GetLightQuaColorHSV(captInfo.qua);
        // Patches are counted as the captain's summon item held in the bag. The needed count
        // depends on the captain's current quality.
        long patch = MainContext.GetModule<BagInfo>().GetItemCount(cfg.summons_itemid);
        int needCount = Cfg.Captain.GetQuaUpPathCost(_cid, captInfo.qua);
        string colorHex16 = "99FFFF";
        // A cost of 0 shows the max-level text. Otherwise a shortfall shows "held/needed" with the
        // held count colored, e.g. 30 of 50 gives "30/50". Having enough shows the upgrade prompt.
        if (needCount != 0)
        {
            if (patch < needCount)
            {
                _textPatchCount.text = string.Format("<color=#{2}>{0}</color>/{1}", patch, needCount, colorHex16);
            }
            else
            {
                _textPatchCount.text = Lang.Get("勋章升级");
            }
        }
        else
        {
            _textPatchCount.text = Lang.Get("等级已满");
        }
    }

    /// <summary>
    /// The default of -1 means the captain's stored level is shown. Any other value is displayed in
    /// its place, for example a level passed in by the caller.
    /// </summary>
    public void RefreshCaptName(int lv = -1)
    {
        cfg_captain cfg = Cfg.Captain.GetCaptainData(_cid);
        // The config is read before this check, but it is only used after the captain is confirmed
        // as owned.
        if (!Singleton<CaptainInfo>.Instance.ContainsCapt(_cid))
            return;

        P_Captain captInfo = Singleton<CaptainInfo>.Instance.GetCaptInfo(_cid);

        if (lv == -1 )
        {
            lv = captInfo.captain_lv;
        }

        _textCaptainName.text = Lang.Get("Lv.{0} {1}",lv,cfg.name);
        _captainNameBg.color = _ColorConfig.GetQuaColorHSV(captInfo.qua);
    }

    /// <summary>
    /// capture_info.status 1 means captured, with a red fill and a capture location. Status 2 means
    /// executed, with a green fill and no location. Any other status, or an unowned captain, hides
    /// the whole status block.
    /// </summary>
    public void RefreshStatus(int cid)
    {
        if (Singleton<CaptainInfo>.Instance.CaptainDic.ContainsKey(cid))
        {
            P_CaptArrested info = Singleton<CaptainInfo>.Instance.CaptainDic[cid].capture_info;
            if (info.status == 1) //被俘
            {
                _statusObj.SetActive(true);
                _statusText.text = Lang.Get("被俘");
                _fillColor.color = Color.red;
                RefreshCatchedTs(cid);

                // The location line is built only when a capturer name is present. It is formatted
                // as capturer name, base name and the building name for ID_1050. Without a name it
                // is cleared so an earlier captain's text does not remain.
                if (!string.IsNullOrEmpty(info.capture_name))
                {
                    var baseName = GameText.GetBaseName(info.capture_base_index);
                    _arrestedPlace.text = string.Format(Lang.Get("{0}的{1}{2}"), info.capture_name, baseName, Cfg.Building.GetBuildingName(BuildingID.ID_1050));
                }
                else
                    _arrestedPlace.text = string.Empty;
                
            }
            else if (info.status == 2) //死亡
            {
                _statusObj.SetActive(true);
                _arrestedPlace.text = string.Empty;
                _statusText.text = Lang.Get("被处决");
                _fillColor.color = Color.green;

                RefreshCatchedTs(cid);
            }
            else
            {
                _statusObj.SetActive(false);
            }
        }
        else
        {
            _statusObj.SetActive(false);
        }
    }

    public void RefreshSelectShip() //刷新战舰选择相关
    {
        //指挥官界面消失时，自己销毁不处理
        if (!DialogManager.IsDialogShown<_D_Captain>())
            return;

        if (Singleton<CaptainInfo>.Instance.CaptainDic.ContainsKey(_cid))
        {
            P_Captain captInfo = Singleton<CaptainInfo>.Instance.CaptainDic[_cid];
            // A ship_id of 0 means no ship is assigned, so the add-ship button replaces the ship
            // selector and its red point is turned off.
            if (captInfo.ship_id == 0)
            {
                _btnAddShip.gameObject.SetActive(true);
                _btnSelectShip.gameObject.SetActive(false);
                _objAddShipRedPoint.SetActive(false);
            }
            else
            {
                _btnAddShip.gameObject.SetActive(false);
                _btnSelectShip.gameObject.SetActive(true);

                _iconSelectShip.sprite = Cfg.Ship.GetShipIcon(captInfo.ship_id);
                _textShipName.text = Cfg.Ship.GetShipName(captInfo.ship_id);
                // The ship's quality colors both the name text and a lighter tint of the selector
                // background.
                _textShipName.color = _ColorConfig.GetQuaColor(Singleton<ShipYardInfo>.Instance.GetShipQua(captInfo.ship_id));
                _btnSelectShip.GetComponent<Image>().color = _ColorConfig.GetLightQuaColorHSV((Singleton<ShipYardInfo>.Instance.GetShipQua(captInfo.ship_id)));
            }
        }
        else
        {
            // An unowned captain shows neither ship button.
            _btnAddShip.gameObject.SetActive(false);
            _btnSelectShip.gameObject.SetActive(false);
        }

    }

   

    /// <summary>
    /// Fills the countdown text and progress slider for statuses 1 and 2 from server time. Other
    /// statuses leave them unchanged.
    /// </summary>
    public void RefreshCatchedTs(int cid)
    {
        if (Singleton<CaptainInfo>.Instance.CaptainDic.ContainsKey(cid))
        {
            P_CaptArrested info = Singleton<CaptainInfo>.Instance.CaptainDic[cid].capture_info;

            if (info.status == 1) //被俘
            {
                long now = TimeManager.ServerTimestamp;

                // Seconds remaining until refresh_ts. Once this goes negative, the text switches
                // from the countdown to the in-progress message.
                long toMove = info.refresh_ts - now;
                if (toMove >= 0)
                {
                    _nextTime.text = string.Format(Lang.Get("处决倒计时:{0}"), GLobal.TimeFormat(toMove, true, true));
                }
                else
                {
                    _nextTime.text = string.Format(Lang.Get("处决中"));
                }
                // The slider shows the elapsed fraction of the start_ts to refresh_ts window. With
                // start 1000, refresh 1600 and now 1300, it is 300 / 600 = 0.5. Past refresh_ts
                // the ratio goes above 1, and the Slider clamps it to its own range.
                _slider.value = (now - info.start_ts)/((float)(info.refresh_ts - info.start_ts));
            }
            else if (info.status == 2) //死亡
            {
                long now = TimeManager.ServerTimestamp;

                long toMove = info.refresh_ts - now;
                if (toMove >= 0)
                {
                    _nextTime.text = string.Format(Lang.Get("复活倒计时:{0}"), GLobal.TimeFormat(toMove, true, true));
                }
                else
                {
                    _nextTime.text = string.Format(Lang.Get("复活中"));
                }

                // Same elapsed-fraction formula as the captured case, with the window counting
                // toward revival instead of execution.
                _slider.value = (now - info.start_ts) / ((float)(info.refresh_ts - info.start_ts));
            }
        }
    }

    /// <summary>
    /// Sets the sorting order on this object's own Canvas so the strip can be layered against other
    /// canvases.
    /// </summary>
    public void SetSortingOrder(int zorder)
    {
        _canvasFrontPanel.sortingOrder = zorder;
    }
    #endregion
}
