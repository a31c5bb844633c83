/*
 * Shows the reform step of one ship: its current and next star level and quality, the blueprint
 * parts the step costs, and how much each growth stat gains, and sends the reform request. OnShow
 * works out the current and target quality and star, builds a GrowInfo from them, then Refresh
 * fills the ship labels, the parts counts and the attribute texts. StartReform checks the player's
 * level, the ship's limits and the parts locally, then asks ShipYardInfo to reform. Its callback
 * deducts parts and broadcasts ShipStarLvChanged, whose handler runs OnShow again so the dialog
 * moves on to the next step.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_ShipReform : Dialog
{
    /// <summary>
    /// Filled by InitRef from the children of Main/Level01 in hierarchy order; RefreshAttribute
    /// writes indexes 0 to 3, so at least four Text children must exist.
    /// </summary>
    public Text[] _TextCurrentAttri;
    public Text[] _TextUpAttributes;
    private Text _textShipClipName;
    private Text _textShipClip;
    private Text _textNeedShipClip;
    private Image _needShipClipImage;
    private Text _shipStar;
    private Text _nextShipStar;

    private Image _shipImg;
    private Image _shipBgImg;
    private Image _nextShipImg;
    private Image _nextShipBgImg;

    private Button _btnStart;
    private Button _btnAdd;
    private GameObject _img_arrow;
    private GameObject _obj2;
    private Transform _level2Transform;

    private Button _closeBtn;

    /// <summary>
    /// Width limit for the widest current-attribute text; any excess shifts the Level02 column
    /// right by the same amount.
    /// </summary>
    private int _attri1TextStandardLen = 280;
    /// <summary>
    /// Local x of the Level02 column when no shift is needed.
    /// </summary>
    private int __attri2TextOriginX = 137;

    private int _ShipId; //当前战舰id
    /// <summary>
    /// Cached by RefreshBluePrint and read in the reform callback to deduct parts, so it holds the
    /// count from the last refresh, not one read at reply time.
    /// </summary>
    private int ReformNeedPickNum;

    private GrowInfo growInfo;
    /// <summary>
    /// The ori_ and next_ fields are the quality and star before and after one reform step, set by
    /// OnShow and read by the label refresh, GrowInfo and the reform callback.
    /// </summary>
    private int ori_qua;
    private int next_qua;
    private int ori_star;
    private int next_star;

    private GameObject _remind;


    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Delay; }
    }

    public void OnShow(int shipId)
    {
        _ShipId = shipId;
        P_ShipInfo info = Uinfo.Instance.ShipYard.FindShip(_ShipId);
        ori_qua = info.qua;
        next_qua = info.qua;
        ori_star = info.star_lv;
        next_star = info.star_lv;
        // A ship with star upgrades disabled, or at max quality and star 4, gets an all-zero
        // GrowInfo, so every SetTextAtt call shows MAX and hides the start button.
        if (info.disable_update_star == 1 || (info.qua == info.GetMaxQua() && info.star_lv == 4))
        {
            growInfo = new GrowInfo();
            Refresh();
        }
        else
        {
            // Star 4 rolls over to star 0 of the next quality, e.g. quality 2 star 4 gives target
            // quality 3 star 0; the clamp keeps the target within 1 and the ship's max quality.
            if (info.star_lv == 4)
            {
                ori_star = info.star_lv;
                next_star = 0;
                next_qua = Mathf.Clamp(info.qua + 1, 1, info.GetMaxQua());
            }
            else
            {
                ori_star = info.star_lv;
                next_star = info.star_lv + 1;
            }

            growInfo = new GrowInfo(info, ori_qua, ori_star, next_qua, next_star);

            Refresh();
        }

        // The item id is a fixed base plus the current quality, so the add button's reminder
        // depends on which quality the ship is at.
        int prop = 100298 + info.qua;
        _remind.gameObject.SetActive(Singleton<BagInfo>.Instance.GetItemCount(prop) > 0);
    }

    private void Refresh()
    {
        RefreshStarQuality(); //刷新战舰等级  
        RefreshBluePrint(); //刷新蓝图
        RefreshAttribute(); //刷新战舰属性
        ExposedUI.Expose(new S_ModifyConfirmButton(_btnStart, Uinfo.Instance.ShipYard.FindShip(_ShipId)));
    }

    public void RefreshStarQuality()
    {
        P_ShipInfo info = Uinfo.Instance.ShipYard.FindShip(_ShipId);
        if (info == null)
            return;
        // The interpolated string first builds a format holding the colour tag and the localized
        // "{0}{1}" pattern, then string.Format fills in the ship name and ReformNum[ori_star];
        // ReformNum must cover stars 0 to 4.
        _shipStar.text = string.Format($"<Color={_ColorConfig.GetQuaColorText(ori_qua)}>{Lang.Get("{0}{1}")}</Color>"
            , Cfg.Ship.GetShipName(info.ship_id),
            Constans.ReformNum[ori_star]);

        _nextShipStar.text = string.Format($"<Color={_ColorConfig.GetQuaColorText(next_qua)}>{Lang.Get("{0}{1}")}</Color>"
            , Cfg.Ship.GetShipName(info.ship_id),
            Constans.ReformNum[next_star]);

        _shipImg.sprite = Cfg.Ship.GetShipIcon(info.ship_id);
        _nextShipImg.sprite = Cfg.Ship.GetShipIcon(info.ship_id);
        // Both backgrounds are tinted by quality, so the two sides differ only when the step
        // changes quality.
        _shipBgImg.color = _ColorConfig.GetQuaColorHSV(ori_qua);
        _nextShipBgImg.color = _ColorConfig.GetQuaColorHSV(next_qua);
    }

    /// 刷新属性
    private void RefreshAttribute()
    {
        // This runs as the ShipAttributeChanged handler too, so it returns early when the dialog
        // is not on screen.
        if (!DialogManager.IsDialogShown(nameof(_D_Top_ShipReform)))
            return;

        // Current values come from the ship's real quality and star, rounded to 2 decimals; the
        // first row uses GetEquipTypeGrowthName as its format string.
        P_ShipInfo info = Uinfo.Instance.ShipYard.FindShip(_ShipId);
        // 当前属性
        _TextCurrentAttri[0].text = string.Format(
            info.GetEquipTypeGrowthName(),
            string.Format("<Color=#ffff66ff>{0}</Color>",
                Math.Round(info.GetAttackGrowth(info.qua, info.star_lv), 2)));
        _TextCurrentAttri[1].text = string.Format(Lang.Get("激光防御成长:{0}"),
            string.Format("<Color=#ffff66ff>{0}</Color>",
                Math.Round(info.GetShieldGrowth(info.qua, info.star_lv), 2)));
        _TextCurrentAttri[2].text = string.Format(Lang.Get("制空防御成长:{0}"),
            string.Format("<Color=#ffff66ff>{0}</Color>",
                Math.Round(info.GetAircraftGrowth(info.qua, info.star_lv), 2)));
        _TextCurrentAttri[3].text = string.Format(Lang.Get("士兵载量成长:{0}"),
            string.Format("<Color=#ffff66ff>{0}</Color>",
                Math.Round(info.GetHpGrowth(info.qua, info.star_lv), 2)));

        // 升级属性
        SetTextAtt(_TextUpAttributes[0], growInfo.atk);
        SetTextAtt(_TextUpAttributes[1], growInfo.shield);
        SetTextAtt(_TextUpAttributes[2], growInfo.anticraft);
        SetTextAtt(_TextUpAttributes[3], growInfo.hp_max);

        // Deferred one frame so the widths are measured after the new texts are set. Example:
        // widest 320 against limit 280 moves Level02 to x = 137 + 40 = 177; a width of 280 or less
        // restores x 137.
        _Scheduler.Instance.PerformInNextFrame(() =>
        {
            // 处理第二个属性栏位
            float max = 0.0f;
            foreach (var text in _TextCurrentAttri)
            {
                if (text.preferredWidth > max)
                    max = text.preferredWidth;
            }

            if (max <= _attri1TextStandardLen)
            {
                // 归位原来的位置
                _level2Transform.localPosition = new Vector3(__attri2TextOriginX, _level2Transform.localPosition.y,
                    _level2Transform.localPosition.z);
            }
            else
            {
                _level2Transform.localPosition = new Vector3(__attri2TextOriginX + max - _attri1TextStandardLen,
                    _level2Transform.localPosition.y,
                    _level2Transform.localPosition.z);
            }
        });
    }

    /// <summary>
    /// Each call also sets the shared visibility of the next-ship panel, arrow and start button, so
    /// of the four calls in RefreshAttribute, the last one (hp_max) decides them.
    /// </summary>
    private void SetTextAtt(Text t, float n)
    {
        if (n > 0)
        {
            _obj2.SetActive(true);
            _img_arrow.gameObject.SetActive(true);
            _btnStart.gameObject.SetActive(true);
            t.text = "+" + Math.Round(n, 2);
        }
        else
        {
            _obj2.SetActive(false);
            _img_arrow.gameObject.SetActive(false);
            _btnStart.gameObject.SetActive(false);
            t.text = "MAX";
        }
    }

    // 刷新蓝图
    private void RefreshBluePrint()
    {
        P_ShipInfo info = Uinfo.Instance.ShipYard.FindShip(_ShipId);
        // Part cost is looked up from the current star level, which is the cost of going to the
        // next one.
        int nextPickNum = Cfg.Ship.GetNextLvPickNum(info.ship_id, info.star_lv);
        ReformNeedPickNum = nextPickNum;

        var bag = Uinfo.Instance.Bag.GetItem(Cfg.Ship.GetPlayerShipData(info.ship_id).itemid);
        var haveNum = bag != null ? bag.count : 0;
        int itemid = Cfg.Ship.GetPlayerShipData(_ShipId).itemid;
        _needShipClipImage.sprite = Cfg.Item.GetItemIcon(itemid);
        _textShipClipName.text = Cfg.Item.GetItemName(Cfg.Ship.GetPlayerShipData(info.ship_id).itemid);
        _textShipClip.text = GLobal.NumFormat(haveNum) ?? "";
        _textNeedShipClip.text = nextPickNum.ToString() ?? "";
        // When short of parts the count turns red, and the add button appears only if the ship can
        // still be upgraded, using the same limits as OnShow.
        if (haveNum < nextPickNum)
        {
            _textShipClip.color = Color.red;
            var shipInfo = Uinfo.Instance.ShipYard.FindShip(_ShipId);
            _btnAdd.gameObject.SetActive(shipInfo.disable_update_star != 1 &&
                                         !(shipInfo.qua == shipInfo.GetMaxQua() && shipInfo.star_lv == 4));
        }
        else
        {
            _textShipClip.color = Color.white;
            _btnAdd.gameObject.SetActive(false);
        }
    }


    public override bool IsFullScreen()
    {
        return false;
    }


    protected override void OnCreate()
    {
        // Star or quality changes rerun OnShow so the targets, GrowInfo and all labels are
        // recomputed; item updates refresh only the ship labels.
        AddEvent(EventCenter.Instance.ShipAttributeChanged, RefreshAttribute);

        // 升星或升品 则 刷新数据
        AddEvent(EventCenter.Instance.ShipStarLvChanged, () => { OnShow(_ShipId); });
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, RefreshStarQuality);
        _btnAdd.onClick.AddListener(ToGetShipPick);
        _btnStart.onClick.AddListener(() => { StartReform(_ShipId); });
        _closeBtn.onClick.AddListener(Close); //关闭
    }

    /// <summary>
    /// Plays one UI sound, waits one second, then plays a second one.
    /// </summary>
    private IEnumerator StartSoundEffect()
    {
        Game.Instance.AudioManager.PlaySound(AudioType.UI, 13);
        yield return new _WaitForSeconds(1f);
        Game.Instance.AudioManager.PlaySound(AudioType.UI, 15);
    }

    //舰船强化
    /// <summary>
    /// 舰船升级(强化)
    /// </summary>
    /// <param name="shipid">舰船id</param>
    private void StartReform(int shipid)
    {
        //判断指挥官等级是否满足要求,未满足返回
        if (Uinfo.Instance.Player.Info.ulevel < Uinfo.Instance.ShipYard.UnlockReformLv)
        {
            Alert.Ok(Lang.Get("指挥官等级 {0} 级开启", Uinfo.Instance.ShipYard.UnlockReformLv), null);
            return;
        }

        //判断如果该舰船是顶配,则返回
        P_ShipInfo ship = Uinfo.Instance.ShipYard.FindShip(shipid);
        if (ship.disable_update_star == 1)
        {
            Alert.Ok(Lang.Get("战舰已升到顶型"), null);
            return;
        }

        if (ship.qua == ship.GetMaxQua() && ship.star_lv == 4)
        {
            Alert.Ok(Lang.Get("战舰已升至顶级"), null);
            return;
        }

        int nextPickNum = Cfg.Ship.GetNextLvPickNum(ship.ship_id, ship.star_lv); //强化需要的零件数量
        var bag = Uinfo.Instance.Bag.GetItem(Cfg.Ship.GetPlayerShipData(ship.ship_id).itemid);
        var haveNum = bag != null ? bag.count : 0;
        //判断是否已有充足的零件、未满足返回
        if (haveNum < nextPickNum)
        {
            Alert.Ok(Lang.Get("零件不足，前往造舰或展开基地战有几率得到战舰零件"), null);
            return;
        }

        //满足要求之后服务器判断是否可以强化   
        Singleton<ShipYardInfo>.Instance.ReformShip(_ShipId, () =>
        {
            var shipData = Cfg.Ship.GetPlayerShipData(_ShipId);

            // Quality differs only after a star-4 rollover; then the quality event fires and
            // tech-clone state is refreshed and checked with the old and new quality.
            if (ori_qua != next_qua)
            {
                EventCenter.Instance.ShipQuaChanged.Broadcast();
                Uinfo.Instance.ShipYard.RefreshAllShowTechClone();

                Singleton<ShipYardInfo>.Instance.DetectTechCloneCondUpdate("200", new P_TechCloneDetectCondition
                {
                    type = Cfg.Ship.GetPlayerShipData(_ShipId).type,
                    qua = next_qua,
                    oldQua = ori_qua
                });
            }

            // Parts are taken from the local bag before the blueprint refresh, so the counts shown
            // are already reduced. The star event that follows reruns OnShow for the next step.
            Uinfo.Instance.AddItem(shipData.itemid, -ReformNeedPickNum, false);
            RefreshBluePrint();
            EventCenter.Instance.ShipStarLvChanged.Broadcast();
            EventCenter.Instance.ShipAttributeChanged.Broadcast();
            StartCoroutine(StartSoundEffect());
        });
    }

    /// <summary>
    /// Opens the quick-get dialog for the blueprint with the part count for the next star; its
    /// callback closes the airship, fleet and this dialog if they are open.
    /// </summary>
    private void ToGetShipPick()
    {
        var ship = Singleton<ShipYardInfo>.Instance.FindShip(_ShipId);
        var itemid = Cfg.Ship.GetPlayerShipBlueprint(_ShipId);
        DialogManager.Show<_D_QuickGetProp>().OnShowDrawing(itemid, Cfg.Ship.GetNextLvPickNum(ship.ship_id, ship.star_lv),
            () =>
            {
                if (DialogManager.GetInstanceOfDialog<_D_Airship>())
                    DialogManager.GetInstanceOfDialog<_D_Airship>().Close();
                if (DialogManager.GetInstanceOfDialog<_D_Fleet>())
                    DialogManager.GetInstanceOfDialog<_D_Fleet>().Close();
                if (DialogManager.GetInstanceOfDialog<_D_Top_ShipReform>())
                    DialogManager.GetInstanceOfDialog<_D_Top_ShipReform>().Close();
            });
    }

    /// <summary>
    /// Paths are fixed to the prefab layout; the two attribute arrays take child order, so the
    /// order of Level01 and Level02 children decides which stat each index shows.
    /// </summary>
    protected override void InitRef()
    {
        _TextCurrentAttri = transform.Find("Main/Level01").GetComponentsInChildren<Text>();
        _TextUpAttributes = transform.Find("Main/Level02").GetComponentsInChildren<Text>();

        _textShipClipName = transform.Find<Text>("Main/Inf/List01/ClipName");
        _textShipClip = transform.Find<Text>("Main/Inf/List01/HaveClip");
        _textNeedShipClip = transform.Find<Text>("Main/Inf/List01/NeedClip");
        _needShipClipImage = transform.Find<Image>("Main/Inf/List01/Icon/Image");
        _shipStar = transform.Find<Text>("Main/ships/Bg1/Icon/Text");
        _nextShipStar = transform.Find<Text>("Main/ships/Bg2/Icon/Text");
        _shipImg = transform.Find<Image>("Main/ships/Bg1/Icon/ImageIcon");
        _shipBgImg = transform.Find<Image>("Main/ships/Bg1/Icon/ImageBg");
        _nextShipImg = transform.Find<Image>("Main/ships/Bg2/Icon/ImageIcon");
        _nextShipBgImg = transform.Find<Image>("Main/ships/Bg2/Icon/ImageBg");

        _btnStart = transform.Find<Button>("Main/Button");
        _btnAdd = transform.Find<Button>("Main/Inf/List01/Button");
        _img_arrow = transform.Find<Transform>("Main/Img_arrow").gameObject;
        _obj2 = transform.Find<Transform>("Main/ships/Bg2").gameObject;
        _level2Transform = transform.Find("Main/Level02");
        _closeBtn = transform.Find<Button>("CloseButton");
        // The reminder is a child of the add button, so it is found through that button.
        _remind = _btnAdd.transform.Find("Remind").gameObject;
    }
}

/// <summary>
/// Holds how much each growth stat changes over one reform step; the empty constructor leaves all
/// values 0, which the dialog shows as MAX.
/// </summary>
public class GrowInfo
{
    public string weapon;
    public float atk;
    public float shield;
    public float anticraft;
    public float hp_max;

    public GrowInfo()
    {
    }

    /// <summary>
    /// Each field is target growth minus current growth, e.g. attack growth 1.2 at quality 2 star 4
    /// and 1.5 at quality 3 star 0 gives atk 0.3, shown as "+0.3".
    /// </summary>
    public GrowInfo(P_ShipInfo info, int ori_qua, int ori_star, int next_qua, int next_star)
    {
        atk = info.GetAttackGrowth(next_qua, next_star) - info.GetAttackGrowth(ori_qua, ori_star);
        shield = info.GetShieldGrowth(next_qua, next_star) - info.GetShieldGrowth(ori_qua, ori_star);
        anticraft = info.GetAircraftGrowth(next_qua, next_star) - info.GetAircraftGrowth(ori_qua, ori_star);
        hp_max = info.GetHpGrowth(next_qua, next_star) - info.GetHpGrowth(ori_qua, ori_star);
    }
}
