/*
 * Full-screen dialog that switches between a recharge panel and a decode-selection panel, based on
 * the period held in the shared female-captain info. OnShow must run before the ticket and reshow
 * handlers, because both read the period that OnShow caches in _info. Captain-update and unlock
 * events call OnShow with byRefresh set, so the active panel refreshes in place.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class _D_FemaleCaptGet : Dialog
{
    private _FemaleCaptCharge _captCharge;
    private _FemaleCaptPickDecode _captpick;

    private Text _title;
    private Button _preview;
    private Canvas _previewBtnCanvas;

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _title = Find<Text>("Title_Main/Text_title");
        _preview = Find<Button>("Btn_preview");
        _previewBtnCanvas = Find<Canvas>("Btn_preview");
    }

    protected override void OnCreate()
    {
        // The charge behaviour sits on the dialog root and the pick behaviour on the Main_02
        // child. OnShow toggles between them, and OnClose closes both.
        _captCharge = gameObject.AddBehaviour<_FemaleCaptCharge>();
        _captpick = Find("Main_02").gameObject.AddBehaviour<_FemaleCaptPickDecode>();

        _preview.onClick.AddListener(
            () =>
            {
                DialogManager.Show<_D_FemaleCaptPreview>().OnShow();
            });


        AddEvent(EventCenter.Instance.FemaleCaptUpdate, () =>
        {
            OnShow(true);
        });
        AddEvent<int>(EventCenter.Instance.UnlockCaptain, (cid) =>
        {
            OnShow(true);
        });

        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, UpdateTicketItem);

        helpType = HelpType.FemaleCapt;
    }

    public void UpdateTicketItem()
    {
         // The pick panel shows only in periods 2 and 3, so item changes in other periods leave it
         // alone.
         if (_info.period == 2 || _info.period == 3)
        {
            _captpick.SetDecodeTicketNum();
            _captpick.SetBottomView();
        }
    }

    private P_CaptainPeriod _info;
    public void OnShow(bool byRefresh = false)
    {
        _info = Singleton<FemaleCaptainInfo>.Instance.Info;
        // Period 0 alerts and closes at once. Period 1 shows the charge panel. Any other value
        // hides the charge panel and shows the pick panel.
        if (_info.period == 0)
        {
            Alert.Ok(Lang.Get("AI解析大厅暂未开放"));
            Close();
            return;
        }
        else if (_info.period == 1)
        {
            //解析充值
            _captCharge.SetVisible(true);
            _captCharge.OnShow(byRefresh);
            _captpick.gameObject.SetActive(false);

            _title.text = Lang.Get("AI解析大厅");
        }
        else
        {   //选择解析
            _captCharge.SetVisible(false);
            _captpick.gameObject.SetActive(true);
            _captpick.OnShow(byRefresh);

            _title.text = Lang.Get("智脑中心");
        }
        
    }

    public override void OnChangeCanvasSortingOrder(int order)
    {
        _captpick.OnChangeCanvasSortingOrder(order);
        // The preview button's own canvas sits four orders above the dialog order given to the
        // pick panel, so the button draws on top.
        _previewBtnCanvas.sortingOrder = order + 4;
    }

    public override void Reshow()
    {
        base.Reshow();
        // Only the charge panel has reshow work, so in other periods only the base reshow runs.
        if (_info.period == 1)
        {
            _captCharge.Reshow();
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        _captpick.Close();
        _captCharge.Close();
    }

}
