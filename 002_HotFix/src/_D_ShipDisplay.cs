/*
 * Shows a newly obtained ship in a full-screen dialog. OnShow or OnShowRepeat sets the title and
 * reward. Show then loads the ship info and starts the 3D model. UpdateUI resets the panel and
 * runs one DOTween sequence that reveals both name lines and the claim button, with the four
 * stat-bar tweens joined into it; the finish button jumps that sequence to its end. Ship ids
 * queued by OnNextShow are popped in Close and shown in this same dialog, so base.Close and the
 * stored callback only run after the queue is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Object = UnityEngine.Object;

public class _D_ShipDisplay : Dialog
{
    /// <summary>
    /// Seconds a stat bar takes when its trait value is 100; each tween scales it by trait/100, so
    /// a trait of 50 takes 1.5 s.
    /// </summary>
    private float DataValueTime = 3f;
    /// <summary>
    /// Delay applied with SetDelay to the joined stat-bar sequence before its tweens run.
    /// </summary>
    private float DelayTime5 = 0.5f;

    /// <summary>
    /// Index order matters: slot 0 is damage, 1 shield, 2 antiair and 3 hp in all three arrays, and
    /// InitState, InitAnimeFinishState and the tweens all rely on it.
    /// </summary>
    protected override void InitRef()
    {
            _btnFinishAnime = transform.Find<Button>("UI/Btn_finish");
            _claim = transform.Find<Button>("UI/Btn");
            _textName1 = transform.Find<Text>("UI/Text_name1");
            _textName2 = transform.Find<Text>("UI/Text_name2");
            _textTitle = transform.Find<Text>("UI/Text_title");
            _textList = new Text[4];
            _textList[0] = transform.Find<Text>("UI/ShipUnlock/ship_data/Text_note/Text_damage");
            _textList[1] = transform.Find<Text>("UI/ShipUnlock/ship_data/Text_note/Text_shield");
            _textList[2] = transform.Find<Text>("UI/ShipUnlock/ship_data/Text_note/Text_antiair");
            _textList[3] = transform.Find<Text>("UI/ShipUnlock/ship_data/Text_note/Text_hp");
            _textValue = new Text[4];
            _textValue[0] = transform.Find<Text>("UI/ShipUnlock/ship_data/Text_value/Text_damage");
            _textValue[1] = transform.Find<Text>("UI/ShipUnlock/ship_data/Text_value/Text_shield");
            _textValue[2] = transform.Find<Text>("UI/ShipUnlock/ship_data/Text_value/Text_antiair");
            _textValue[3] = transform.Find<Text>("UI/ShipUnlock/ship_data/Text_value/Text_hp");
            _sliderAttributes = new Slider[4];
            _sliderAttributes[0] = transform.Find<Slider>("UI/ShipUnlock/ship_data/Loading/Slider_damage");
            _sliderAttributes[1] = transform.Find<Slider>("UI/ShipUnlock/ship_data/Loading/Slider_shield");
            _sliderAttributes[2] = transform.Find<Slider>("UI/ShipUnlock/ship_data/Loading/Slider_antiair");
            _sliderAttributes[3] = transform.Find<Slider>("UI/ShipUnlock/ship_data/Loading/Slider_hp");
    }
    public override bool IsFullScreen()
    {
        return true;
    }

    /// <summary>
    /// Holds what was granted: the ship id with count 1, or on a repeat the part item id with the
    /// part count.
    /// </summary>
    P_Item _reward = new P_Item();
    Button _btnFinishAnime;
    Text _textName1;
    Text _textName2;
    Text _textTitle;
    Text[] _textList;
    Text[] _textValue;
    Slider[] _sliderAttributes;
    Button _claim;

    /// <summary>
    /// Null when no reveal is running; its OnComplete, InitAnimeFinishState and OnClose all set it
    /// back to null.
    /// </summary>
    Sequence _totalSequence;

    P_ShipInfo _info;

    /// <summary>
    /// Kept so a queued ship popped in Close is shown with the same flag.
    /// </summary>
    bool _firstShow;
    Action _doAfterClose;
    /// <summary>
    /// A stack, so the last queued ship is shown first: pushing A then B shows B after the first
    /// close, then A.
    /// </summary>
    Stack<int> _showMultiShips;

    protected override void OnCreate()
    {
        _showMultiShips = new Stack<int>();
        _btnFinishAnime.onClick.AddListener(InitAnimeFinishState);
    }

    public void OnShow(int shipId, bool firstShow = false, System.Action callback = null)
    {
        _reward.id = shipId;
        _reward.count = 1;
        _textTitle.text = Lang.Get("恭喜获得");
        Show(shipId, firstShow, callback);
    }

    /// <summary>
    /// Used when the ship is already owned. The title names the part item in its quality colour
    /// with sectionCount, and firstShow is always false here.
    /// </summary>
    public void OnShowRepeat(int shipId, int sectionCount, System.Action callback = null)
    {
        var itemId = Cfg.Ship.GetPlayerShipData(shipId).itemid;
        var quaint = Cfg.Item.GetItemQua(itemId);
        var itemname = Cfg.Item.GetItemName(itemId);
        _textTitle.text = string.Format(Lang.Get("已拥有此战舰，自动转化为<color={0}>{1}</color>*{2}\n零件可用于战舰改造"), _ColorConfig.GetQuaColorText(quaint), itemname, sectionCount);
        _reward.id = itemId;
        _reward.count = sectionCount;
        Show(shipId, false, callback);
    }

    // 一次获得多艘战舰时的提示逻辑
    public void OnNextShow(int shipId)
    {
        _textTitle.text = Lang.Get("恭喜获得");
        // Queuing alone opens nothing; Close pops this id once the current ship is dismissed.
        _showMultiShips.Push(shipId);
    }

    void Show(int shipId, bool firstShow = false, System.Action callback = null)
    {
        // A null callback leaves the stored one in place, so queued ships shown from Close keep
        // the original callback.
        if (callback != null)
            _doAfterClose = callback;
        _firstShow = firstShow;
        // Must be set before UpdateUI, because InitState and every tween read _info.
        _info = Cfg.Ship.ToShipInfo(shipId);

        // Close ends this model view with CloseShipShow before showing the next queued ship or
        // closing.
        _ShipDisplayControl.Instance.ShowShip(_info.ship_id, _ShipDisplayControl.DisplayMode.AutoRotateOnly);

        UpdateUI();
    }

    void UpdateUI()
    {
        _claim.gameObject.SetActive(false);
        _btnFinishAnime.gameObject.SetActive(true);

        InitState();

        // Built before the main sequence so it can be joined into it below.
        var showShipData = ShowShipDataTween();

        // Kill(false) drops an earlier reveal without running its callbacks, so a queued ship
        // starts from a clean state.
        if (_totalSequence != null)
            _totalSequence.Kill(false);
        _totalSequence = DOTween.Sequence();

        // Timeline: name 1 at 0.3 s, name 2 at 0.6 s, then the claim button, sound and hidden
        // finish button at 0.9 s. Join places the stat bars at that last callback's time, so the
        // sequence only completes when the longest bar ends.
        _totalSequence.
                AppendInterval(0.3f)
                .AppendCallback(() =>
                {
                    _textName1.text = GetShipText(_info);                    
                })
                .AppendInterval(0.3f)
                .AppendCallback(() =>
                {
                    _textName2.text = GetShipText(_info);
                })
                .AppendInterval(0.3f)
                .AppendCallback(() =>
                {
                    _claim.gameObject.SetActive(true);
                    Game.Instance.AudioManager.PlaySound(AudioType.SHIP, 75);
                    _btnFinishAnime.gameObject.SetActive(false);
                })
                .Join(showShipData)
                .OnComplete(() =>
                {
                    _totalSequence = null;
                });
    }

    void InitState()
    {
        _textName1.text = "";
        _textName2.text = "";
        // The first label uses the ship's equip type name, not a fixed string. Values show "?" and
        // bars sit at 0, all hidden until each bar tween's OnStart shows its row.
        _textList[0].text = string.Format("{0}:", _info.GetEquipTypeName());
        _textList[1].text = string.Format("{0}:", Lang.Get("激光防御"));
        _textList[2].text = string.Format("{0}:", Lang.Get("制空防御"));
        _textList[3].text = string.Format("{0}:", Lang.Get("士兵载量"));
        _textValue[0].text = "?";
        _textValue[1].text = "?";
        _textValue[2].text = "?";
        _textValue[3].text = "?";
        _sliderAttributes[0].normalizedValue = 0;
        _sliderAttributes[1].normalizedValue = 0;
        _sliderAttributes[2].normalizedValue = 0;
        _sliderAttributes[3].normalizedValue = 0;
        for (int i = 0; i < 4; i++)
        {
            _textList[i].gameObject.SetActive(false);
            _textValue[i].gameObject.SetActive(false);
            _sliderAttributes[i].gameObject.SetActive(false);
        }
    }

    void InitAnimeFinishState()
    {
        // Complete(true) fires every pending callback, so both names get set before the bars are
        // forced visible. Its OnComplete also nulls _totalSequence during this call.
        _totalSequence.Complete(true);

        // Shows every row directly, whether or not its tween's OnStart ran.
        for (int i = 0; i < 4; i++)
        {
            _textList[i].gameObject.SetActive(true);
            _textValue[i].gameObject.SetActive(true);
            _sliderAttributes[i].gameObject.SetActive(true);
        }

        _claim.gameObject.SetActive(true);
        _btnFinishAnime.gameObject.SetActive(false);
        _totalSequence = null;
    }

    /// <summary>
    /// Each stat tweens a progress x from 0 to 1. Its text shows (int)(x * stat), and its bar fills
    /// to x * trait/100. With trait.fire 80 and firepower 1000, the text reaches 1000 over 2.4 s
    /// while the bar stops at 0.8.
    /// </summary>
    Sequence ShowShipDataTween()
    {
        // Separate locals captured by each tween's getter and setter, so the four tweens do not
        // share progress.
        float myPower = 0;
        float myShield = 0;
        float myAniAir = 0;
        float myHp = 0;

        // The trait is found through the ship's player data. Its four values act as percentages
        // for bar length and duration.
        var trait = Cfg.Ship.GetShipTrait(Cfg.Ship.GetPlayerShipData(_info.ship_id).ship_trait);
        float percentMaxPower = trait.fire / 100f;
        float percentMaxShield = trait.shield / 100f;
        float percentMaxAniAir = trait.anti_aircraft / 100f;
        float percentMaxHp = trait.hp_max / 100f;


        var tweenPower = DOTween.To(() => myPower, (x) =>
        {
            myPower = x;
            _textValue[0].text = ((int)(x * _info.GetFirePower())).ToString();
            _sliderAttributes[0].normalizedValue = x * percentMaxPower;
        }, 1, DataValueTime * percentMaxPower).OnStart(() =>
        {
            _textList[0].gameObject.SetActive(true);
            _textValue[0].gameObject.SetActive(true);
            _sliderAttributes[0].gameObject.SetActive(true);
        });

        var tweenShield = DOTween.To(() => myShield, (x) =>
        {
            myShield = x;
            _textValue[1].text = ((int)(x * _info.shield)).ToString();
            _sliderAttributes[1].normalizedValue = x * percentMaxShield;
        }, 1, DataValueTime * percentMaxShield).OnStart(() =>
        {
            _textList[1].gameObject.SetActive(true);
            _textValue[1].gameObject.SetActive(true);
            _sliderAttributes[1].gameObject.SetActive(true);
        });

        var tweenAntiair = DOTween.To(() => myAniAir, (x) =>
        {
            myAniAir = x;
            _textValue[2].text = ((int)(x * _info.anti_aircraft)).ToString();
            _sliderAttributes[2].normalizedValue = x * percentMaxAniAir;
        }, 1, DataValueTime * percentMaxAniAir).OnStart(() =>
        {
            _textList[2].gameObject.SetActive(true);
            _textValue[2].gameObject.SetActive(true);
            _sliderAttributes[2].gameObject.SetActive(true);
        });

        var tweenHp = DOTween.To(() => myHp, (x) =>
        {
            myHp = x;
            _textValue[3].text = ((int)(x * _info.hp_max)).ToString();
            _sliderAttributes[3].normalizedValue = x * percentMaxHp;
        }, 1, DataValueTime * percentMaxHp).OnStart(() =>
        {
            _textList[3].gameObject.SetActive(true);
            _textValue[3].gameObject.SetActive(true);
            _sliderAttributes[3].gameObject.SetActive(true);
        });

        // All four tweens are joined, so they start together and the order of the Join calls does
        // not change timing. The delay offsets the whole group.
        return DOTween.Sequence().Join(tweenPower).Join(tweenAntiair).Join(tweenHp).Join(tweenShield).SetDelay(DelayTime5);
    }

    /// <summary>
    /// Kills the reveal without completing it. It then runs the callback once and clears it, so a
    /// later close does not run it again.
    /// </summary>
    protected override void OnClose()
    {
        if (_totalSequence != null)
        {
            _totalSequence.Kill(false);
            _totalSequence = null;
        }

        if (_doAfterClose != null)
            _doAfterClose();
        _doAfterClose = null;
    }

    /// <summary>
    /// Each close tears down the model. If ships are queued, the next one is shown in place with
    /// count 1 and the same flag and callback; base.Close runs only when the stack is empty.
    /// </summary>
    public override void Close()
    {
        _ShipDisplayControl.Instance.CloseShipShow();
        // 当弹出多个战舰展示界面时，每次关闭界面时自动统一切换到下一个待展示战舰的界面
        if (_showMultiShips.Count > 0)
        {
            var shipId = _showMultiShips.Pop();
            _reward.id = shipId;
            _reward.count = 1;
            Show(shipId, _firstShow, _doAfterClose);
        }
        else
        {
            base.Close();
        }
    }

    string GetShipText(P_ShipInfo info)
    {
        // Quality-coloured rich text "[type] name reform", where the reform suffix is
        // Constans.ReformNum indexed by star_lv.
        return string.Format("<Color={1}>[{0}] {2} {3}</Color>", Cfg.Ship.GetShipTypeNameByType(info.type), _ColorConfig.GetQuaColorText(info.qua), Cfg.Ship.GetShipName(info.ship_id), Constans.ReformNum[info.star_lv]);
    }

    public override bool SkipWhenCloseAll()
    {
        return true;
    }
}
