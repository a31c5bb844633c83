/*
 * Dialog showing how to obtain one item. Its header holds the item's name, icon and owned count,
 * compared against the needed count. Below it, one of three source lists is chosen by the item's
 * QuickGetPropType. OnShowDrawing is the entry point: it stores the id, needed count and callback,
 * then calls InitInfo and then InitList. InitList hides all lists, then shows and fills one.
 * Listeners registered in OnCreate refresh the owned count while the dialog is shown, and Close
 * hides the lists before the base close.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_QuickGetProp : Dialog
{
    [Tooltip("需要的材料icon")]
    private Image _matIcon;
    [Tooltip("需要的材料名称")]
    private Text _matName;
    [Tooltip("需要的材料数量")]
    private Text _matNeedNum;
    [Tooltip("购买物品的标题")]
    private Text _propTitle;


    private GameObject _listMaterial;
    private GameObject _listDrawing;
    private GameObject _listShipPart;
    private QuickGetPropTab1 _tab1;
    private QuickGetPropTab2 _tab2;
    private QuickGetPropTab3 _tab3;

    /// <summary>
    /// Holds the most recently created dialog; it is set in OnCreate.
    /// </summary>
    public static _D_QuickGetProp instance;

    int _itemId;
    int _teamType;
    int _count;
    System.Action _callback;
    private Button _closeBtn;

    /// <summary>
    /// Uses _closeBtn, so it relies on InitRef having run first.
    /// </summary>
    protected override void OnCreate()
    {
        instance = this;
        EventCenter.Instance.UpdatePlayerHonor.AddListener(() =>
        {
            //只要是更新玩家荣耀，并且当前窗口打开了就不论三七二十一，就马上刷新
            if (_itemId == 18 && DialogManager.IsDialogShown(typeof(_D_QuickGetProp).Name))
                RefreshItemCount();
        });
        EventCenter.Instance.UpdatePlayerItem.AddListener(()=> 
        {
            if (DialogManager.IsDialogShown(typeof(_D_QuickGetProp).Name))
                RefreshItemCount();
        });

        EventCenter.Instance.RefreshStarSeaParticleNum.AddListener(() =>
        {
            // Particle count events matter only when the shown item is the star-sea particle.
            if (_itemId == ItemId.StarSeaParticle)
            {
                if (DialogManager.IsDialogShown(typeof(_D_QuickGetProp).Name))
                    RefreshItemCount();
            }
        });

        _closeBtn.onClick.AddListener(() => {
            Close();
        });
    }
    protected override void InitRef()
    {
        _matIcon = transform.Find<Image>("Main/Inf/Image_01");
        _matName = transform.FindText("Main/Inf/TextName");
        _matNeedNum = transform.FindText("Main/Inf/TextNeedNum");
        _propTitle = transform.FindText("Main/Text");
        _listMaterial = transform.Find<Transform>("Main/List_01").gameObject;
        _listDrawing = transform.Find<Transform>("Main/List_02").gameObject;
        _listShipPart = transform.Find<Transform>("Main/List_03").gameObject;
        _tab1 = new QuickGetPropTab1(_listMaterial.transform);
        _tab2 = new QuickGetPropTab2(_listDrawing.transform);
        _tab3 = new QuickGetPropTab3(_listShipPart.transform);

        _closeBtn = transform.Find<Button>("CloseButton"); //右上角关闭
    }


    public override bool IsFullScreen()
    {
        return false;
    }
    void InitInfo(int itemId)
    {
        _itemId = itemId;
        _propTitle.text = string.Format(Lang.Get("获取 {0}"), Cfg.Item.GetItemName(_itemId));
        _matName.text = Cfg.Item.GetItemName(_itemId);
        _matIcon.sprite = Cfg.Item.GetItemIcon(_itemId);
        RefreshItemCount();
    }

    public void RefreshItemCount()
    {
        // Star-sea particles are counted from star-sea info and show the owned number only. Other
        // items show owned over needed, red when owned is less, e.g. 3 of 5, and green otherwise.
        if (ItemId.StarSeaParticle == _itemId)
        {
            _matNeedNum.text = Lang.Get("拥有数量:{0}", StarSeaCollectionInfo.Instance.GetInfo().particle_num);
        }
        else
        {
            long hasNum = BagInfo.Instance.GetItemCount(_itemId);
            _matNeedNum.text = string.Format(Lang.Get("拥有数量：<color={2}>{0}</color>/{1}"),
                GLobal.NumFormatRes(hasNum), GLobal.NumFormatRes(_count),
                hasNum < _count ? "#ff0000ff" : "#00ff00ff");
        }
    }


    void InitList()
    {
        _listMaterial.SetActive(false);
        _listDrawing.SetActive(false);
        _listShipPart.SetActive(false);
        // A type without a case here leaves all three lists hidden.
        switch (Cfg.Item.GetQuickGetPropType(_itemId))
        {
            case QuickGetPropType.Material:
                _listMaterial.SetActive(true);
                _tab1.OnCreate(_itemId, _count, _callback);
                break;
            case QuickGetPropType.Drawing:
                _listDrawing.SetActive(true);
                _tab2.OnCreate(_itemId,_count,_callback);
                break;
            case QuickGetPropType.ShipPart:
                // The ship-part tab gets no needed count and is filled through OnShow rather than
                // OnCreate.
                _tab3.OnShow(_itemId,_callback);
                _listShipPart.SetActive(true);
                break;

        }
    }

    /// <summary>
    /// The optional callback is passed on to whichever source tab InitList fills.
    /// </summary>
    public void OnShowDrawing(int itemId, int count, System.Action callback = null)
    {
        _callback = callback;
        this._itemId = itemId;
        this._count = count;

        InitInfo(this._itemId);
        InitList();
    }

    public override void Close()
    {
        _listMaterial.SetActive(false);
        _listDrawing.SetActive(false);
        _listShipPart.SetActive(false);
        base.Close();
    }

}
