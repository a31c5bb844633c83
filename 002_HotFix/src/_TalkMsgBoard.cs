/*
 * A regional message board that switches between an expanded view (Notice_01) and a collapsed one
 * (Notice_02), saving the choice per user in PlayerPrefs. Refresh, called on the TalkBoard event,
 * reads board data from Uinfo and fills the area title, author details, message, like count and
 * translate button. When the board has no content, a system placeholder author and a hint text are
 * shown instead. The change button is gated by VIP shop level, and the like button checks whether
 * the player already praised before sending.
 */
using UnityEngine;
using UnityEngine.UI;

public class _TalkMsgBoard : BindTransform
{
    #region  初始化
    private GameObject _open;
    private GameObject _close;

    private Button _openBtn;
    private Button _closeBtn;
    //show
    private Text _area;
    private Text _area2;
    private GameObject _new;
    protected Image _headFrame;
    protected Image _imgHead;
    protected Text _lv;

    //default
    protected Text _sysMsg;

    //player
    protected GameObject _inf;
    protected Image _rankImg;
    protected Text _rankText;
    protected Text _name;
    protected Text _time;

    protected JDText _content;

    protected Text _note;
    protected Text _note2;

    protected Button _change;
    protected Button _like;
    protected Button _trans;
    protected Text _likeNum;

    private _TranslateBtnBoard _translate;
    #endregion

    
    public _TalkMsgBoard(Transform trans) : base(trans)
    {
        _open = transform.Find("Notice/Notice_01").gameObject;
        _close = transform.Find("Notice/Notice_02").gameObject;

        _openBtn = transform.Find<Button>("Notice/Notice_02/Btn_open");
        _closeBtn = transform.Find<Button>("Notice/Notice_01/Btn_close");
        _area = transform.Find<Text>("Notice/Notice_01/Text_area");
        _area2 = transform.Find<Text>("Notice/Notice_02/Text_area2");

        _new = transform.Find("Notice/Notice_01/Head/Img_new").gameObject;

        _headFrame = transform.Find<Image>("Notice/Notice_01/Head/Img_frame");
        _imgHead = transform.Find<Image>("Notice/Notice_01/Head/Img_head");
        _lv = transform.Find<Text>("Notice/Notice_01/Head/Text_lv");

        _sysMsg = transform.Find<Text>("Notice/Notice_01/Text_sys");

        _inf = transform.Find("Notice/Notice_01/Inf").gameObject;
        _rankImg = transform.Find<Image>("Notice/Notice_01/Inf/Img_rank");
        _rankText = transform.Find<Text>("Notice/Notice_01/Inf/Text_rank");
        _name = transform.Find<Text>("Notice/Notice_01/Inf/Text_name");
        _time = transform.Find<Text>("Notice/Notice_01/Text_time");

        _content = transform.Find<JDText>("Notice/Notice_01/Text_content");
        _note = transform.Find<Text>("Notice/Notice_01/Text_note");

        _change = transform.Find<Button>("Notice/Notice_01/Btns/Btn_change");
        _like = transform.Find<Button>("Notice/Notice_01/Btns/Btn_like");
        _likeNum = transform.Find<Text>("Notice/Notice_01/Btns/Btn_like/Text_num");
        _trans = transform.Find<Button>("Notice/Notice_01/Btn_translate");
        _note2 = transform.Find<Text>("Notice/Notice_01/Text_tranNote");
        // Translation wraps the content text and its note, and is refreshed along with the board.
        _translate = new _TranslateBtnBoard(_trans, _content, _note2);


        _openBtn.onClick.AddListener(SetBoardOpen);
        _closeBtn.onClick.AddListener(SetBoardClose);
        EventCenter.Instance.TalkBoard.AddListener(Refresh);

        _change.onClick.AddListener(() =>
        {
            if (ReachShopLv())
            {
                DialogManager.Show<_D_ChangeBoard>().OnShow();
            }
        });
        _like.onClick.AddListener(() =>
        {
            if (_info.is_praise)
            {
                MessageManager.Show(Lang.Get("您已经点过赞了"));
            }
            else
            {
                Uinfo.Instance.Board.PraiseMessageBoard(_info.info.id);
            }
        });

        // The key combines the user id with "TalkBoard"; the default of 1 means a user with no
        // saved choice sees the expanded view.
        if (PlayerPrefs.GetInt(User.Uid + "TalkBoard", 1) == 1)
        {
            SetBoardOpen();
        }
        else
        {
            SetBoardClose();
        }
        // Lets hyperlinks in the message content trigger the coordinate callback.
        this.SetCoordClick();
    }

    

