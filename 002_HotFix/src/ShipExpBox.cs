/*
 * Drives a hold-to-feed button that spends one kind of ship EXP item on one ship. The constructor
 * binds pointer down and up to the IsPressed flag and registers for per-frame Update. Init must
 * run next to set the item and ship ids and to snapshot fleet actions. Each frame, Update decides
 * whether the ship may be fed. If it may, LongPressed counts pending items while the button is
 * held and sends them in one UpgradeShip request, either when the hold ends or when the pending
 * EXP reaches the next level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShipExpBox : IUpdate
{
    private Button _btnFree;
    private GameObject _box;
    private Text _txtCount;
    private int _limitLv;
    private int _id;
    private int _shipId;
    private Transform transform;
    private Dictionary<int, P_FleetAction_common> _fleetActions;

    private Image _bg;
    private Image _bgMask;
    private Image _bgBottom;
    private Image _bgTop;
    private Image _boxBg;
    private Image _boxImage;
    private Text _textNum;
    private bool IsPressed = false;

    /// <summary>
    /// White tints for RefreshUI: full alpha when the item is in the bag, lower alphas to dim the
    /// box when it is not.
    /// </summary>
    Color32 _alpha30 = new Color32(255, 255, 255, 30);
    Color32 _alpha40 = new Color32(255, 255, 255, 40);
    Color32 _alpha80 = new Color32(255, 255, 255, 80);
    Color32 _alpha100 = new Color32(255, 255, 255, 100);
    Color32 _alphaMax = new Color32(255, 255, 255, 255);
    float timer = 0f;
    float stepTimer = 0f;
    /// <summary>
    /// Seconds between extra items during a hold, chosen by Trriger from the hold time: 0.2 before
    /// 2 s, 0.15 before 3 s, then 0.05.
    /// </summary>
    float[] trigger = new float[] { 0.2f, 0.15f, 0.05f };
    /// <summary>
    /// Items counted in the current hold that have not yet been sent.
    /// </summary>
    int pendingCount = 0;

    public ShipExpBox(Transform trs)
    {
        transform = trs;
        gameObject = transform.gameObject;
        _btnFree = transform.Find<Button>("Button");
        _box = transform.Find("Box").gameObject;
        _bg = transform.Find<Image>("Bg");
        _bgMask = transform.Find<Image>("BgMask");
        _bgBottom = transform.Find<Image>("BgBottom");
        _bgTop = transform.Find<Image>("BgTop");
        _txtCount = transform.Find<Text>("Box/TextCount");
        _boxBg = transform.Find<Image>("Box/Bg");
        _boxImage = transform.Find<Image>("Box/ImageBox");
        _textNum = transform.Find<Text>("Box/Text");
        
        // Uses down and up events instead of a click, so the length of the hold can be measured in
        // Update.
        AddTriggerListener(_btnFree.gameObject, EventTriggerType.PointerDown, new UnityAction<BaseEventData>(ButtonPressed));
        AddTriggerListener(_btnFree.gameObject, EventTriggerType.PointerUp, new UnityAction<BaseEventData>(ButtonUp));

        JDBehaviourManager.RegisterUpdateBehaviour(this);
        

        _box.gameObject.SetActive(true);
    }

    public virtual void Init(int id, int shipId)
    {
        _shipId = shipId;
        _id = id;
        RefreshUI(_id);
        // The fleet-action map is read only here. Update tests the ship's team against this
        // snapshot until Init runs again.
        _fleetActions = Singleton<WorldFleetInfo>.Instance.GetPlayerFleetActionS();
    }

    public void RefreshUI(int id)
    {
        long itemCount = Uinfo.Instance.Bag.GetItemCount(id);
        // With none of the item, the button is hidden so no hold can start.
        if (itemCount > 0)
        {
            _txtCount.text = "x" + itemCount.ToString();
            _bg.color = _alphaMax;
            _bgMask.color = _alpha100;
            _bgTop.color = _alpha100;
            _bgBottom.color = _alpha100;
            _boxBg.color = _alphaMax;
            _boxImage.color = _alphaMax;
            _textNum.color = _alphaMax;

            _btnFree.gameObject.SetActive(true);
        }
        else
        {
            _txtCount.text = "";
            _bg.color = _alpha80;
            _bgMask.color = _alpha40;
            _bgTop.color = _alpha30;
            _bgBottom.color = _alpha30;
            _boxBg.color = _alpha80;
            _boxImage.color = _alpha80;
            _textNum.color = _alpha80;

            _btnFree.gameObject.SetActive(false);
        }
    }

    public void RefreshText(int cut)
    {
        // Previews the bag count minus the pending items. If the preview would reach zero, the
        // hold ends and the next LongPressed sends what is pending. For example, 3 in the bag with
        // 3 pending gives 0, so IsPressed is cleared and the text keeps its last value.
        long itemCount = Uinfo.Instance.Bag.GetItemCount(_id) - cut;
        if (itemCount > 0)
        {
            _txtCount.text = "x" + itemCount.ToString();
        }
        else
        {
            IsPressed = false;
        }
    }

    public void ButtonPressed(BaseEventData data)
    {
        AudioManager.Instace.PlaySound(AudioType.Fx, 117);
        IsPressed = true;
    }

    public void ButtonUp(BaseEventData data)
    {
        IsPressed = false;
    }

    void AddTriggerListener(GameObject obj, EventTriggerType eventID, UnityAction<BaseEventData> action)
    {
        EventTrigger trigger = obj.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = obj.AddComponent<EventTrigger>();
        }
        // An empty list is replaced by a fresh one; existing entries are kept and the new entry is
        // appended.
        if (trigger.triggers.Count == 0)
        {
            trigger.triggers = new List<EventTrigger.Entry>();
        }
        UnityAction<BaseEventData> value = action;
        EventTrigger.Entry item = new EventTrigger.Entry
        {
            eventID = eventID
        };
        item.callback.AddListener(value);
        trigger.triggers.Add(item);
    }

    public GameObject gameObject { get; private set; }

    public void Update()
    {

        // With no fleet actions, or none for this ship's team, a ship in a team counts as idle and
        // may be fed.
        if ((_fleetActions == null || _fleetActions.Count == 0) && Uinfo.Instance.ShipYard.GetShipTeamId(_shipId) != 0)
        {
            LongPressed(); return;
        }

        if (Uinfo.Instance.ShipYard.GetShipTeamId(_shipId) != 0 && !_fleetActions.ContainsKey(Uinfo.Instance.ShipYard.GetShipTeamId(_shipId)))
        {
            LongPressed(); return;
        }

        // A ship in no team is fed unless it is exploring. A ship whose team has a fleet action
        // gets only the alert, and only while pressed.
        if (Uinfo.Instance.ShipYard.GetShipTeamId(_shipId) == 0)
        {
            if (Singleton<ExploreShipsInfo>.Instance.IsExploreShip(_shipId))
            {
                if (IsPressed==true)
                {
                    Alert.Ok(Lang.Get("战舰出征中，不能升级"));
                    IsPressed = false;
                }
            }
            else
            {
                LongPressed();
            }
        }
        else
        {
            if (IsPressed==true)
            {
                Alert.Ok(Lang.Get("战舰出征中，不能升级"));
                IsPressed = false;
            }
        }
        
    }

    void LongPressed()
    {
        P_ShipInfo pShipInfo = Uinfo.Instance.ShipYard.FindShip(_shipId);
        // timer measures the hold and stepTimer the time since the last extra item. stepTimer
        // keeps running through the first second, so the first extra item comes as soon as timer
        // passes 1.
        if (IsPressed == true)
        {
            timer += Time.deltaTime;
            stepTimer += Time.deltaTime;
            if (timer < 1)
            {
                // In the first second pending stays at 1, so a short tap sends one item on
                // release. The level caps are checked first so nothing is counted for a ship that
                // cannot level up.
                if (pShipInfo.ship_lv >= Uinfo.Instance.Player.Info.ulevel)
                {
                    IsPressed = false;
                    Alert.Ok(Lang.Get("战舰等级不能超过指挥官等级"));
                    return;
                }
                else if (pShipInfo.ship_lv >= Cfg.Ship.MAX_LEVEL)
                {
                    IsPressed = false;
                    Alert.Ok(Lang.Get("战舰已升至最高级"));
                    return;
                }

                pendingCount = 1;
                RefreshText(pendingCount);
                
            }
            else
            {
                if (pShipInfo.ship_lv >= Uinfo.Instance.Player.Info.ulevel)
                {
                    IsPressed = false;
                    Alert.Ok(Lang.Get("战舰等级不能超过指挥官等级"));
                    return;
                }
                else if (pShipInfo.ship_lv >= Cfg.Ship.MAX_LEVEL)
                {
                    IsPressed = false;
                    Alert.Ok(Lang.Get("战舰已升至最高级"));
                    return;
                }
                // Each time stepTimer passes the current interval, one more item is counted and
                // stepTimer restarts.
                if (stepTimer > Trriger(timer))
                {
                    stepTimer = 0;
                    pendingCount++;
                    RefreshText(pendingCount);
                    // Listeners get the pending EXP. For example, item 14008 at 20000 each with 3
                    // pending gives 60000.
                    EventCenter.Instance.ShipExpUIChanged.Broadcast(pendingCount * ShowExpChange(_id));
                    P_ShipInfo Ship = Uinfo.Instance.ShipYard.FindShip(_shipId);
                    int type = Cfg.Ship.GetShipType(Ship.ship_id);
                    // Example: ship_exp 10000 plus 60000 pending against a requirement of 50000
                    // gives 70000, which sends the batch at once. Counting then restarts from zero
                    // while the hold continues.
                    if (pendingCount * ShowExpChange(_id) + Ship.ship_exp >= Cfg.Ship.GetShipLvUpExp(type, Ship.ship_lv + 1) && pendingCount != 0)
                    {                        
                        RespUpgrade(pendingCount);
                        pendingCount = 0;
                        return;
                    }                    
                }
            }
        }
        else
        {
            // On release, whatever is pending goes in one request and the counters reset.
            if (pendingCount != 0)
                RespUpgrade(pendingCount);
            pendingCount = 0;
            timer = 0f;
            stepTimer = 0f;
        }
    }
    
    void RespUpgrade(int count)
    {
        // The bag and visuals refresh only in this completion callback; until then the count shown
        // is RefreshText's preview.
        Uinfo.Instance.ShipYard.UpgradeShip(_shipId, _id, 1, count, () =>
        {
            RefreshUI(_id);
        });
    }

    float Trriger(float _timer)
    {
        if (_timer < 2f)
        {
            return trigger[0];
        }
        else if (_timer < 3f)
        {
            return trigger[1];
        }
        else
        {
            return trigger[2];
        }
    }

    /// <summary>
    /// Any other id gives 0, so the preview stays at 0 and only the ship's own EXP can meet the
    /// level test.
    /// </summary>
    int ShowExpChange(int id)
    {
        switch (id)
        {
            case 14007: return 5000;
            case 14008: return 20000;
            case 14009: return 100000;
        }
        return 0;
    }
}
