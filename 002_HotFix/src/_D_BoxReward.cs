/*
 * Shows the outcome of a ship draw in a full-screen dialog and lets the player draw again. OnShow
 * adds the received items to the bag and settles which currency the next draw uses. It splits the
 * draw string into a bonus box and card prizes, then appends progress cards. All visuals run on
 * one DOTween sequence, _totalseq: the box moves in, each card flips into its slot, progress bars
 * rise, and a final callback reveals the buttons. Close while that sequence plays only skips to
 * its end. The reopen button sends the same draw request and feeds the reply back into OnShow.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_BoxReward : Dialog
{
    private Text _title;
    private Text _title2;

    private P_Item2 _expBox;

    private Button _finishAnim;
    private ListView listView;
    /// <summary>
    /// Prize cards in display order; card i becomes listView._listItems[i], which DrawCardShowAnim
    /// relies on when it casts progress cards.
    /// </summary>
    private List<CardData> _cardPrizes = new List<CardData>(12);
    private List<P_Item3> _realGetPrezes;
    private CardPos _cardPos;
    /// <summary>
    /// Conversion note collected while cards are queued; it is shown only when the buttons appear
    /// and is reset by ClearView.
    /// </summary>
    private string _turnToPart = string.Empty;
    private Text _turnToPartNote;
    private float _boxToPosTime;
    private Vector3 _boxEndPos;
    private Vector3 _boxStartPos;
    private GameObject _box;
    /// <summary>
    /// Base sortingOrder of each renderer under the box effect, in GetComponentsInChildren order,
    /// captured once at creation.
    /// </summary>
    private List<int> _renderOrder;
    private RewardBoxAnim _anim;
    private RectTransform _consumRect;
    private Image _itemImg;
    private Text _haveNum;
    private GameObject _btns;
    private Text _retake;
    private Button _reOpenBox;
    private Text _buyPrice;
    private Image _costIcon;
    private GameObject _reOpenObj;
    /// <summary>
    /// Single sequence holding the whole reveal; Close and FinishAnim use its playing state to
    /// decide between skipping and closing.
    /// </summary>
    private Sequence _totalseq;
    private Action _callback;
    /// <summary>
    /// Set when a qualifying ship is drawn; invoked once and cleared on the next real close.
    /// </summary>
    private Action _goRate;
    
    private DrawSpend _mode;
    private int _count;
    private int _id;
    private P_DrawShipInfo _oldDrawInfo;
    private P_DrawShipInfo _newDrawInfo;
    private cfg_ship_display _dataDraw;
    private List<string> _techTips;

    protected override void InitRef()
    {
        _finishAnim = Find<Button>("Btn_jumpAnim");
        _title = transform.Find<Text>("Text_title",true);
        _title2 = transform.Find<Text>("Text_title2",true);
        _anim = transform.Find("BoxEffect").gameObject.AddBehaviour<RewardBoxAnim>();
        _turnToPartNote = transform.Find<Text>("Text_name",true);
        _retake = transform.Find<Text>("Btns/ReOpen/Text_reopen",true);
        _haveNum = transform.Find<Text>("Obj_Consum/Text_num",true);
        _buyPrice = transform.Find<Text>("Btns/ReOpen/Price2/Text_price",true);
        _reOpenBox = transform.Find<Button>("Btns/ReOpen",true);
        _itemImg = transform.Find<Image>("Obj_Consum/Img_icon",true);
        _consumRect = transform.Find<RectTransform>("Obj_Consum",true);
        _costIcon = transform.Find<Image>("Btns/ReOpen/Price2/Img_icon",true);
        _box = transform.Find<Transform>("BoxEffect",true).gameObject;
        _reOpenObj = _reOpenBox.gameObject;
        _btns = transform.Find<Transform>("Btns",true).gameObject;
    }

    protected override void OnCreate()
    {
        // The box takes 1 second to travel from _boxStartPos to _boxEndPos.
        _boxToPosTime = 1f;
        _boxEndPos = new Vector3(0f,-300f);
        _boxStartPos = new Vector3(-230f,-400f);
        _cardPos = new CardPos(4,170,195);
        _renderOrder = new List<int>(8);
        RectTransform rewards =  transform.Find<RectTransform>("Rewards",true);
        listView = ListView.Create<NormalCard>(null,rewards);
        listView.AddItemModel<ProgressCard>(rewards.Find("progress").gameObject);
        listView.AddItemModel<ShipCard>(rewards.Find("ship").gameObject);
        _reOpenBox.onClick.AddListener(OpenBoxAgain);
        _finishAnim.onClick.AddListener(FinishAnim);
        RecordBoxOrder();
    }

    /// <summary>
    /// Stores untouched sorting orders so SetBoxEffectOrder can re-add the canvas order each time
    /// without the offset piling up.
    /// </summary>
    private void RecordBoxOrder()
    {
        for (int i = 0;i < _box.GetComponentsInChildren<Renderer>(true).Length;i++)
        {
            Renderer render = _box.GetComponentsInChildren<Renderer>(true)[i];
            _renderOrder.Add(render.sortingOrder);
        }
    }

    /// <summary>
    /// When the dialog returns to the top, the cost line is recalculated from the current bag and
    /// gold, and the box is shown already open.
    /// </summary>
    public override void Reshow()
    {
        base.Reshow();
        SetReopenCost();
        _anim.SetBoxOpen();
    }
    
    /// <summary>
    /// Called on the first display and again by DrawShip after each redraw with the same instance.
    /// The order of the steps below matters: the first received item must be removed before the
    /// card prizes are paired with received items. The list must also be cleared before cards are
    /// added, so that list indices match _cardPrizes.
    /// </summary>
    public void OnShow(P_ShipShopGet info, P_DrawShipInfo oldDrawInfo , DrawSpend mode, int count, P_ShipShopUnlock origin, Action callback = null)
    {
        _realGetPrezes = info.get_items;
        string drawItems = info.draw_items;
        string deltaRate = info.delta_rate;
        _oldDrawInfo = oldDrawInfo;
        _newDrawInfo = info.GetNewDrawInfo(_oldDrawInfo.type);
        _id = _newDrawInfo.id;
        _count = count;
        _callback = callback;
        // Once free draws run out, the mode used by the reopen button becomes blueprint if the
        // player owns the blueprint item or this is a low-level draw, and krystal otherwise.
        if (mode == DrawSpend.Free)
        {
            if (_newDrawInfo.free_count <= 0)
            {
                _dataDraw = Cfg.ShipDisplay.GetShipDisplay(_id);
                int brId = Singleton<ShipShopInfo>.Instance.GetCostBrPrintId(_dataDraw.id);
                if (Uinfo.Instance.Bag.GetItemCount(brId) > 0 || Cfg.ShipDisplay.IsLowLvDraw(_id))
                {
                    mode = DrawSpend.BrPrint;
                }
                else
                {
                    mode = DrawSpend.Kr;
                }
            }
        }
        _mode = mode;
        
        AddItemAndRecordPartNum(_realGetPrezes);
        SplitExpAndCard(drawItems);
        NewProgressAddToPrize(oldDrawInfo,_newDrawInfo);
        SpecialProgressAddToPrize(deltaRate,origin);
        SetTitleAndBtn();
        // Empties the card list and closes the box before the new sequence is built.
        ClearView();
        // Renderer orders are reapplied on every show because the dialog canvas order can differ
        // between shows.
        SetBoxEffectOrder();
        _totalseq.Complete();
        _totalseq = DOTween.Sequence();
        BoxMoveAnim();
        DrawCardShowAnim();
    }

    /// <summary>
    /// Entry 0 of the parsed string is the bonus box named in the title. Each later entry i becomes
    /// a card paired with received item i-1, or null when fewer items arrived. For example, with 4
    /// entries and 2 remaining received items, cards 1 and 2 get items 0 and 1, and card 3 gets
    /// null.
    /// </summary>
    private void SplitExpAndCard(string drawItems)
    {
        P_Item2[] rst = GlobalUtils.ParseItem4(drawItems);
        _cardPrizes.Clear();
        for (int i = 0; i < rst.Length; i++)
        {
            if (i == 0)
            {
                _expBox = rst[i];
                continue;
            }
            int realGetIndex = i - 1;
            P_Item3 realGet = _realGetPrezes.Count > realGetIndex ? _realGetPrezes[realGetIndex] : null;
            CardData data = new CardData
            {
                id = rst[i].id, 
                count = rst[i].count,
                realGet = realGet
            };
            _cardPrizes.Add(data);
        }
    }

    /// <summary>
    /// Every received item is added to the bag, and each one is checked for the rating prompt. The
    /// first entry is then removed from the caller's list, the same list as _realGetPrezes, so the
    /// later entries line up with the cards. The list must therefore hold at least one item.
    /// </summary>
    private void AddItemAndRecordPartNum(List<P_Item3> getItems)
    {
        Singleton<ShipYardInfo>.Instance.CloseTechCloneTip();
        
        for (int i = 0; i < getItems.Count; i++)
        {
            ItemHelper.AddItem(getItems[i].itemid,getItems[i].count);
            SetGoRateIfDrawGloden(getItems[i].itemid);
        }
        
        getItems.RemoveAt(0);

        // Tech clone tips are read while tip display is closed around the additions; they are
        // shown only when the card animation finishes.
        _techTips = Singleton<ShipYardInfo>.Instance.GetTechCloneTip();
        
        Singleton<ShipYardInfo>.Instance.OpenTechCloneTip();
    }
    
    private void SetTitleAndBtn()
    {
        _title.text = String.Format(Lang.Get("造舰过程获得{0}份{1}"),_expBox.count,
           Cfg.Item.GetItemName(_expBox.id));
        _title2.text = Lang.Get("赠送"); 
        SetReopenCost();
    }

    /// <summary>
    /// Rebuilds the reopen price and the owned-amount label for the current mode. Blueprint costs
    /// one per draw, and the button hides when fewer are owned than the count; for example, 7 owned
    /// with a count of 10 hides it. Krystal uses gold_ten for a count of 10 and gold otherwise.
    /// Free hides the owned-amount block and returns before the rich-text price is built.
    /// </summary>
    private void SetReopenCost()
    {
        _dataDraw = Cfg.ShipDisplay.GetShipDisplay(_id);
        _retake.text = String.Format(Lang.Get("再造舰{0}次"),_count);
        int cost = 1;
        _itemImg.transform.parent.gameObject.SetActive(true);
        int brId = Singleton<ShipShopInfo>.Instance.GetCostBrPrintId(_dataDraw.id);
        int iconId = 0;
        if (_mode == DrawSpend.BrPrint)
        {
            cost = _count;
            _reOpenObj.SetActive(Uinfo.Instance.Bag.GetItemCount(brId) >= cost);
            _itemImg.sprite = Cfg.Item.GetItemIcon2(brId);
            iconId = brId;
            long ownCount = Uinfo.Instance.Bag.GetItemCount(brId);
            // Low-level draws show owned/100, coloured with quality 3 at or below 100 and quality
            // 5 above.
            if (Cfg.ShipDisplay.IsLowLvDraw(_id))
            {
                int color = ownCount <= 100 ? 3 : 5;  
                _haveNum.text = string.Format("<color={0}>{1}</color>/{2}",_ColorConfig.GetQuaColorText(color), ownCount, 100);
            }
            else
            {
                _haveNum.text = "x" + ownCount;
            }
            
        }
        else if (_mode == DrawSpend.Kr)
        {
            if (_count == 10)
            {
                cost = _dataDraw.gold_ten;
            }
            else
            {
                cost = _dataDraw.gold;
            }
            _reOpenObj.SetActive(true);
            _itemImg.sprite = Cfg.Item.GetItemIcon2(10);
            iconId = 10;
            _haveNum.text = "x" + GLobal.NumFormat(Uinfo.Instance.Player.Info.ugold);
        }
        else if (_mode == DrawSpend.Free)
        {
            _itemImg.transform.parent.gameObject.SetActive(false);
            _reOpenObj.SetActive(true);
            _haveNum.text = string.Empty;
            _buyPrice.text = Lang.Get("免费造舰");
            return;
        }
        
        MixTypeTextConfigGroup group = JDRichTextTool.GetGroup();
        group.Add(MixRichTextType.Image).SetImageAndSize(Cfg.Item.GetItemIcon2Str(iconId),30,30);
        group.Add(MixRichTextType.Normal).Content = cost.ToString();
        _buyPrice.text = JDRichTextTool.GenTextAndPutToPool(group);
        // The owned-amount block is sized to the label's preferred width plus 60 so the icon and
        // number fit.
        _consumRect.sizeDelta = new Vector2(_haveNum.preferredWidth + 60,40);
    }
    public override bool IsFullScreen()
    {
        return true;
    }

    private void ClearView()
    {
        listView.Clear();
        _anim.SetBoxClose(0);
        _turnToPartNote.text = String.Empty;
        _turnToPart = string.Empty;
    }

    /// <summary>
    /// Puts the box at its start position and hides the buttons before queuing the move. The box
    /// opening starts with the move, followed by a 1-second pause before the first card.
    /// </summary>
    private void BoxMoveAnim()
    {
        _box.transform.localPosition = _boxStartPos;
        _btns.SetActive(false);
        Tween boxMove = _box.transform.DOLocalMove(_boxEndPos, _boxToPosTime)
            .OnStart(() =>
            {
                _anim.OpenBox(0);
            });
        _totalseq.Append(boxMove).AppendInterval(1f);
    }

    private void SetBtnActive()
    {
        _turnToPartNote.text = _turnToPart;
        _btns.SetActive(true);
    }
    
    private void SetPartsLvUpTween()
    {
        for (int i = 0; i < listView._listItems.Count; i++)
        {
            NormalCard card = listView._listItems[i] as NormalCard;
            if(card != null)
            {
                card.SetPartsNum();
            }
        }
    }
    
    private void SetShipToPartsTween()
    {
        for (int i = 0; i < listView._listItems.Count; i++)
        {
            ShipCard card = listView._listItems[i] as ShipCard;
            if(card != null)
            {
                card.ToPartsTween();
            }
        }
    }

    /// <summary>
    /// Creates card i in the list view with the type that matches its data, then queues its entry
    /// animation. The card starts at the centre with zero scale and spins 360 degrees over 0.4 s
    /// while growing to 2x for ships or 1.5x otherwise. Ships also drift to (0,-100). It then
    /// shrinks back to 1x after a delay of 0.3 s for ships or 0.1 s otherwise, while moving to its
    /// slot from _cardPos.
    /// </summary>
    private void AddCardAnim(int i)
    {
        Transform trans = null;
        CardData data = _cardPrizes[i];
        if (data.IsProgressCard)
        {
            ProgressCard card = listView.AddItem<ProgressCard>();
            card.Refresh(data);
            trans = card.transform;
        }
        else if(GLobal.IsShip(data.id))
        {
            ShipCard card = listView.AddItem<ShipCard>();
            card.Refresh(data);
            trans = card.transform;
        }
        else
        {
            NormalCard card = listView.AddItem<NormalCard>();
            card.Refresh(data);
            trans = card.transform;
        }
        
        trans.localPosition = Vector3.zero;
        trans.localScale = new Vector3(0,0,0);
        float scale = GLobal.IsShip(data.id) ? 2f : 1.5f; 
        float delay = GLobal.IsShip(data.id) ? 0.3f : 0.1f;

        Tween roate = trans.DORotate(new Vector3(0, 360, 0), 0.4f, RotateMode.FastBeyond360);
        Tween scaleRate = trans.DOScale(new Vector3(scale, scale, 1), 0.3f);
        Tween scaleNomal = trans.DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetDelay(delay);
        Tween toProgress = null;
        Vector2 to = _cardPos.Get(_cardPrizes.Count, i);
        Tween moveTo = trans.DOLocalMove(to, 0.3f);
        
        if (GLobal.IsShip(data.id))
        {
            toProgress = trans.DOLocalMove(new Vector3(0,-100), 1f);
            // A ship whose actually received item has a different id was converted, so the
            // conversion note is queued for display.
            if (data.realGet != null && data.realGet.itemid != data.id)
            {
                _turnToPart = Lang.Get("已经获得的战舰已自动为您转换成零件");
            }
        }

        // The sound plays as each card starts; the rotation, scale-up and ship drift run together,
        // then the shrink and move to the slot run together.
        _totalseq.AppendCallback(() =>
        {
            Game.Instance.AudioManager.PlaySound(AudioType.UI,81);
        })
        .Append(roate)
        .Join(scaleRate)
        .Join(toProgress)
        .Append(scaleNomal)
        .Join(moveTo);
    }

    private void DrawCardShowAnim()
    {
        // More than 12 cards switches _cardPos to the 5/148/195 layout; otherwise the 4/170/195
        // layout is used.
        if (_cardPrizes.Count > 12)
        {
            _cardPos.Resize(5, 148, 195);
        }
        else
        {
            _cardPos.Resize(4, 170, 195);
        }
        for (int i = 0; i < _cardPrizes.Count; i++)
        {
            AddCardAnim(i);
        }
        // Progress bars rise one after another only after every card has landed. The cast assumes
        // list item i was created from _cardPrizes[i].
        for (int i = 0; i < _cardPrizes.Count; i++)
        {
            if (_cardPrizes[i].IsProgressCard)
            {
                ProgressCard card = (ProgressCard)listView._listItems[i];
                _totalseq.Append(card.RiseProcess());
            }
        }
        // The final step shows the buttons and conversion note, updates part counts, starts
        // ship-to-part tweens and shows the tech clone tips. FinishAnim forces it to run as well.
        _totalseq.AppendCallback(() =>
        {
            SetBtnActive();
            SetPartsLvUpTween();
            SetShipToPartsTween();
            ShowTechCloneTip();
        });
        
    }

    private void ShowTechCloneTip()
    {
        if (_techTips != null && _techTips.Count > 0)
        {
            MessageManager.ShowTechCloneTips(_techTips);
        }
    }

    /// <summary>
    /// A close request during the reveal only skips to the end, so the player needs a second close
    /// to leave. A real close runs the caller's callback and then the one-time rating prompt.
    /// </summary>
    public override void Close()
    {
        if (_totalseq.IsPlaying())
        {
            FinishAnim();
            return;
        }
        base.Close();
        _callback?.Invoke();
        if (_goRate != null)
        {
            _goRate();
            _goRate = null;
        }

        listView.Clear();
        
    }

    public void FinishAnim()
    {
        // Passing true also fires the queued callbacks, so the buttons and tips appear even when
        // the animation is skipped.
        _totalseq.Complete(true);
        _anim.SetBoxOpen();
    }

    /// <summary>
    /// Each renderer gets its recorded base order plus the dialog canvas order; for example, base 2
    /// on a canvas at 300 becomes 302. This relies on the renderer count and order matching those
    /// captured in RecordBoxOrder.
    /// </summary>
    public void SetBoxEffectOrder()
    {
        for (int i = 0;i < _box.GetComponentsInChildren<Renderer>(true).Length;i++)
        {
            _box.GetComponentsInChildren<Renderer>(true)[i].sortingOrder = _renderOrder[i] + this.Canvas.sortingOrder;
        }
    }
    
    /// <summary>
    /// The price shown in the confirmation comes from _dataDraw, which SetReopenCost loads. Only
    /// counts 1 and 10 have a price; any other count leaves it at 0. Krystal draws ask for
    /// confirmation first, while blueprint and free draws are sent at once.
    /// </summary>
    private void OpenBoxAgain()
    {
        long own = Uinfo.Instance.Player.Info.ugold;
        int cost = 0;
        if (_count == 1)
        {
            cost = _dataDraw.gold;
        }
        else if(_count == 10)
        {
            cost = _dataDraw.gold_ten;
        }

        if (_mode == DrawSpend.Kr)
        {
            string content = Lang.Get("是否确认消耗{0}氪晶进行造舰",cost);
            Singleton<PromptInfo>.Instance.Notice(61,content,cost,DrawShip);
        }
        else
        {
            DrawShip();
        }
    }

    private void DrawShip()
    {
        // The special progress at the current position is read before the request is sent. It
        // becomes the starting point for the special progress cards in the reply.
        int _posType= _D_ShipFactory.GetCurrentPosInDeadStar();
        var origin_pro =Uinfo.Instance.SpecialShip.InfoByPos(_posType).special_progress;
        Uinfo.Instance.ShipShop.SendShipShop(_id,_mode,_count, Singleton<ShipShopInfo>.Instance.GetCostBrPrintId(_id), delegate(P_ShipShopGet data)
        {
            // The rebuild reuses the current result as the new "old" draw info and keeps the
            // caller's callback, so it still runs once when the dialog closes.
            OnShow(data, _newDrawInfo, _mode, _count, origin_pro, _callback);
        });
    }
    
    /// <summary>
    /// Adds a progress card only for paid draws whose next level unlocks a ship. If the draw id is
    /// unchanged, the target is the new progress; otherwise it is fixed at 100000. For example,
    /// 30000 rising to 45000 on the same id gives addProgress 15000, starting from 30000.
    /// </summary>
    private void NewProgressAddToPrize(P_DrawShipInfo oldInfo, P_DrawShipInfo newInfo)
    {
        if (oldInfo == null || newInfo == null)
        {
            return;
        }
        if (!Cfg.ShipDisplay.IsPayDraw(oldInfo.id))
        {
            return;
        }

        int shipId = Cfg.ShipDisplay.NextLv(oldInfo.id);
        int nextShipId = Cfg.ShipDisplay.GetUnlockShip(shipId);
        if (nextShipId == 0)
        {
            return;
        }

        int originProgress = oldInfo.GetNextLvProgress();
        int targetProgress = newInfo.id == oldInfo.id ? newInfo.GetNextLvProgress() : 100000;
        
        CardData data = new CardData()
        {
            id = nextShipId,
            addProgress = targetProgress - originProgress,
            originProgress = originProgress,
            IsProgressCard = true,
            IsKrDraw = true,
            nextId = shipId
        };
        _cardPrizes.Add(data);
    }

    /// <summary>
    /// Each entry in the delta string becomes a progress card starting at 0. The entry matching
    /// origin.unlock_ship_id starts from origin.unlock_ship_progress instead.
    /// </summary>
    private void SpecialProgressAddToPrize(string deltaRate,P_ShipShopUnlock origin)
    {
        if (string.IsNullOrEmpty(deltaRate))
        {
            return;
        }
        P_Item2[] items = GlobalUtils.ParseItem4(deltaRate);
        for (int i = 0; i < items.Length; i++)
        {
            CardData data = new CardData()
            {
                id = items[i].id,
                addProgress = items[i].count,
                originProgress = 0,
                IsProgressCard = true
            };

            if (origin.unlock_ship_id == items[i].id)
            {
                data.originProgress = origin.unlock_ship_progress;
            }
            _cardPrizes.Add(data);
        }
    }

    /// <summary>
    /// Arms the rating prompt when a ship of quality 4 or higher is received, the player has no
    /// quality-4 ship, the server has the evaluate flag set to 1 and the platform is overseas.
    /// </summary>
    private void SetGoRateIfDrawGloden(int itemId)
    {
        if (GLobal.IsShip(itemId) && Cfg.Ship.GetShipQua(itemId) >= 4 && 
            !Uinfo.Instance.ShipYard.HasShipQua(4) && 
            MainContext.GetModule<ServerInfoOpen>().Info.evaluate_open == 1 && PlatformWrap.IsOversea())
        {
            _goRate = delegate()
            {
                DialogManager.Show<_D_Evaluate>().OnShow();
            };
        }
    }
}

/// <summary>
/// One prize tile. Normal and ship cards use id and count, with realGet holding the item actually
/// received. Progress cards use originProgress and addProgress, and the paid-draw card also carries
/// nextId.
/// </summary>
public class CardData
{
    public int id;
    public int count;
    public bool IsProgressCard = false;
    public bool IsKrDraw = false;
    public int nextId;
    public int originProgress;
    public int addProgress;
    public P_Item3 realGet = null;
}
