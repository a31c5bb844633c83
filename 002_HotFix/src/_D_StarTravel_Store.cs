/*
 * Builds the star-travel storage dialog from StarTravelShopInfo data. Each refresh clears both
 * lists, then fills one with captain entries paired with their linked radar and the other with
 * radars that no captain links to. The dialog has two modes, set by OnShow or OnShowByShip. A
 * nonzero ship id limits captains to that ship's type and makes the put-on button equip directly
 * and then close the dialog. The StarTravelStoreUpdate event re-runs Refresh with the stored ship
 * id, so the mode survives updates, while CaptItemInPair and RadarItemInPair draw the two halves
 * of each pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

public class _D_StarTravel_Store : Dialog
{
    /// <summary>
    /// Assigned in InitRef, so it refers to the most recently initialised store dialog.
    /// </summary>
    public static _D_StarTravel_Store Instance;
    private Button _btnTip;
    private ListView _storeList;
    private ListView _radarList;
    private GameObject _objFreePage;
    private Text _freePageText;
    /// <summary>
    /// Ship the dialog was opened for, or 0 for the unfiltered storage view; OnStoreUpdate passes
    /// it back to Refresh so an update keeps the same filter.
    /// </summary>
    private int _shipId;

    protected override void InitRef()
    {
        Instance = this;
        _storeList = ListView.Create<StorePairItem>(transform.Find("Main_01/Scroll View"));
        _radarList = ListView.Create<RadarItem>(transform.Find("Main_01/Radar/Scroll View"));
        _objFreePage = transform.Find("Free_page").gameObject;
        _freePageText = transform.Find<Text>("Free_page/Text");
        _btnTip = transform.Find<Button>("Main_01/ButtonTip");
        // Showing and at once closing the captain skill tip hands it a callback that clears the
        // skill highlight on every pair in the store list; CaptItemInPair opens this same tip when
        // a skill is clicked.
        DialogManager.Show<_D_Top_CaptainSkillTip>().Init(()=>
        {
            for (int i = 0; i < _storeList._listItems.Count; i++)
            {
                var item = _storeList._listItems[i] as StorePairItem;
                item.CloseSel();
            }
        }).Close();
    }

    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate()
    {
        AddEvent(EventCenter.Instance.StarTravelStoreUpdate, OnStoreUpdate);

        _btnTip.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.StarTravelStore, _btnTip.transform.position, Direction.RightDown, 544, new Vector2(-25, 25));
        });
    }
    public void OnShowByShip(int shipId)
    {
        _shipId = shipId;
        Refresh(shipId);
    }
    public void OnShow()
    {
        _shipId = 0;
        Refresh();
    }
    private void OnStoreUpdate()
    {
        Refresh(_shipId);
    }

    /// <summary>
    /// The default 0 means no ship filter, which is why OnShow and OnStoreUpdate with _shipId 0
    /// give the full storage view.
    /// </summary>
    private void Refresh(int shipId = 0)
    {
        // The key joins the user id with a fixed suffix, so the flag is kept per account; it is
        // written on every refresh, not only the first.
        PlayerPrefs.SetInt(User.Uid + "starTravelGuideStore", 1);
        _storeList.Clear();
        _radarList.Clear();
        List<P_ST_Store_Info> StorageList = Singleton<StarTravelShopInfo>.Instance.GetStoreItem(1);  
        for (int i = 0; i < StorageList.Count; i++)
        {
            P_ST_Store_Info captEquipInfo = StorageList[i];
            // In ship mode a captain is skipped if its ship type differs from the target ship's
            // type, or if it already sits on that ship. For example, a captain whose ship_id
            // equals shipId is left out, while one of the same type on another ship is still
            // listed.
            if (shipId != 0)
            {
                cfg_armed_equip equipInfo = Cfg.StarTravel.GetEquipInfo(captEquipInfo.itemid);
                int shipType = Cfg.Captain.GetCaptainShipType(equipInfo.captain_id);
                if (Cfg.Ship.GetShipType(shipId) != shipType)
                    continue;
                if (captEquipInfo.ship_id == shipId)
                    continue;
            }
            // The radar paired with this captain may be null. CheckEquip lets null through, and
            // StorePairItem then hides the radar slot.
            P_ST_Store_Info radarEquipInfo = Singleton<StarTravelShopInfo>.Instance.GetRadarByCaptItem(captEquipInfo.itemid, true);
            CheckEquip(radarEquipInfo);
            var item = _storeList.AddItem<StorePairItem>();
            item.Refresh(captEquipInfo, radarEquipInfo, shipId, this);
        }

        List<P_ST_Store_Info> RadarList = Singleton<StarTravelShopInfo>.Instance.GetStoreItem(2); 
        for (int i = 0; i < RadarList.Count; i++)
        {
            // Only radars whose link_eid resolves to no captain go into the radar list, because
            // linked radars are already shown inside their captain's pair.
            var capt = Singleton<StarTravelShopInfo>.Instance.GetCaptByEId(RadarList[i].link_eid, true);
            if (capt == null)
            {
                var radarItem = _radarList.AddItem<RadarItem>();
                radarItem.Refresh(RadarList[i]);
            }
        }
        // Only the pair list decides the empty page, so the page shows even when loose radars
        // exist but no captain passed the filter.
        if (_storeList._listItems.Count > 0)
        {
            _objFreePage.SetActive(false);
        }
        else
        {
            _objFreePage.SetActive(true);
            // The empty text differs by mode: the storage view points to levels and the shop,
            // while ship mode says no captain can be assigned.
            if (shipId == 0)
                _freePageText.text = Lang.Get("挑战副本关卡或前往商店购买获得");
            else
                _freePageText.text = Lang.Get("暂无可以委任的舰长");
        }
    }

    /// <summary>
    /// Null passes silently. Otherwise the equip config of the item paired as a radar must carry a
    /// nonzero radar_id, or an exception stops the refresh.
    /// </summary>
    private void CheckEquip(P_ST_Store_Info radarEquip)
    {
        if (radarEquip == null)
            return;

        int rId = Cfg.StarTravel.GetEquipInfo(radarEquip.itemid).radar_id;
        if (rId == 0)
            throw new Exception("capt should bind to radar , radarEquipId = " + radarEquip.id +"linkid="+radarEquip.link_eid);
    }

    /// <summary>
    /// Closing hands control back to the main star-travel dialog's guide check, after Refresh has
    /// already set the per-user store flag.
    /// </summary>
    protected override void OnClose()
    {
        _D_StarTravel.Instance.CheckGuide();
    }

    /// <summary>
    /// Entry in the standalone radar list, used only for radars with no linked captain; it shows
    /// icon, quality colour and remaining uses.
    /// </summary>
    private class RadarItem : ListItem
    {
        private Image _imgIcon;
        private Image _imgQua;
        private Text _txtCount;
        private Button _btnDetail;
        private P_ST_Store_Info _radarItemInfo;

        public override void OnCreate()
        {
            _imgIcon = transform.Find<Image>("Radar");
            _imgQua = transform.Find<Image>("Qua");
            _txtCount = transform.Find<Text>("Text");
            // The button sits on the same object as the icon, so tapping the radar icon opens its
            // details.
            _btnDetail = transform.Find<Button>("Radar");
            _btnDetail.onClick.AddListener(OnDetailClick);
        }

        public void Refresh(P_ST_Store_Info radarItemInfo)
        {
            _radarItemInfo = radarItemInfo;
            cfg_armed_equip equipInfo = Cfg.StarTravel.GetEquipInfo(radarItemInfo.itemid);
            cfg_radar radarInfo = Cfg.Radar.GetData(equipInfo.radar_id);
            _imgIcon.sprite = Cfg.Radar.GetIcon(radarInfo.id);
            _imgQua.color = _ColorConfig.GetQuaColorHSV(radarInfo.quailty); ;
            _txtCount.text = Lang.Get("剩余次数:{0}", radarItemInfo.use_count);
        }

        private void OnDetailClick()
        {
            cfg_armed_equip equipInfo = Cfg.StarTravel.GetEquipInfo(_radarItemInfo.itemid); 
            ItemForShow item = ItemForShow.Create(300, equipInfo.radar_id);
            string extraTxt = string.Empty;
            // A link_eid of 0 means the radar has no captain, and the tip says so instead of
            // naming one.
            if(_radarItemInfo.link_eid == 0)
            {
                extraTxt = Lang.Get("无关联舰长");
            }
            else
            {
                var captItemInfo = Cfg.StarTravel.GetEquipInfo(_radarItemInfo.link_eid);
                // A nonzero link must point at an equip config with a captain_id; a link to a
                // config with captain_id 0 throws instead of showing a tip.
                if (captItemInfo.captain_id == 0)
                    throw new Exception("should link to captain equip now link_eid =" + _radarItemInfo.link_eid +"onlyid ="+_radarItemInfo.id);
                string captName = Cfg.Captain.GetCaptainName(captItemInfo.captain_id);
                extraTxt = Lang.Get("关联舰长{0}", captName);
            }     
            DialogManager.Show<_D_ItemTip>().OnShow(item.GetName(), item.GetQua(), extraTxt, transform.position);
        }
    }

    /// <summary>
    /// One row holding a captain and its optional radar, plus put-on and take-off buttons; which
    /// button shows depends on whether the captain is on a ship.
    /// </summary>
    private class StorePairItem : ListItem
    {
        private CaptItemInPair _captItem;
        private RadarItemInPair _radarItem;
        private Button _btnPutOn;
        private Button _btnTakeOff;
        private Text _txtCancelText;
        private GameObject _objUsing;
        private GameObject _line;
        private P_ST_Store_Info _captItemInfo;
        private P_ST_Store_Info _radarItemInfo;
        private int _shipId;
        private Dialog _dia;
        public override void OnCreate()
        {
            _captItem = transform.Find("Hero").gameObject.AddBehaviour<CaptItemInPair>();
            _radarItem = transform.Find("Radar").gameObject.AddBehaviour<RadarItemInPair>();
            _btnPutOn = transform.Find<Button>("ButtonPutOn");
            _btnTakeOff = transform.Find<Button>("ButtonTakeOff");
            _txtCancelText = transform.Find<Text>("ButtonTakeOff/Text");
            _objUsing = transform.Find("Using").gameObject;
            _line = transform.Find("Img_line").gameObject;
            _btnPutOn.onClick.AddListener(() =>
            {
                if (_shipId != 0)
                {
                    // When no radar is paired, 0 is sent as the radar id, so the captain is
                    // equipped alone; the callback closes the store dialog once the call
                    // completes.
                    int radarId = _radarItemInfo == null ? 0 : _radarItemInfo.id;
                    Singleton<StarTravelShopInfo>.Instance.PutOnEquipOnShip(_shipId, _captItemInfo.id, radarId, () => _dia.Close());
                }        
                else
                {
                    // Without a target ship the player picks one first, and the captain and radar
                    // infos are handed to the selection dialog.
                    DialogManager.Show<_D_StarTravelSelectShip>().OnShowStarTravel(_captItemInfo, _radarItemInfo);
                }
            });
            _btnTakeOff.onClick.AddListener(() =>
            {
                if (_shipId != 0)
                {
                    int radarId = _radarItemInfo == null ? 0 : _radarItemInfo.id;
                    Singleton<StarTravelShopInfo>.Instance.PutOnEquipOnShip(_shipId, _captItemInfo.id, radarId, () => _dia.Close());
                }  
                else
                {
                    // In the storage view the equipment is removed from whichever ship the captain
                    // currently sits on, read from its ship_id.
                    Singleton<StarTravelShopInfo>.Instance.TakeOffArmedEquip(_captItemInfo.ship_id);
                }
            
                
            });
        }

        public void Refresh(P_ST_Store_Info captItemInfo, P_ST_Store_Info radarItemInfo,int shipId,Dialog dia)
        {
            _dia = dia;
            _captItemInfo = captItemInfo;
            _radarItemInfo = radarItemInfo;
            _shipId = shipId;
            _captItem.Refresh(captItemInfo);
            if (radarItemInfo != null)
            {
                _radarItem.gameObject.SetActive(true);
                _radarItem.Refresh(radarItemInfo);
            }
            else
            {
                _radarItem.gameObject.SetActive(false);
                _line.SetActive(false);
            }
            // A ship_id above 0 marks the captain as in use. That shows the Using marker, swaps
            // put-on for take-off, and labels the take-off button with the ship's name.
            bool isUsing = captItemInfo.ship_id > 0;
            _objUsing.SetActive(isUsing);
            _btnPutOn.gameObject.SetActive(!isUsing);
            _btnTakeOff.gameObject.SetActive(isUsing);
            _txtCancelText.text = isUsing ? Cfg.Ship.GetShipName(captItemInfo.ship_id) : "";
        }

        public void CloseSel()
        {
            _captItem.CloseSel();
        }
    }

}

/// <summary>
/// Captain half of a storage pair: portrait, quality colour, ship-type icon, remaining uses, and
/// two skill slots whose clicks open the shared skill tip.
/// </summary>
public class CaptItemInPair : JDBehaviour
{
    /// <summary>
    /// Remaining-use text turns this colour while the captain is on a ship, and white otherwise.
    /// </summary>
    private Color _colorUsing = new Color(0,1,0.8f);
    private Image _imgIcon;
    private Image _imgQua;
    private Image _imgType;
    private Text _txtName;
    private Text _txtCount;
    private _CaptainSkillItem2 _skill1;
    private _CaptainSkillItem2 _skill2;
    private P_ST_Store_Info _info;
    private cfg_armed_equip _equipInfo;
    public override void Awake()
    {
        _imgIcon = transform.Find<Image>("Hero");
        _imgQua = transform.Find<Image>("Qua");
        _imgType = transform.Find<Image>("ImageType");
        _txtName = transform.Find<Text>("Text_Name");
        _txtCount = transform.Find<Text>("Text");
        // Both skill callbacks pass the clicked skill id to both slots, so the two slots update
        // their highlight together; CloseSel resets both with 0.
        _skill1 = new _CaptainSkillItem2(transform.Find("SkillItem1"), (captId, skillId) =>
          {
              DialogManager.Show<_D_Top_CaptainSkillTip>().Show(captId, skillId, _equipInfo.captain_lv, _equipInfo.captain_qua);
              _skill1.SetSelected(skillId);
              _skill2.SetSelected(skillId);
          });
        _skill2 = new _CaptainSkillItem2(transform.Find("SkillItem2"), (captId, skillId) =>
          {
              DialogManager.Show<_D_Top_CaptainSkillTip>().Show(captId, skillId, _equipInfo.captain_lv, _equipInfo.captain_qua);
              _skill1.SetSelected(skillId);
              _skill2.SetSelected(skillId);
          });
    }

    public void Refresh(P_ST_Store_Info info)
    {
        _info = info;
        _equipInfo = Cfg.StarTravel.GetEquipInfo(_info.itemid);
        cfg_captain captInfo = Cfg.Captain.GetCaptainData(_equipInfo.captain_id);
        _imgIcon.sprite = Cfg.Captain.GetCaptainPhoto(_equipInfo.captain_id, 0);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(_equipInfo.captain_qua); ;
        _imgType.sprite = Cfg.Ship.GetShipTypeNewIcon(captInfo.ship_type);
        _txtName.text = captInfo.name;
        _txtName.color = _ColorConfig.GetQuaColor(_equipInfo.captain_qua);
        _txtCount.text = Lang.Get("剩余次数:{0}", _info.use_count);
        bool isUsing = _info.ship_id > 0;
        _txtCount.color = isUsing ? _colorUsing : Color.white;
        var capt = Cfg.Captain.GetCaptainSkillExcludeMetal(captInfo.id, _equipInfo.captain_lv);
        // The first two keys of the skill map fill the two slots, so the captain needs at least
        // two such skills at this level or indexing throws.
        List<int> skills = capt.Keys.ToList();
        _skill1.RefreshStarTravel(captInfo.id,skills[0], _equipInfo.captain_lv,_equipInfo.captain_qua);
        _skill2.RefreshStarTravel(captInfo.id,skills[1], _equipInfo.captain_lv, _equipInfo.captain_qua);
    }

    public void CloseSel()
    {
        _skill1.SetSelected(0);
        _skill2.SetSelected(0);
    }
}
/// <summary>
/// Radar half of a storage pair: icon, quality colour, name, remaining uses, and its main and
/// secondary skill rows.
/// </summary>
public class RadarItemInPair : JDBehaviour
{
    private Color _colorUsing = new Color(0, 1, 0.8f);
    private Image _imgIcon;
    private Image _imgQua;
    private Text _txtName;
    private Text _txtCount;
    private _RadarAttrItem _attr1;
    private _RadarAttrItem _attr2;
    private P_ST_Store_Info _info;

    public override void Awake()
    {
        _imgIcon = transform.Find<Image>("Radar");
        _imgQua = transform.Find<Image>("Qua");
        _txtName = transform.Find<Text>("Text_Name");
        _txtCount = transform.Find<Text>("Text");
        _attr1 = new _RadarAttrItem(transform.Find("Item1"), false);
        _attr2 = new _RadarAttrItem(transform.Find("Item2"), false);
    }

    public void Refresh(P_ST_Store_Info info)
    {
        _info = info;
        cfg_armed_equip equipInfo = Cfg.StarTravel.GetEquipInfo(_info.itemid);
        cfg_radar radarInfo = Cfg.Radar.GetData(equipInfo.radar_id);
        _imgIcon.sprite = Cfg.Radar.GetIcon(radarInfo.id);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(radarInfo.quailty); ;
        _txtName.text = radarInfo.name;
        _txtName.color = _ColorConfig.GetQuaColor(radarInfo.quailty);
        _txtCount.text = Lang.Get("剩余次数:{0}", _info.use_count);
        bool isUsing = _info.ship_id > 0;
        _txtCount.color = isUsing ? _colorUsing : Color.white;
        // Both attribute rows are filled from the radar's main and secondary skill ids with the
        // same fixed argument 5.
        _attr1.Refresh(false, Cfg.Radar.GetMainSkillId(radarInfo.id), 5);
        _attr2.Refresh(false, Cfg.Radar.GetSecSkillId(radarInfo.id), 5);
    }
}