    public void Refresh()
    {
        _info = Uinfo.Instance.Board.Info;

        // The area comes from the player's own castle id, and the same title goes into both views.
        int indexId = WorldPositionCul.GetAreaIndex(Uinfo.Instance.Player.Info.castle_id);
        _area.text = string.Format(Lang.Get("[{0}]-留言板"), Cfg.CastleName.GetAreaName(indexId));
        _area2.text = string.Format(Lang.Get("[{0}]-留言板"), Cfg.CastleName.GetAreaName(indexId));
        _translate.Refresh();
        // These helpers read the _info field as well as their arguments, so _info must be set
        // before they run.
        RefreshCdrInfo(_info.info);
        RefreshBoard(_info);
    }

    P_Board _info;
    private void RefreshBoard(P_Board info)
    {
        if (_info.no_content)
        {
            _like.gameObject.SetActive(false);
            _content.text = Lang.Get("区域留言板，供本区域玩家留言。点击文字区域输入内容，最多150字符");
        }
        else
        {
            _like.gameObject.SetActive(true);
            _content.text = info.info.message;
        }

        // The 5 here is written separately from the limit in ReachShopLv; changing one does not
        // change the other.
        _note.text = string.Format(Lang.Get("VIP{0}以上可修改留言"), 5);
        _likeNum.text = info.info.praise_count.ToString();

        // The translate button is shown only when GlobalUtils reports an overseas build.
        _trans.gameObject.SetActive(GlobalUtils.GetIsOversea());
    }

    private void RefreshCdrInfo(P_BoardCdr info)
    {
        if (_info.no_content)
        {
            RefreshDefault();
        }
        else
        {
            _sysMsg.gameObject.SetActive(false);
            _inf.gameObject.SetActive(true);

            SetHeadFrame(info.photo_frame);
            _imgHead.sprite = Cfg.Role.GetHeadIcon(info.uphoto);
            _lv.text = string.Format(Lang.Get("Lv.{0}"), info.ulevel);
            _rankImg.sprite = Cfg.Office.GetOfficeIcon(info.uoffice_lv);
            _rankText.text = string.Format("<Color=#00CCFFFF>{0}</Color>", Cfg.Office.GetOfficeName(info.uoffice_lv));
            _name.text = info.uname;

            // The creation timestamp is turned into a server-time date and formatted with zero
            // padding, such as 2 as "02".
            var time = TimeManager.ToServerDateTime(info.create_ts);
            var timeStr = Lang.Get("{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}");
            _time.gameObject.SetActive(true);
            _time.text = string.Format(timeStr, time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
        }
    }
    //默认的板子
    private void RefreshDefault()
    {
        _sysMsg.gameObject.SetActive(true);
        _inf.gameObject.SetActive(false);
        _sysMsg.text = Lang.Get("系统留言");
        // The placeholder uses fixed frame, head and level values and hides the time.
        SetHeadFrame(13007);
        _imgHead.sprite = Cfg.Role.GetHeadIcon(3);
        _lv.text = string.Format(Lang.Get("Lv.{0}"), 150);
        _time.gameObject.SetActive(false);
    }

    public void SetHeadFrame(int phote_frame)
    {
        _headFrame.sprite = SpriteConfig.LoadFrame(phote_frame);
        // The new marker shows only for frame id 13014.
        _new.SetActive(phote_frame == 13014);
    }

    private bool ReachShopLv()
    {
        int shopLv = Uinfo.Instance.VipShop.GetShopInfo().shop_level;
        int limit = 5;
        // A shop level of 4 shows the alert and returns false; 5 or more passes.
        if (shopLv < limit)
        {
            Alert.Ok(string.Format(Lang.Get("VIP{0}以上才可留言。"), limit), null);
            return false;
        }
        return true;
    }

    private void SetBoardOpen()
    {
        _open.SetActive(true);
        _close.SetActive(false);
        // Saved on every toggle so the next board built for this user opens in the same state.
        PlayerPrefs.SetInt(User.Uid + "TalkBoard", 1);
    }
    private void SetBoardClose()
    {
        _open.SetActive(false);
        _close.SetActive(true);
        PlayerPrefs.SetInt(User.Uid + "TalkBoard", 0);
    }

    private void SetCoordClick()
    {
        this._content.SetHyperlinkCallback(_HyperLinkCallback.CoordCallback);
    }
}
