/*
 * Full-screen dialog for changing one station matrix, with a reform tab and a tab that makes the
 * matrix permanent. OnShow stores the matrix and resets to the reform tab. The tab buttons switch
 * _state, and RefreshReformType redraws the tab sprites, the cost panel and the button label from
 * it. The action button asks for confirmation showing the configured cost, then sends the reform
 * or perpetuate request. A successful perpetuation reopens this view on the same matrix, while a
 * reform opens a confirmation dialog. Item, attribute and per-second events keep the cost,
 * attributes and countdown current.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_StationMatrixReform : Dialog {

    private Button _btnReformTab;
    private Button _btnPersistTab;
    private JDText _textAttr;
    private Image _iconCost;
    private JDText _textCount;
    private JDText _textCostItem;
    private JDText _textLeftTime;
    private Button _btnReform;
    private JDText _textBtn;

    /// <summary>
    /// Each array holds the normal sprite at index 0 and the selected sprite at index 1.
    /// </summary>
    private Sprite[] _spReform;
    private Sprite[] _spPersist;

    private P_StationMatrix _info;
    /// <summary>
    /// Decides which cost is read and which request the action button sends; it is reset to Reform
    /// on every OnShow.
    /// </summary>
    private StationMatrixReformType _state;
    
    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _btnReformTab    = transform.Find<Button>("Main/Equip/Btns/BtnReformMod");
        _btnPersistTab   = transform.Find<Button>("Main/Equip/Btns/BtnPersistMod");
        _textAttr        = transform.Find<JDText>("Main/Root/Inf/Left/Scroll View/Viewport/Text_attr");
        _iconCost        = transform.Find<Image>("Main/Root/Inf/Right/Img_icon");
        _textCount       = transform.Find<JDText>("Main/Root/Inf/Right/Text_num");
        _textCostItem    = transform.Find<JDText>("Main/Root/Inf/Right/Layout/Text_note");
        _textLeftTime    = transform.Find<JDText>("Main/Root/Inf/Left/Text_time");
        _btnReform       = transform.Find<Button>("Main/Root/Inf/Right/Layout/Btn");
        _textBtn         = _btnReform.transform.Find<JDText>("Text_btn");

        _spReform        = new Sprite[]{ cuh.Sprite("BtnReformNormal"), cuh.Sprite("BtnReformSelect") };
        _spPersist       = new Sprite[]{ cuh.Sprite("BtnPersistNormal"), cuh.Sprite("BtnPersistSelect") };
    }

    protected override void OnCreate()
    {
        _btnReformTab.onClick.AddListener(() => {
            _state = StationMatrixReformType.Reform;
            RefreshReformType();
        });        

        _btnPersistTab.onClick.AddListener(() => {
            _state = StationMatrixReformType.Persist;
            RefreshReformType();
        });

        _btnReform.onClick.AddListener(() => {
            // Both branches build the same kind of prompt from the cost for the current state.
            // They differ only in the prompt id, the request sent and what follows on success.
            if (_state == StationMatrixReformType.Persist) {
                var cost = Cfg.FissionMatrix.GetReformCost(_state);
                var item = ItemForShow.Create(cost.id, cost.count);
                var prompt = Lang.Get("是否消耗<color={0}>{1}x{2}</color>永久化", _ColorConfig.GetQuaColorText(item.GetQua()), item.GetName(), GLobal.NumFormat(item.GetCount()));
                Singleton<PromptInfo>.Instance.Notice(55, prompt, () => {
                    Singleton<StationMatrixInfo>.Instance.PerpetuateMatrix(_info, () => {
                        // Running OnShow again rereads the attributes and returns to the reform
                        // tab, which disables the permanent tab once the matrix is permanent.
                        OnShow(_info);
                    }); 
                });
            } else {
                var cost = Cfg.FissionMatrix.GetReformCost(_state);
                var item = ItemForShow.Create(cost.id, cost.count);
                var prompt = Lang.Get("是否消耗<color={0}>{1}x{2}</color>改造", _ColorConfig.GetQuaColorText(item.GetQua()), item.GetName(), GLobal.NumFormat(item.GetCount()));
                Singleton<PromptInfo>.Instance.Notice(70, prompt, () => {
                    Singleton<StationMatrixInfo>.Instance.ReformParticleMatrix(_info, () => {
                        DialogManager.Show<_D_Top_StationMatrixReformConfirm>().OnShow(_info);
                    });
                });
            }
        });

        // Redraws attributes from _info, so OnShow must have run before this event fires.
        EventCenter.Instance.FissionMatrixAttrChange.AddListener(RefreshAttrStr);

        TimeManager.Instance.TimePassSecond += ts => {
            RefreshLeftTime();
        };

        EventCenter.Instance.UpdatePlayerItem.AddListener(RefreshCostItem);
    }

    public void OnShow(P_StationMatrix info) {
        _info = info;
        _state = StationMatrixReformType.Reform;
        RefreshAttrStr();

        RefreshReformType();
    }

    void RefreshAttrStr() {
        _textAttr.text = Singleton<StationMatrixInfo>.Instance.GetSingleMatrixAttrStr(_info.Attr);
    }

    void RefreshReformType() {
        var reform = _state == StationMatrixReformType.Reform;
        // The selected tab uses index 1. In reform state the reform tab shows selected and the
        // persist tab normal; in persist state it is the reverse.
        _btnReformTab.image.sprite = _spReform[reform ? 1 : 0];
        _btnPersistTab.image.sprite = _spPersist[reform ? 0 : 1];

        // A matrix that is already permanent cannot open the persist tab.
        _btnPersistTab.interactable = !_info.IsPermanent();

        RefreshCostItem();
        _textBtn.text = reform ? Lang.Get("改造") : Lang.Get("永恒化");
    }

    void RefreshCostItem() {
        var cost = Cfg.FissionMatrix.GetReformCost(_state);
        _iconCost.sprite = Cfg.Item.GetItemIcon(cost.id);
        // Shows how many of the cost item the player owns, while the next line shows how many one
        // action needs.
        _textCount.text = string.Format("x{0}", GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(cost.id)));
        _textCostItem.text = Lang.Get("{0}x{1}", Cfg.Item.GetItemName(cost.id), cost.count);
    }

    void RefreshLeftTime() {
        if (!IsShowing) {
            return;
        }

        if (_info != null) {
            if (_info.IsPermanent()) {
                _textLeftTime.text = string.Empty;
            } else {
                // Same countdown as the slot dialog: ts minus server time, blank for permanent
                // matrices.
                _textLeftTime.text = Lang.Get("衰变: {0}", GLobal.TimeFormat(_info.ts - TimeManager.ServerTimestamp));
            }
        }
    }
}
