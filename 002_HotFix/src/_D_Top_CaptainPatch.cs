/*
 * Shows a captain's summons item, how many the player owns against how many the next quality step
 * needs, and an upgrade button that is enabled only when the player owns enough. OnShow must run
 * first because Refresh reads _cid. The upgrade request gets Refresh as its callback, so the
 * counts redraw afterwards. The bag and captain modules are cached once in OnCreate.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_CaptainPatch : Dialog
{
    Image _imgItem;
    Text _textName;
    Text _textDesc;
    Text _textPatchCount;
    Button _btnUpgrade;
    GameObject _objMaxTag;

    int _cid;

    BagInfo _bagInfo;

    CaptainInfo _captainInfo;

    public override DialogDestroyPattern DestroyPattern { get { return DialogDestroyPattern.Delay; } }
    protected override void InitRef()
    {
        _imgItem = transform.Find<Image>("Main/Main/Icon/Icon");
        _textName = transform.Find<JDText>("Main/Main/Name");
        _textDesc = transform.Find<JDText>("Main/Main/Text/Text");
        _textPatchCount = transform.Find<JDText>("Main/Main/TextPatchCount");
        _btnUpgrade = transform.Find<Button>("Main/Button");
        _objMaxTag = transform.Find("Main/Main/Icon/MaxTag").gameObject;

        _closeBtn = transform.Find<Button>("CloseButton", true);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    Button _closeBtn;
    protected override void OnCreate()
    {
        _bagInfo = MainContext.GetModule<BagInfo>();
        _captainInfo = MainContext.GetModule<CaptainInfo>();

        _btnUpgrade.onClick.AddListener(delegate ()
        {
            MainContext.GetModule<CaptainInfo>().UpgradeCaptain(_cid, Refresh);
        });
        _closeBtn.onClick.AddListener(Close);
    }

    public void OnShow(int cid)
    {
        _cid = cid;
        Refresh();
    }

    public void Refresh()
    {
        var itemId = Cfg.Captain.GetCaptainData(_cid).summons_itemid;
        // CaptainDic must contain _cid, or this lookup throws.
        int quaNow = _captainInfo.CaptainDic[_cid].qua;

        _textName.text = Cfg.Item.GetItemName(itemId);
        _textDesc.text = Cfg.Item.GetItemDesc(itemId);
        _imgItem.sprite = Cfg.Item.GetItemIcon(itemId);

        int needPatchCount = Cfg.Captain.GetQuaUpPathCost(_cid, quaNow);
        long ownPatchCount = _bagInfo.GetItemCount(itemId);
        // A needed count of 0 marks the top quality: the max tag is shown and upgrading is
        // disabled.
        if (needPatchCount != 0)
        {
            // The count is green when the player owns enough and red otherwise; for example, 3
            // owned of 5 needed shows a red 3/5 and keeps the button disabled.
            var color = ownPatchCount >= needPatchCount ? "#00ff66ff" : "#ff0000";
            _textPatchCount.text = Lang.Get("勋章碎片 <color={0}>{1}</color>/{2}", color, ownPatchCount, needPatchCount);
            _btnUpgrade.interactable = ownPatchCount >= needPatchCount;
            _objMaxTag.SetActive(false);
        }
        else {//满级
            _textPatchCount.text = Lang.Get("勋章等级已满");
            _btnUpgrade.interactable = false;
            _objMaxTag.SetActive(true);
        } 
        
    }
}
