/*
 * Result dialog for a captain decode draw. It spreads five reward icons onto a circle with a
 * DOTween sequence, reports medal odds and patch progress for the chosen captain, and offers a
 * paid redraw. OnShow stores the captain id and calls Refresh, which the redraw callback also
 * calls with the new server data. Refresh restarts the shared _seq, parses _items, fills the icons
 * and queues the spread, a button reveal and an optional flight effect. When the sequence
 * completes, it shows a newly gained captain and the updated odds.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _D_FemaleCaptReward : Dialog
{

    private _CaptDrawRewardItem[] _rewardItems;
    private Vector3 _center = Vector3.zero;

    private Button _ok;
    private Button _draw;
    private Text _costNum;
    private Image _costIcon1;

    private Text _luckText;
    private GameObject _btns;
    private Transform _rewardRoot;

    private int _angle;
    private int _radius;
    private Sequence _seq = DOTween.Sequence();
    private string _reward;

    private P_Item[] _items;

    private int _cid;
    private int _getCid;
    private GameObject _eff;
    private int _luckMetalIndex;

    private Text _textPatchCount;
    private GameObject _metalObj;
    private Button _metalBtn;
    private Image _iconPatch;
    private Image _iconQua;
    private Image _captQua;
    private Text _fullQua;

    private RectTransform _inf;
    private Text _haveNum;
    private Image _costIcon;

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _draw = Find<Button>("Tips/Btns/Btn_draw");
        _costNum = Find<Text>("Tips/Btns/Btn_draw/Price/Text_price");
        _costIcon1 = Find<Image>("Tips/Btns/Btn_draw/Price/Img_icon");
        _ok = Find<Button>("Tips/Btns/Btn_close");

        _luckText = Find<Text>("Tips/Text_luck");
        _btns = transform.Find("Tips/Btns").gameObject;
        _eff = transform.Find("Tips/PFB_UI_ring_Trail").gameObject;

        _rewardRoot = transform.Find("Tips/Icon");


        _textPatchCount = Find<Text>("Tips/MetalNote/Patch/Text");
        _metalObj = transform.Find("Tips/MetalNote").gameObject;
        _metalBtn = Find<Button>("Tips/MetalNote");
        _iconPatch = Find<Image>("Tips/MetalNote/Patch/Img_icon");
        _iconQua = Find<Image>("Tips/MetalNote/Patch/Img_qua");
        _captQua = Find<Image>("Tips/MetalNote/Patch/Img_captQua");
        _fullQua = Find<Text>("Tips/Text_fullQua");

        _rewardItems = new _CaptDrawRewardItem[]{
            _rewardRoot.Find("Icon_01").gameObject.AddBehaviour<_CaptDrawRewardItem>(),
            _rewardRoot.Find("Icon_02").gameObject.AddBehaviour<_CaptDrawRewardItem>(),
            _rewardRoot.Find("Icon_03").gameObject.AddBehaviour<_CaptDrawRewardItem>(),
            _rewardRoot.Find("Icon_04").gameObject.AddBehaviour<_CaptDrawRewardItem>(),
            _rewardRoot.Find("Icon_05").gameObject.AddBehaviour<_CaptDrawRewardItem>()
        };

        _inf = Find<RectTransform>("Tips/Inf");
        _haveNum = Find<Text>("Tips/Inf/Text_num");
        _costIcon = Find<Image>("Tips/Inf/Img_icon");


        // Five items give 72 degrees between slots, and with radius 224 they form a ring around
        // the Icon root's local origin.
        _angle = 360 / _rewardItems.Length;
        _radius = 224;

        helpType = HelpType.FemaleCapt;

        AddEvent(EventCenter.Instance.FemaleCaptUpdate, RefreshBtns);

        _eff.SetActive(false);
    }

    private void RefreshBtns()
    {
        var data = Singleton<FemaleCaptainInfo>.Instance.Info;

        // The redraw button appears only in period 3.
        _draw.gameObject.SetActive(data.period == 3);

        // When any of item 60002 is held, the price shows a ticket count; otherwise it shows the
        // currency cost with item 10's icon. OnDrawClick and RefreshKrNum make the same choice, so
        // price, prompt and balance agree.
        if (Singleton<BagInfo>.Instance.GetItemCount(60002) > 0)
        {
            _costIcon1.sprite = Cfg.Item.GetItemIcon2(60002);
            _costNum.text = "x" + FemaleCaptainInfo.DrawCostTicket.ToString();
        }
        else
        {
            _costIcon1.sprite = Cfg.Item.GetItemIcon2(10);
            _costNum.text = FemaleCaptainInfo.DrawCost.ToString();
        }
    }

    protected override void OnCreate()
    {
        _ok.onClick.AddListener(Close);
        _metalBtn.onClick.AddListener(
            () => {
                var id = Cfg.Captain.GetCaptainPatchId(_cid);
                DialogManager.Show<_D_ItemTip>().OnShow(id, 1, _metalBtn.transform.position);
            });
        _draw.onClick.AddListener(OnDrawClick);
    }

    private void OnDrawClick()
    {
        if (Singleton<BagInfo>.Instance.GetItemCount(60002) > 0)
        {
            string msg = Lang.Get("是否消耗解码券x1再次解码");
            Singleton<PromptInfo>.Instance.Notice(64, msg, () =>
            {
                // Ownership is read before the draw, so the first odds text reflects the pre-draw
                // state together with preDecodeRate.
                var haveCapt = Singleton<CaptainInfo>.Instance.HaveCaptain(_cid);

                // Mode 1 is sent from the ticket branch and mode 2 from the currency branch.
                Singleton<FemaleCaptainInfo>.Instance.CaptainDraw(1, (data) =>
                {
                    // The reply can arrive after the dialog has closed, and in that case nothing
                    // is refreshed.
                    if (!this.IsShowing)
                    {
                        return;
                    }
                    Refresh(data, haveCapt);
                });
            });
        }
        else
        {
            var msg = Lang.Get("再次解码舰长需要{0}氪晶，是否继续", FemaleCaptainInfo.DrawCost);
            Singleton<PromptInfo>.Instance.Notice(52, msg, FemaleCaptainInfo.DrawCost, () =>
            {
                var haveCapt = Singleton<CaptainInfo>.Instance.HaveCaptain(_cid);

                Singleton<FemaleCaptainInfo>.Instance.CaptainDraw(2, (data) =>
                {
                    if (!this.IsShowing)
                    {
                        return;
                    }
                    Refresh(data, haveCapt);
                });
            });
        }
    }

    public void OnShow(P_DecodeReward info, int cid, bool haveCapt)
    {
        _cid = cid;
        Refresh(info, haveCapt);
    }

    private void SetLuckText(int probability, bool haveCapt)
    {
        // Without the captain no odds are shown, and CaptainDic is never indexed.
        if (!haveCapt)
        {
            _luckText.text = string.Empty;
            return;
        }

        var capt = Singleton<CaptainInfo>.Instance.CaptainDic[_cid];

        // The rate is shown divided by 100 as a percent and capped at 10000. For example, 2550
        // displays as 25.5%, and anything above 10000 displays as 100%.
        probability = Mathf.Min(probability, 10000);

        _luckText.text = Lang.Get("获得<Color={2}>{0}</Color>勋章的几率为<Color=#00FF33FF>{1}%</Color>",
                                    Cfg.Captain.GetCaptainName(_cid), probability / 100.0, _ColorConfig.GetQuaColorText(capt.qua));
    }

    private void Refresh(P_DecodeReward info, bool haveCapt)
    {
        Game.Instance.AudioManager.PlaySound(AudioType.Voice, 143);
        _eff.SetActive(false);

        RefreshBtns();
        RefreshKrNum();

        _items = GlobalUtils.ParseItem(info.get_items);

        // A sequence still running from a previous draw is forced to its end before a new one
        // replaces it.
        if (_seq.IsPlaying())
        {
            _seq.Complete();
        }

        _seq = DOTween.Sequence();

        // Buttons stay hidden until the callback at 0.5 seconds, part way through the spread.
        _btns.SetActive(false);

        // Order matters here. SetCenter resets positions, SetData fills _rewardItems before the
        // spread names them, and GetLuckMedalCount sets _luckMetalIndex before FlyEff reads it.
        SetCenter();
        SetData();
        DoRewardSpread();

        int luckyMedalCount = GetLuckMedalCount();

        SetLuckText(info.preDecodeRate, haveCapt);

        SetMetalCount();

        _seq.InsertCallback(0.5f, () =>
        {
            _btns.SetActive(true);
        });

        if (luckyMedalCount > 0 && Singleton<CaptainInfo>.Instance.HaveCaptain(_cid))
        {
            // The flight is appended after all five moves (5 × 0.2 = 1.0 s). It runs only when the
            // draw returned medals for a captain owned after the draw.
            _seq.Append(FlyEff());
        }

        _seq.OnComplete(() =>
        {
            // _getCid is the count of a reward entry with id 500, or 0 when no such entry came;
            // the captain dialog opens only if that captain is owned.
            if (Singleton<CaptainInfo>.Instance.HaveCaptain(_getCid))
            {
                var capt = Singleton<CaptainInfo>.Instance.CaptainDic[_getCid];
                DialogManager.Show<_D_CaptainGet>().OnShow(capt);
            }

            // Ownership is checked again, so a captain gained by this draw switches the text from
            // empty to curDecodeRate.
            SetLuckText(info.curDecodeRate, Singleton<CaptainInfo>.Instance.HaveCaptain(_cid));
        });
    }

    private void SetMetalCount()
    {
        int patchId = Cfg.Captain.GetCaptainPatchId(_cid);
        var count = Singleton<BagInfo>.Instance.GetItemCount(patchId);

        var item = ItemForShow.Create(patchId, 1, -1);
        _iconPatch.sprite = item.GetIcon();
        _iconQua.color = _ColorConfig.GetQuaColorHSV(item.GetQua());

        _metalObj.SetActive(true);
        _fullQua.gameObject.SetActive(false);

        if (!Singleton<CaptainInfo>.Instance.HaveCaptain(_cid))
        {
            _metalObj.SetActive(false);
            return;
        }

        var captain = Singleton<CaptainInfo>.Instance.CaptainDic[_cid];
        int costCount = Cfg.Captain.GetQuaUpPathCost(_cid, captain.qua);

        // A cost of zero or less means no further quality step, so the patch block is replaced by
        // the full-quality line.
        if (costCount > 0)
        {
            _captQua.color = _ColorConfig.GetQuaColorHSV(captain.qua);

            // Shows held over needed, for example 3/10 with the held count in green.
            _textPatchCount.text = string.Format("<Color=#00ff33ff>{0}</Color>/{1}", count, costCount);
        }
        else
        {
            _metalObj.SetActive(false);
            _fullQua.gameObject.SetActive(true);
            _fullQua.text = Lang.Get("<Color={0}>{1}</Color>品质已提升至上限",
                                        _ColorConfig.GetQuaColorText(captain.qua),
                                        Cfg.Captain.GetCaptainName(_cid));
        }

    }

    private void RefreshKrNum()
    {
        int itemId;

        if (Singleton<BagInfo>.Instance.GetItemCount(60002) > 0)
        {
            itemId = 60002;
        }
        else
        {
            itemId = 10;
        }

        _costIcon.sprite = Cfg.Item.GetItemIcon2(itemId);
        _haveNum.text = "x" + GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(itemId));

        // The balance box widens to the text's preferred width plus 60 so the icon and number fit,
        // and its height stays 40.
        _inf.sizeDelta = new Vector2(_haveNum.preferredWidth + 60.0f, 40);
    }

    private Tween FlyEff()
    {
        // The flight starts at the medal entry's final slot, converted from local to world space
        // to match the luck text's world position.
        var aimPoint = GetAimPosByIndex(_luckMetalIndex);
        var startPos = _rewardRoot.TransformPoint(aimPoint);
        var aimPos = _luckText.transform.position;

        _eff.transform.position = startPos;

        // The effect object is visible only while the 0.5-second move runs.
        return _eff.transform.DOMove(aimPos, 0.5f).OnStart(() => { _eff.gameObject.SetActive(true); })
                                        .OnComplete(() => { _eff.gameObject.SetActive(false); });
    }


    private int GetLuckMedalCount()
    {
        // Reset on each call, so a draw without an id 500 entry cannot reopen the captain from an
        // earlier draw.
        _getCid = 0;

        int count = 0;

        if (_items == null)
        {
            return count;
        }

        // All medal entries are summed, and _luckMetalIndex keeps the index of the last one found.
        for (int i = 0; i < _items.Length; i++)
        {
            if (50016 == _items[i].id)
            {
                count += _items[i].count;
                _luckMetalIndex = i;
            }

            if (500 == _items[i].id)
            {
                _getCid = _items[i].count;
            }
        }

        return count;
    }

    private void SetData()
    {

        // Fewer than five items throws; items beyond the fifth are not shown.
        if (_items.Length < _rewardItems.Length)
        {
            throw new Exception("rewards count must ==" + _rewardItems.Length);
        }

        for (int i = 0; i < _rewardItems.Length; i++)
        {
            _rewardItems[i].Refresh(_items[i]);
        }
    }

    private void DoRewardSpread()
    {
        for (int i = 0; i < _rewardItems.Length; i++)
        {
            // Each move is appended after a callback that reveals that icon's name. Icons
            // therefore leave the centre one after another, 0.2 seconds each, with each name
            // appearing as its icon starts moving.
            Tween t = _rewardItems[i].transform.DOLocalMove(GetAimPosByIndex(i), 0.2f);
            int tempIndex = i;
            _seq.AppendCallback(() =>
            {
                _rewardItems[tempIndex].RefreshName(_items[tempIndex]);
            }).Append(t);
        }
    }

    private Vector3 GetAimPosByIndex(int index)
    {
        // Slots start at the top and run clockwise. Index 0 gives 90 degrees, placing it at (0,
        // 224); index 1 gives 18 degrees, about (213, 69).
        float angle = (90 - _angle * index) * Mathf.PI / 180;
        float x = _center.x + _radius * Mathf.Cos(angle);
        float y = _center.y + _radius * Mathf.Sin(angle);

        return new Vector3(x, y, 0);
    }

    private void SetCenter()
    {
        for (int i = 0; i < _rewardItems.Length; i++)
        {
            // Every icon returns to the centre, so each spread starts from the same point.
            _rewardItems[i].transform.localPosition = Vector3.zero;
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
    }
}

public class _CaptDrawRewardItem : JDBehaviour
{
    private Image _icon;
    private Image _qua;
    private Text _count;
    private Text _name;
    private Button _detail;

    public override void Awake()
    {
        base.Awake();

        _icon = transform.Find<Image>("Img_icon");
        _detail = _icon.GetComponent<Button>();
        _qua = transform.Find<Image>("Img_qua");
        _count = transform.Find<Text>("Text_count");
        _name = transform.Find<Text>("Text_name");
    }

    public void Refresh(P_Item item)
    {
        var showItem = ItemForShow.Create(item.id, item.count, -1);

        _icon.sprite = showItem.GetIcon();
        _qua.color = _ColorConfig.GetQuaColorHSV(showItem.GetQua());
        // The name is blanked here and filled by RefreshName during the spread.
        _name.text = string.Empty;
        _name.color = _ColorConfig.GetQuaColor(showItem.GetQua());
        _count.text = "x" + GLobal.NumFormat(showItem.GetCount());

        _detail.onClick.SetListener(() =>
        {
            ItemHelper.ShowTip(item.id, item.count, _detail.transform);
        });
    }

    public void RefreshName(P_Item item)
    {
        var showItem = ItemForShow.Create(item.id, item.count, -1);
        _name.text = showItem.GetName();
        _name.color = _ColorConfig.GetQuaColor(showItem.GetQua());
    }
}
