/*
 * Preview dialog that lists each captain sect from config as a column, with that sect's captains
 * shown inside it. The dialog builds one _FemaleCaptPreviewCol per sect, and each column parses
 * its sect's captain list and builds one _FemaleCaptPreviewItem per entry. Each item compares the
 * player's level and captain collection to pick a lock or not-owned marker. Clicking a portrait
 * opens the captain detail dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_FemaleCaptPreview : Dialog
{
    private ListView _list;

    protected override void InitRef()
    {

    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _list = ListView.Create<_FemaleCaptPreviewCol>(Find("Main/Scroll View"));
    }

    public void OnShow()
    {
        // Clearing first lets repeated OnShow calls rebuild the columns without duplicating them.
        _list.Clear();

        var dic = Cfg.CaptSect.GetSectData();

        foreach (var i in dic.Values)
        {
            _list.AddItem<_FemaleCaptPreviewCol>().Refresh(i);
        }

    }
}

public class _FemaleCaptPreviewCol : ListItem
{
    private Text _sectName;
    private ListView _list;
    private ScrollRect _scroll;

    public override void OnCreate()
    {
        _sectName = transform.Find<Text>("Text_sectName");
        _scroll = transform.Find<ScrollRect>("Scroll View");
        _list = ListView.Create<_FemaleCaptPreviewItem>(_scroll.transform);
    }

    public void Refresh(cfg_captain_sect data)
    {
        _sectName.text = data.description;

        _list.Clear();

        // Each parsed entry carries a captain id in id and its unlock level in count, as
        // _FemaleCaptPreviewItem.Refresh reads them.
        var captains = GlobalUtils.ParseItem(data.captains_library);

        //手动设置ScrollView启用，动态生成的内容数>4时才启用滑动
        _scroll.enabled = captains.Length > 4;

        for (int i = 0; i < captains.Length; i++)
        {
            _list.AddItem<_FemaleCaptPreviewItem>().Refresh(captains[i]);
        }
    }
}

public class _FemaleCaptPreviewItem : ListItem
{
    private Text _name;
    private Image _icon;
    private Button _detail;
    private Text _unlockLv;

    private GameObject _lock;
    private GameObject _notHave;

    public override void OnCreate()
    {
        _name = transform.Find<Text>("Text_name");
        _icon = transform.Find<Image>("Img_icon");
        _detail = _icon.GetComponent<Button>();

        _unlockLv = transform.Find<Text>("Img_lock/Text_unlockLv");
        _lock = transform.Find("Img_lock").gameObject;
        _notHave = transform.Find("Obj_notHave").gameObject;
    }

    public void Refresh(P_Item cidAndLv)
    {
        // The id field is the captain id and count is the director level needed. For example, id
        // 12 with count 20 keeps the lock showing "20" until the player's level reaches 20.
        int cid = cidAndLv.id;
        int unlockLv = cidAndLv.count;

        _name.text = Cfg.Captain.GetCaptainName(cid);
        _icon.sprite = Cfg.Captain.GetCaptainPhoto(cid, 0);

        // The listener is set on every refresh, so the click opens the captain this item currently
        // shows.
        _detail.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_CaptainPreview>().OnShow(cid);
        });

        // Below the unlock level only the lock shows. At or above it, the not-owned marker shows
        // when the captain is missing from the collection.
        if (Singleton<PlayerInfo>.Instance.Info.ulevel < unlockLv)
        {
            //director level failed
            _lock.SetActive(true);
            _notHave.SetActive(false);
            _unlockLv.text = Lang.Get("{0}级解锁", unlockLv);
        }
        else
        {
            _lock.SetActive(false);

            var haveKinghtLowQua = Singleton<CaptainInfo>.Instance.HaveCaptain(cid);
            _notHave.SetActive(!haveKinghtLowQua);



        }
    }
}
