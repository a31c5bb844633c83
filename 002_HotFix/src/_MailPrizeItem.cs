/*
 * Fills one row of a mail reward or capture list in two forms: _MailPrizeItem2 shows a captain
 * capture record or a gained or lost item with name, icon, quality tint, count text and a tip
 * button, while _MailPrizeItem3 shows only an icon and a quality tint. OnCreate must run first,
 * since every Refresh writes to the child components it looks up. Each Refresh binds the button
 * again, so the tip uses the data from the latest call.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;


// 抓捕被捕条目
public class _MailPrizeItem2 : ListItem
{
    private readonly Color _colroGain = new Color(0, 1, 33/255f);
    private readonly Color _colorLost = Color.red;

    private Text _textName;
    private Image _imgItem;
    private Text _textNum;
    private Image _imgQua;

    private Button _btn;

    private _StateFlag _union;

    public override void OnCreate()
    {
        _textName = transform.Find<Text>("Text_name");
        _imgItem = transform.Find<Image>("Img_icon");
        _textNum = transform.Find<Text>("Text_num");
        _imgQua = transform.Find<Image>("Img_qua");
        // The button sits on the same object as the icon image, so tapping the icon opens the tip.
        _btn = transform.Find<Button>("Img_icon");

        _union = new _StateFlag(transform.Find("Obj_label/Image"));
    }

    /// <summary>
    /// Captain rows take their name, photo and quality from the capture record. The get flag picks
    /// which of two localized labels fills the count text, and the state label is always hidden.
    /// </summary>
    public void Refresh(P_RobCapt catp)
    {
        var qua = catp.qua;

        _textName.text = Cfg.Captain.GetCaptainName(catp.captain_id);
        _imgItem.sprite = Cfg.Captain.GetCaptainPhoto(catp.captain_id);

        _textName.color = _ColorConfig.GetQuaColor(qua);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(qua);
        _btn.onClick.SetListener(() =>
        {
            ItemHelper.ShowTip((int)AwardType.CAPTAIN, catp.captain_id, _btn.transform);
        });

        if (catp.get)
        {
            _textNum.color = _colroGain;
            _textNum.text = Lang.Get("抓捕");
        }
        else {
            _textNum.color = _colroGain;
            _textNum.text = Lang.Get("被捕");
        }

        _union.SetActive(false);
    }

    public void Refresh(P_Item item, int state)
    {
        var itemShow = ItemForShow.Create(item.id, item.count);
        var qua = itemShow.GetQua();

        _textName.text = itemShow.GetName();
        _textName.color = _ColorConfig.GetQuaColor(qua);

        _imgItem.sprite = itemShow.GetIcon();

        _imgQua.color = _ColorConfig.GetQuaColorHSV(qua);
        _btn.onClick.SetListener(() =>
        {
            // For this award the count is turned into minutes by integer division, so 3600 gives
            // 60 and 90 gives 1.
            if (item.id == (int)AwardType.QUICK_UP_BUILD)
            {
                var strLeft = Lang.Get("{0}分钟建造加速", item.count / 60);
                var strRight = Lang.Get("建筑建造加速{0}分钟", item.count / 60);

                DialogManager.Show<_D_ItemTip>()
                    .OnShow(strLeft, qua, strRight, _btn.transform.position);
            }
            else
            {
                ItemHelper.ShowTip(item.id, item.count, _btn.transform);
            }
            
        });

        // A negative count marks a loss. A count of 5 shows as "x" plus the formatted 5 in the
        // gain colour, while -5 shows the formatted value in red with no "x".
        if (item.count >= 0)
        {
            _textNum.color = _colroGain;
            _textNum.text = "x" + GlobalUtils.NegaNumFormat(itemShow.GetCount());
        }
        else {
            _textNum.color = _colorLost;
            _textNum.text = GlobalUtils.NegaNumFormat(itemShow.GetCount());
        }
    
        //  被挖走改名;
        if (item.id == (int)AwardType.PIT_CASH) // 50003
        {
            _union.SetActive(true);
            _union.SetState(state, false, default(Color), (int)VerticalLayout.Middle);
        }// 加速道具
        else if (item.id >= (int)AwardType.BUILD_UP_CD && item.id <= (int)AwardType.ALL_UP_CD)
        {
            _textNum.text = "x1";
        } 
        else 
        {
            _union.SetActive(false);
        }

        if (item.id == (int)AwardType.PIRATE)
        {
            // For pirate rewards the count is used as the key that looks up the displayed name.
            _textName.text = Singleton<RewardPirateInfo>.Instance.GetRewardPirateName(item.count);
        }

        if (item.id == (int)AwardType.SOLDIER || item.id == (int)AwardType.PIRATE)
        {
            _textNum.gameObject.SetActive(false);
        }
        else 
        {
            _textNum.gameObject.SetActive(true);
        }
    } 
}

public class _MailPrizeItem3 : ListItem
{
    private Image _imgItem;
    private Image _qua;
    
    public override void OnCreate()
    {
        _imgItem = transform.Find<Image>("Img_icon");
        _qua = transform.Find<Image>("Img_qua");
    }

    public void Refresh(P_Item2 item)
    {
        var itemShow = ItemForShow.Create(item.id, item.count);

        _imgItem.sprite = itemShow.GetIcon();

        // Captain entries take their quality from rate plus one, so rate 2 tints as quality 3.
        // Other items use the quality that ItemForShow reports.
        if (item.id == (int)AwardType.CAPTAIN)
        {
            _qua.color = _ColorConfig.GetQuaColorHSV(item.rate + 1);
        }
        else
        {
            _qua.color = _ColorConfig.GetQuaColorHSV(itemShow.GetQua());
        }

    }
}
