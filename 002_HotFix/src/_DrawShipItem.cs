/*
 * Shows one ship-draw offer. Awake binds child widgets and subscribes to a once-a-second tick that
 * updates the free-draw countdown. Refresh fills text, background, cost icon and button colour
 * from config, the bag and the shop state, then positions the card. The button opens the sales
 * dialog with the last info and slot index. The slide-in plays only when the M_DrawShip mark flags
 * this entry, the draw isn't low-level and the user's flag is unset.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _DrawShipItem : ShipFactoryEle
{
    Text _title;
    Text _name;
    Image _icon;
    Text _cost;
    Text _freeCount;
    Button _btn;
    Text _btnText;
    GameObject _remind;
    Text _time;
    /// <summary>
    /// One background per index from GetDrawShipBg; all hidden until Refresh picks one.
    /// </summary>
    Transform[] _bgs;

    P_DrawShipInfo _info;
    /// <summary>
    /// Slot index given by the tab and passed through to the sales dialog.
    /// </summary>
    int _wishIndex;
    public override void Awake()
    {
        base.Awake();
        _title = transform.Find<Text>("Text_title", true);
        _name = transform.Find<Text>("Text_name", true);
        _icon = transform.Find<Image>("Img_icon", true);
        _cost = transform.Find<Text>("Img_icon/Text_cost", true);
        _freeCount = transform.Find<Text>("Text_freeCount", true);
        _btn = transform.Find<Button>("Btn", true);
        _btnText = transform.Find<Text>("Btn/Text", true);
        _remind = transform.Find("Img_remind").gameObject;
        _time = transform.Find<Text>("Text_time", true);


        var bg = transform.Find("Bg");
        _bgs = new Transform[bg.childCount];
        for (int i = 0; i < bg.childCount; i++)
        {
            _bgs[i] = bg.GetChild(i);
            _bgs[i].gameObject.SetActive(false);
        }


        // Paired with the unsubscribe in OnDestroy; ticks before the first Refresh are ignored
        // because _info is null.
        TimeManager.Instance.TimePassSecond += UpdateTime;

        _btn.onClick.AddListener(() =>
        {
            // A click before the first Refresh does nothing.
            if (_info == null)
            {
                return;
            }
            Singleton<ShipShopInfo>.Instance.OnShowDrawView(_info.id);
            DialogManager.Show<_D_SpaceSales>().OnShow(_info, _wishIndex);
        });
    }


    public override void OnDestroy()
    {
        base.OnDestroy();
        TimeManager.Instance.TimePassSecond -= UpdateTime;
    }

    protected override bool NeedShiningEffect()
    {
        return true;
    }

    protected override bool NeedShowEff()
    {
        var mark = SingletonMark.TryGetMark<M_DrawShip>();
        // All three checks must pass before the per-user flag is even read.
        if (mark != null && _info != null && mark.CheckItem(_info.id))
        {
            if (!Cfg.ShipDisplay.IsLowLvDraw(_info.id))
            {
                if (PlayerPrefs.GetInt(User.Uid.ToString() + TabName()) == 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    protected override string TabName()
    {
        return "KrMakeShip";
    }

    protected override int EffectId()
    {
        return 1049;
    }

    public void Refresh(P_DrawShipInfo info, int DrawIndex)
    {
        ExposedUI.Expose(new S_DrawShip(_btn, info.id, 1044));
        _info = info;
        _wishIndex = DrawIndex;
        var data = Cfg.ShipDisplay.GetShipDisplay(_info.id);
        bool low = Cfg.ShipDisplay.IsLowLvDraw(info.id);
        int free = Cfg.ShipDisplay.GetFreeCountOneDay(info.id);
        var itemName = Cfg.Item.GetItemName(data.get_itemid);

        _title.text = string.Format(Lang.Get("制造 {0} 获赠战舰 最高可得"), itemName);

        _name.text = string.Format("<color=#{0}>{1}</color>", data.desc2_color, data.desc2);

        UpdateBg(info.id);
        // Runs once with the server time so the countdown is right before the next tick arrives.
        UpdateTime(TimeManager.ServerTimestamp);

        // Free draw available: the reminder dot shows and the cost icon hides. Low-level draws
        // also show remaining/total, for example 3 per day with 1 used gives "2/3".
        if (Singleton<ShipShopInfo>.Instance.CanFreeDrawShip(info))
        {
            _remind.SetActive(true);
            _icon.gameObject.SetActive(false);
            if (low)
            {
                _freeCount.gameObject.SetActive(true);
                _freeCount.text = string.Format(Lang.Get("免费次数 {0}/{1}"), free - info.draw_free_count, free);
            }
            else
            {
                _freeCount.gameObject.SetActive(false);
            }

            _btn.image.color = _ColorConfig.ButtonGreen;
            _btnText.text = Lang.Get("免费造舰");
        }

        else
        {
            _remind.SetActive(Singleton<ShipShopInfo>.Instance.NewItemForDrawShip(info));
            _freeCount.gameObject.SetActive(false);

            _btnText.text = Lang.Get("前往造舰");
            // Paid path: the cost is a blueprint item. Its icon shows when one is owned or the
            // draw is low-level, in red "x1" when low-level with none owned and a golden button.
            // Otherwise the button is purple and there is no cost.
            var costId = Singleton<ShipShopInfo>.Instance.GetCostBrPrintId(data.id);
            long itemCount = Uinfo.Instance.Bag.GetItemCount(costId);
            if (itemCount > 0 || low)
            {
                _icon.gameObject.SetActive(true);
                _icon.sprite = Cfg.Item.GetItemIcon2(costId);

                if (low && itemCount == 0)
                {
                    _cost.text = "<color=#FF3333FF>x1</color>";
                }
                else
                {
                    _cost.text = "x1";
                }
                _btn.image.color = _ColorConfig.ButtonGolden;
            }
            else
            {
                _btn.image.color = _ColorConfig.ButtonPurple;
                _icon.gameObject.SetActive(false);
                _cost.text = string.Empty;
            }
        }
        // Runs last so the card is placed after its content and visibility are set.
        SetPostion();
    }

    void UpdateBg(int id)
    {
        // An index outside the background range hides every background.
        int index = Cfg.ShipDisplay.GetDrawShipBg(id);
        for (int i = 0; i < _bgs.Length; i++)
        {
            _bgs[i].gameObject.SetActive(index == i);
        }
    }

    public void UpdateTime(long stamp)
    {

        if (_info == null)
        {
            return;
        }
        // The timer is visible while the next free timestamp hasn't passed, including the exact
        // second; the shown delta is clamped at 0.
        if (_info.next_free_ts >= stamp)
        {
            _time.gameObject.SetActive(true);
        }
        else
        {
            _time.gameObject.SetActive(false);
        }
        long timeDelta = Math.Max(0, _info.next_free_ts - stamp);
        _time.text = string.Format(Lang.Get("{0} 后免费"), GLobal.TimeFormat(timeDelta, false, true));


    }


}
