/*
 * Plays a reward reveal. A chest slides in and opens, then each reward pops out as a card that
 * spins, grows, shrinks back and moves to its slot, and finally the buttons appear. OnShow parses
 * the reward string into CardData, clears the list and builds one DOTween sequence: the box move,
 * a 1 s pause, one segment per card, then a callback that shows Btns. SpacePrizeItem renders one
 * card and returns itself so AddCardAnim can chain Refresh onto AddItem. Tapping the background,
 * or closing while the sequence plays, jumps it to its end with the chest shown open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class SpacePrizeItem : ListItem
{
    private Text _textName;

    private Text _textNum;

    private Image _imgItem;

    private Image _bg;

    private Image _imgQua;

    private Button _btn;

    public override void OnCreate()
    {
        _textName = transform.Find<Text>("Text_name");
        _textNum = transform.Find<Text>("Text_num");
        _imgItem = transform.Find<Image>("Img_icon");
        _bg = transform.Find<Image>("Img_bg");
        _imgQua = transform.Find<Image>("Img_qua");
        _btn = transform.Find<Button>("Img_bg");
    }

    /// <summary>
    /// Builds display data from the id and count, tints the name by quality and shows the count as
    /// x followed by the formatted number, then returns this so the caller can chain the call.
    /// </summary>
    public SpacePrizeItem Refresh(CardData item)
    {
        ItemForShow show = ItemForShow.Create(item.id, item.count, -1);
        _textName.text = show.GetName();
        _textName.color = _ColorConfig.GetQuaColor(show.GetQua());

        _textNum.color = Color.white;
        _imgItem.sprite = show.GetIcon();

        _bg.sprite = JDResources.Load<Sprite>("Image/img_91");

        // Tapping the card background shows the item tip anchored at this card.
        _btn.onClick.SetListener(() =>
        {
            ItemHelper.ShowTip(item.id, item.count, _btn.transform);
        });
        _imgQua.gameObject.SetActive(true);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(show.GetQua());
        _textNum.text = "x" + GLobal.NumFormat(show.GetCount());
        return this;
    }
}

public class _D_Act2017Reward : Dialog
{
    private Button _finishAnim;
    private ListView listView;


    private CardPos _cardPos;

    private float _boxToPosTime;//从右向左移动时间

    private Vector3 _boxEndPos;//结束位置

    private Vector3 _boxStartPos;//开始位置

    private GameObject _box;//宝箱

    /// <summary>
    /// The sorting orders of the chest's renderers as authored, recorded once so SetBoxEffectOrder
    /// always adds the canvas order to a fixed base.
    /// </summary>
    private List<int> _renderOrder;

    private RewardBoxAnim _anim;

    private GameObject _btns;


    private Sequence _totalseq;

    /// <summary>
    /// 12 is only the starting capacity; more rewards still fit.
    /// </summary>
    private List<CardData> _cardPrizes = new List<CardData>(12);


    protected override void InitRef()
    {
        _finishAnim = this.Find<Button>("Img_bg");

        _anim = transform.Find("BoxEffect").gameObject.AddBehaviour<RewardBoxAnim>();
        _box = UguiExtension.Find<Transform>(transform,"BoxEffect",true).gameObject;
        _btns = transform.Find("Btns").gameObject;
    }

    protected override void OnCreate()
    {
        _boxToPosTime = 1f;

        _boxEndPos = new Vector3(0, -300, 0);
        _boxStartPos = new Vector3(-230, -400, 0);

        _cardPos = new CardPos(4,170,195);

        _renderOrder = new List<int>(8);

        var panel = UguiExtension.Find<RectTransform>(transform,"Rewards",true);

        listView = ListView.Create<SpacePrizeItem>(null, panel, null);


        _finishAnim.onClick.AddListener(FinishAnim);
        // Must run after InitRef has found the box and before any SetBoxEffectOrder call, which
        // reads this list in the same renderer order.
        RecordBoxOrder();


    }

    private void RecordBoxOrder()
    {
        for (int i = 0; i < _box.GetComponentsInChildren<Renderer>(true).Length; i++)
        {
            var renderer = _box.GetComponentsInChildren<Renderer>(true)[i];
            _renderOrder.Add(renderer.sortingOrder);
        }
    }

    public override void Reshow()
    {
        base.Reshow();
        _anim.SetBoxOpen();
    }

    public void OnShow(string reward)
    {
        // Cleared so rewards from an earlier show do not carry over.
        _cardPrizes.Clear();


        var items = GlobalUtils.ParseItem(reward);
        for (int i = 0; i < items.Length; i++)
        {
            // IsProgressCard is always false here, so the ship check in AddCardAnim depends only
            // on the id.
            var card = new CardData()
            {
                id = items[i].id,
                count = items[i].count,
                IsProgressCard = false,
            };
            _cardPrizes.Add(card);
        }





        listView.Clear();
        SetBoxEffectOrder();//设置宝箱效果, 先在最上层
        // Any earlier sequence is forced to its end without firing its callbacks before the new
        // one is built.
        _totalseq.Complete(false);
        _totalseq = DOTween.Sequence();

        BoxMoveAnim();
        DrawCardShowAnim();
    }



    public override bool IsFullScreen()
    {
        return true;
    }

    void BoxMoveAnim()
    {
        // The box goes back to its start point and the buttons are hidden. The chest opens as its
        // 1 s move begins, and a 1 s pause follows.
        _box.transform.localPosition = _boxStartPos;
        _btns.SetActive(false);
        _totalseq.Append(_box.transform.DOLocalMove(_boxEndPos, _boxToPosTime, false).OnStart(() =>
        {
            _anim.OpenBox();
        })).AppendInterval(1f);
    }

    void SetBtnActive()
    {
        _btns.SetActive(true);
    }

    void AddCardAnim(int i)
    {

        // Each card starts at the origin with zero scale, so it appears to grow out of the chest.
        var card = listView.AddItem<SpacePrizeItem>().Refresh(_cardPrizes[i]);
        card.transform.localPosition = Vector3.zero;
        card.transform.localScale = new Vector3(0, 0, 0);
        bool isShip = (GLobal.IsShip(_cardPrizes[i].id) && !_cardPrizes[i].IsProgressCard);
        // Ships pop larger and wait longer before shrinking: scale 2 with a 0.3 s delay, against
        // 1.5 with 0.1 s for other items.
        float scale = isShip ? 2 : 1.5f;
        float delay = isShip ? 0.3f : 0.1f;

        var rotate = card.transform.DORotate(new Vector3(0, 360, 0), 0.4f, RotateMode.FastBeyond360);
        var scale1 = card.transform.DOScale(new Vector3(scale, scale, 1), 0.3f);
        var scale2 = card.transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetDelay(delay);
        // The target slot depends on the total number of cards and on this card's index.
        var pos = _cardPos.Get(_cardPrizes.Count, i);
        var pos1 = card.transform.DOLocalMove(pos, 0.3f, false);


        // Each card's segment is a sound, then the 0.4 s spin joined with the 0.3 s grow, then the
        // shrink joined with the 0.3 s move to its slot. Segments run one card after another.
        _totalseq.AppendCallback(() => { Game.Instance.AudioManager.PlaySound(AudioType.UI_Effect, 81);}).
            Append(rotate).Join(scale1).Append(scale2)
            .Join(pos1);

    }

    void DrawCardShowAnim()
    {
        for (int i = 0; i < _cardPrizes.Count; i++)
        {
            AddCardAnim(i);
        }
        // The buttons appear only after the last card, or at once when FinishAnim completes the
        // sequence with callbacks.
        _totalseq.AppendCallback(SetBtnActive);
    }



    public override void Close()
    {
        // The first close during playback only skips to the end; a later close shuts the dialog.
        if (_totalseq.IsPlaying())
        {
            FinishAnim();
            return;
        }
        base.Close();
    }


    public void FinishAnim()
    {
        // Completing with callbacks makes sure SetBtnActive still runs when the animation is
        // skipped.
        _totalseq.Complete(true);
        _anim.SetBoxOpen();
    }



    public void SetBoxEffectOrder()
    {
        for (int i = 0; i < _box.GetComponentsInChildren<Renderer>(true).Length; i++)
        {
            var renderer = _box.GetComponentsInChildren<Renderer>(true)[i];
            // The recorded base plus the current canvas order: a base of 3 on canvas order 100
            // gives 103, and a later show on canvas 200 gives 203 instead of stacking the offsets.
            renderer.sortingOrder = _renderOrder[i] + Canvas.sortingOrder;
        }
    }
}
