/*
 * Shows a captain's capture state. Refresh(cid) stores the id and its capture_info, then picks the
 * layout from status. Status 0 hides the panel; statuses 1 and 2 show the description, and only
 * status 2 shows the relive button. Clicking relive reads the live data again, prices the
 * remaining time and asks for confirmation before calling ReliveCapt.
 */
using UnityEngine;
using UnityEngine.UI;

public class _CaptainArrestedPanel : JDBehaviour
{
    private Button _btnRelive;
    private GameObject _descObj;
    private Text _desc;
    private GameObject _objSeal;
    private Text _time;
    private Button _applyBail;
    private Text _applyBailText;

    private int _cid;
    private P_CaptArrested _arrestedInfo;

    public override void Awake()
    {
        base.Awake();
        _btnRelive = transform.Find<Button>("Btn_relive");

        _applyBail = transform.Find<Button>("Btn_bail");
        _applyBailText = _applyBail.transform.Find<Text>("Text");

        _descObj = transform.Find("Scroll View").gameObject;
        _desc = transform.Find<Text>("Scroll View/Viewport/Text");
        _objSeal = transform.Find("ObjSeal").gameObject;
        _time = transform.Find<Text>("Text_tip");

        _btnRelive.onClick.AddListener(() =>
        {
            // A cid that CaptainInfo no longer holds makes the click do nothing.
            if (!Singleton<CaptainInfo>.Instance.ContainsCapt(_cid)) { return; }
            // The capture info is fetched again here rather than taken from _arrestedInfo, so the
            // status and refresh_ts are current at click time.
            P_CaptArrested arrest = Singleton<CaptainInfo>.Instance.GetCaptInfo(_cid).capture_info;
            var cap = Cfg.Captain.GetCaptainData(_cid);
            if (arrest.status == 2)
            {
                int now = (int)TimeManager.ServerTimestamp;
                // The seconds still left decide the price; e.g. refresh_ts 1000 and now 400 pass
                // 600 to GetGoldReliveCaptBuyTime.
                int cost = DataItem.GetGoldReliveCaptBuyTime(arrest.refresh_ts - now);
                var alert = Alert.YesNo(Lang.Get("是否花费 {0}x{1} 直接完成{2}的躯体重构？",
                    Cfg.Item.GetItemName(10), cost, cap.name));
                alert.SetYesCallback(() =>
                {
                    // The dialog closes first; if item 10 is short of cost, no request is made.
                    alert.Close();
                    if (ItemHelper.IsCountEnough(10, cost))
                        Singleton<CaptainInfo>.Instance.ReliveCapt(_cid);
                });
            }
        });

        _applyBail.onClick.AddListener(() =>
        {

        });
    }

    public void Refresh(int cid)
    {
        _cid = cid;
        P_Captain captain = Singleton<CaptainInfo>.Instance.GetCaptInfo(_cid);
        _arrestedInfo = captain.capture_info;

        // A status other than 0, 1 or 2 changes nothing, so the panel keeps its previous
        // visibility.
        if (_arrestedInfo.status == 0)
        {
            gameObject.SetActive(false);
        }
        else if (_arrestedInfo.status == 2)
        {
            gameObject.SetActive(true);
            _descObj.SetActive(true);
            var captData = Cfg.Captain.GetCaptainData(_cid);
            _desc.text = captData.description;
            _objSeal.SetActive(false);
            _time.text = string.Empty;
            _applyBail.gameObject.SetActive(false);
            _btnRelive.gameObject.SetActive(true);
        }
        else if (_arrestedInfo.status == 1)
        {
            gameObject.SetActive(true);
            _descObj.SetActive(true);
            var captData = Cfg.Captain.GetCaptainData(_cid);
            _desc.text = captData.description;
            _objSeal.SetActive(false);
            _time.text = string.Empty;
            _applyBail.gameObject.SetActive(false);
            _btnRelive.gameObject.SetActive(false);
        }
    }
}
