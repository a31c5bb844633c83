/*
 * Shows a non-fullscreen reward popup in one of three layouts, picked by how many rewards there
 * are. Each public Show… method takes a reward string, a list or a server record and follows the
 * same path. GetPanel hides every layout, activates the chosen one and clears its callback and
 * effect. The method then fills the title, note and OK label and rebuilds the list with one
 * PrizeItems row per reward. Most callers then reveal the icons one after another with coroutines
 * and hide the button's bar effect. Some also play a sound and a scale-in on the panel.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _D_ShowRewards : Dialog
{
    /// <summary>
    /// Root objects of the three layouts, found by name in InitRef. HidelAllPanel turns all of them
    /// off before GetPanel turns one back on.
    /// </summary>
    GameObject _objMainPanel1;
    GameObject _objMainPanel2;
    GameObject _objMainPanel3;           
    /// <summary>
    /// Wrappers built in OnCreate around those roots. Each wrapper receives the dialog's Close
    /// method together with its root.
    /// </summary>
    ShowRewardPanel _panel1;
    ShowRewardPanel _panel2;
    ShowRewardPanel _panel3;

    public override bool IsFullScreen()
    {
        return false;
    }
    public override bool NeedBlurBackground()
    {
        return false;
    }
    public override bool SkipWhenCloseAll()
    {
        return true;
    }

    protected override void InitRef()
    {
        _objMainPanel1 = transform.Find<GameObject>("Main1", true);
        _objMainPanel2 = transform.Find<GameObject>("Main2", true);
        _objMainPanel3 = transform.Find<GameObject>("Main3", true);
    }

    protected override void OnCreate()
    {
        _panel1 = new ShowRewardPanel(_objMainPanel1, Close);
        _panel2 = new ShowRewardPanel(_objMainPanel2, Close);
        _panel3 = new ShowRewardPanel(_objMainPanel3, Close);
        _itemlist = new List<P_Item>();
    }

    /// <summary>
    /// Reused buffer for ShowByRewards. It is cleared on every call so entries from an earlier
    /// popup never carry over.
    /// </summary>
    private List<P_Item> _itemlist;
    /// <summary>
    /// Lists the possible outcomes of opening item itemId. An empty or null desc falls back to the
    /// localized default note. The title takes the item's name and the colour for qua. Rows come
    /// from ParseItem4 in parse order without sorting, while the layout is chosen by
    /// GetPanel(gets), which counts entries with ParseItem.
    /// </summary>
    public void ShowByDetail(int itemId, string gets, int qua = 1, string desc = null)
    {
        var panel = GetPanel(gets);
        if (string.IsNullOrEmpty(desc))
        {
            panel._note.text = Lang.Get("使用后可获得下列奖励中的一个");
        }
        else
        {
            panel._note.text = desc;
        }
        panel._txtOk.text = Lang.Get("确定");
        var itemInfo = ItemForShow.Create(itemId, 1);
        panel._title.text = itemInfo.GetName();
        panel._title.color = _ColorConfig.GetQuaColor(qua);
        var plist = GlobalUtils.ParseItem4(gets).ToList();
        panel._list.Clear();
        for (int i = 0; i < plist.Count; i++)
        {
            panel._list.AddItem<ShowRewardPanel.PrizeItems>().Refresh(plist[i]);
        }
        SetRewardEffect(false, panel._ok.transform);
    }

    /// <summary>
    /// Shows rewards already received from item id. The parsed list is re-sorted before the rows
    /// are built, and the icons appear all at once because DoAnimIcon is not called.
    /// </summary>
    public void ShowByRewards(int id, string gets, int qua = 1)
    {
        var panel = GetPanel(gets);
        panel._note.text = Lang.Get("您已获得以下道具");
        panel._txtOk.text = Lang.Get("确定");
        var itemInfo = ItemForShow.Create(id, 1);
        panel._title.text = itemInfo.GetName();
        panel._title.color = _ColorConfig.GetQuaColor(qua);
        _itemlist.Clear();
        _itemlist.AddRange(GlobalUtils.ParseItem(gets));
        // Higher quality comes first, and equal quality puts the larger id first. For example, ids
        // 100 and 200 of the same quality end up as 200, 100.
        _itemlist.Sort((P_Item a, P_Item b) =>
        {
            ItemForShow info1 = ItemForShow.Create(a.id, a.count);
            ItemForShow info2 = ItemForShow.Create(b.id, b.count);
            if (info1.GetQua() == info2.GetQua())
            {
                return b.id - a.id;
            }
            return info2.GetQua() - info1.GetQua();
        });
        panel._list.Clear();
        for (int i = 0; i < _itemlist.Count; i++)
        {
            panel._list.AddItem<ShowRewardPanel.PrizeItems>().Refresh(_itemlist[i]);
        }
        SetRewardEffect(false, panel._ok.transform);
    }

    /// <summary>
    /// Accepts any IItemData list. A null title becomes an empty string, the title colour is forced
    /// to white, and the layout is chosen by the list's count.
    /// </summary>
    public void Show<T>(List<T> itemlist, string tittle = null) where T : IItemData
    {
        var panel = GetPanel(itemlist.Count);
        panel._title.text = tittle == null ? "" : tittle;
        panel._title.color = Color.white;
        panel._note.text = Lang.Get("您已获得以下道具");
        panel._txtOk.text = Lang.Get("确定");
        panel._list.Clear();
        for (int i = 0; i < itemlist.Count; i++)
        {
            panel._list.AddItem<ShowRewardPanel.PrizeItems>().Refresh(itemlist[i]);
        }
        DoAnimIcon(panel._list._listItems);
        SetRewardEffect(false, panel._ok.transform);
    }
    /// <summary>
    /// Preview of every item a box contains. A null note falls back to the localized default, while
    /// an empty string is kept as given.
    /// </summary>
    public void PreviewBox(List<P_Item> itemlist,string tittle =null,string note=null)
    {
        var panel = GetPanel(itemlist.Count);
        panel._title.text = tittle==null?"":tittle;
        panel._title.color = Color.white;
        panel._note.text = note == null ? Lang.Get("您可获得以下所有道具") : note;
        panel._list.Clear();
        for (int i = 0; i < itemlist.Count; i++)
        {
            panel._list.AddItem<ShowRewardPanel.PrizeItems>().Refresh(itemlist[i]);
        }
        panel._txtOk.text = Lang.Get("确定");
        DoAnimIcon(panel._list._listItems);
        SetRewardEffect(false, panel._ok.transform);
    }
    /// <summary>
    /// Same as the P_Item overload, but takes P_Item2 entries.
    /// </summary>
    public void PreviewBox(List<P_Item2> itemlist, string tittle = null, string note = null)
    {
        var panel = GetPanel(itemlist.Count);
        panel._title.text = tittle == null ? "" : tittle;
        panel._title.color = Color.white;
        panel._note.text = note == null ? Lang.Get("您可获得以下所有道具") : note;
        panel._list.Clear();
        for (int i = 0; i < itemlist.Count; i++)
        {
            panel._list.AddItem<ShowRewardPanel.PrizeItems>().Refresh(itemlist[i]);
        }
        panel._txtOk.text = Lang.Get("确定");
        DoAnimIcon(panel._list._listItems);
        SetRewardEffect(false, panel._ok.transform);
    }

    /// <summary>
    /// Every text is set exactly as passed, with no fallbacks. yesCallback is stored after GetPanel
    /// has reset the callback, so it is the only one the panel holds.
    /// </summary>
    public void ShowCustonRewards(List<P_Item> itemlist,string tittle,string note,string okStr,Action yesCallback = null)
    {
        var panel = GetPanel(itemlist.Count);
        panel._title.text = tittle;
        panel._title.color = Color.white;
        panel._note.text = note;
        panel._txtOk.text = okStr;
        panel._ac = yesCallback;
        panel._list.Clear();
        for (int i = 0; i < itemlist.Count; i++)
        {
            panel._list.AddItem<ShowRewardPanel.PrizeItems>().Refresh(itemlist[i]);
        }
        DoAnimIcon(panel._list._listItems);
        SetRewardEffect(false, panel._ok.transform);
    }

    /// <summary>
    /// The layout is chosen by the reward count, and type selects the note, button label and
    /// callback. Any other type leaves the note and OK label as the previous display set them. This
    /// path does not touch the button's bar effect.
    /// </summary>
    public void OnShowStateMissionProcessReward(P_StateMissionProcessReward rewardInfo, int type, int index) //type 0未达成 1 已达成 2 已领取
    {
        var panel = GetPanel(rewardInfo.rewards.Count);
        panel._title.color = Color.white;
        panel._title.text = Lang.Get("奖励领取");
        // Types 0 and 1 share the same note. They differ in the button label and in whether it
        // opens the state mission dialog or claims reward rewardInfo.id.
        switch (type)
        {
            case 0:
                panel._note.text = Lang.Get("今日国家任务进度达到{0}可领取",rewardInfo.exp);
                panel._txtOk.text = Lang.Get("前往");
                panel._ac = () => 
                {
                    DialogManager.Show<_D_StateMission>().OnShow();
                };
                ExposedUI.Expose(new S_StateMissionProcess(panel._ok, index));
                break;
            case 1:
                panel._note.text = Lang.Get("今日国家任务进度达到{0}可领取", rewardInfo.exp);
                panel._txtOk.text = Lang.Get("领取");
                panel._ac = () => 
                {
                    Singleton<StateMissionInfo>.Instance.GetStateMissionProcessReward(rewardInfo.id); 
                };
                ExposedUI.Expose(new S_StateMissionProcess(panel._ok, index));

                break;
            case 2:
                panel._note.text = Lang.Get("已领取以下物品", rewardInfo.exp);
                panel._txtOk.text = Lang.Get("确定");
                panel._ac = null;
                ExposedUI.Expose(new S_StateMissionProcess(panel._ok, index));
                break;
            default:
                break;
        }
        panel._list.Clear();
        for (int i = 0; i < rewardInfo.rewards.Count; i++)
        {
            panel._list.AddItem<ShowRewardPanel.PrizeItems>().Refresh(rewardInfo.rewards[i]);
        }
        DoAnimIcon(panel._list._listItems);
    }


    /// <summary>
    /// Popup for disassembly results. It plays sound 11, parses get_items with ParseItem4 and runs
    /// the scale-in before revealing the icons.
    /// </summary>
    public void OnShowEquipResolve(P_UseItem info)
    {
        var panel = GetPanel(info.get_items);
        panel._txtOk.text = Lang.Get("确定");
        panel._title.text = Lang.Get("拆解完成");
        Game.Instance.AudioManager.PlaySound(AudioType.SFX, 11, 1f);
        panel._note.text = Lang.Get("拆解获得");
        var pitems = GlobalUtils.ParseItem4(info.get_items);
        panel._list.Clear();
        for (int i = 0; i < pitems.Length; i++)
        {
            panel._list.AddItem<ShowRewardPanel.PrizeItems>().Refresh(pitems[i]);
        }
        // The scale-in must run before DoAnimIcon because it calls StopAllCoroutines. Running it
        // afterwards would cancel the icon reveals and leave the rows hidden.
        ShowEffectTittle(panel);
        DoAnimIcon(panel._list._listItems);
        SetRewardEffect(false, panel._ok.transform);
    }

    public void OnShowFleetChip(List<P_FleetChipInfo> info, string title = null)
    {
        var panel = GetPanel(info.Count);
        panel._txtOk.text = Lang.Get("确定");
        panel._title.text = title == null ? Lang.Get("探索结果") : title;
        Game.Instance.AudioManager.PlaySound(AudioType.SFX, 11, 1f);
        panel._note.text = Lang.Get("获得芯片");
        panel._list.Clear();
        for (int i = 0; i < info.Count; i++)
        {
            panel._list.AddItem<ShowRewardPanel.PrizeItems>().Refresh(info[i]);
        }
        ShowEffectTittle(panel);
        DoAnimIcon(panel._list._listItems);
        SetRewardEffect(false, panel._ok.transform);
    }

    /// <summary>
    /// When costNanoCount is 0 the plain note is shown. Otherwise the note includes the extra cost,
    /// for example 3 is formatted into its placeholder. The icons are shown at once, without the
    /// staggered reveal.
    /// </summary>
    public void OnShowCollection(string rewards, int costNanoCount=0)
    {
        var panel = GetPanel(rewards);
        panel._txtOk.text = Lang.Get("确定");
        panel._title.text = Lang.Get("征收完成");
        panel._title.color = Color.white;
        Game.Instance.AudioManager.PlaySound(AudioType.SFX, 11, 1f);
        if (costNanoCount == 0)
        {
            panel._note.text = Lang.Get("征收获得");
        }
        else
        {
            panel._note.text = Lang.Get("本次征收额外消耗纳米分离器*{0}", costNanoCount);
        }
        var pitems = GlobalUtils.ParseItem4(rewards);
        panel._list.Clear();
        for (int i = 0; i < pitems.Length; i++)
        {
            panel._list.AddItem<ShowRewardPanel.PrizeItems>().Refresh(pitems[i]);
        }
        ShowEffectTittle(panel);
        SetRewardEffect(false, panel._ok.transform);
    }
    public void OnShowRadar(P_ResolveReward info)
    {
        var panel = GetPanel(info.get_items);
        panel._txtOk.text = Lang.Get("确定");
        panel._title.text = Lang.Get("拆解完成");
        Game.Instance.AudioManager.PlaySound(AudioType.SFX, 11, 1f);
        panel._note.text = Lang.Get("拆解获得");
        P_Item2[] pitems = GlobalUtils.ParseItem4(info.get_items);
        panel._list.Clear();
        for (int i = 0; i < pitems.Length; i++)
        {
            panel._list.AddItem<ShowRewardPanel.PrizeItems>().Refresh(pitems[i]);
        }
        ShowEffectTittle(panel);
        DoAnimIcon(panel._list._listItems);
        SetRewardEffect(false, panel._ok.transform);
        // Assigned last, after GetPanel cleared the callback. It hands the same raw get_items
        // string to MessageManager.ShowRewards.
        panel._ac = () =>
        {
            MessageManager.ShowRewards(info.get_items);
        };
    }


    /// <summary>
    /// Shrinks the panel root to 0.4 and tweens it back to 1 over 0.3s. The panel effect stays off
    /// and is switched on 0.1s later. StopAllCoroutines also cancels any pending icon reveals and
    /// effect delays from an earlier display.
    /// </summary>
    void ShowEffectTittle(ShowRewardPanel panel)
    {
        panel._effect.SetActive(false);
        StopAllCoroutines();
        panel._objMain.transform.localScale = Vector3.one * 0.4f;
        panel._objMain.transform.DOScale(1,0.3f);
        Delay(panel._objMain, 0.1f, () =>
        {
            panel._effect.SetActive(true);
        });
    }


    /// <summary>
    /// Looks up effect 1053 on the button. With enable true it shows that effect, or creates it
    /// when none exists. With enable false it only hides an existing one. In both cases any effect
    /// 1069 on the button is destroyed.
    /// </summary>
    void SetRewardEffect(bool enable, Transform trbtn)
    {
        var rectBarEffect = EffectManager.FindEffect<RectBarBtnEffect>(trbtn, 1053);
        if (enable)
        {
            if (rectBarEffect != null)
            {
                rectBarEffect.ShowEffect();
            }
            else
            {
                new RectBarBtnEffect(trbtn, 12, 1053);
            }
        }
        else
        {
            if (rectBarEffect != null)
            {
                rectBarEffect.HideEffect();
            }
        }
        var effect = EffectManager.FindEffect<EffectDialogClickable>(trbtn, 1069);
        if (effect != null)
        {
            effect.DestroyEffect();
        }
    }


    /// <summary>
    /// Starts the timed callback only while obj is active. When obj is inactive the callback is
    /// dropped, not queued.
    /// </summary>
    void Delay(GameObject obj, float delay, Action callback)
    {
        if (obj.activeSelf)
        {
            StartCoroutine(DoDelay(delay, callback));
        }
    }

    /// <summary>
    /// Waits with the project's _WaitForSeconds and then runs callback, which may be null.
    /// </summary>
    IEnumerator DoDelay(float delay, Action callback)
    {
        yield return new _WaitForSeconds(delay);
        callback?.Invoke();
    }

    /// <summary>
    /// Picks the layout from the number of entries ParseItem finds in gets. For example, 3 entries
    /// give panel 1, 7 give panel 2 and 12 give panel 3.
    /// </summary>
    ShowRewardPanel GetPanel(string gets)
    {
        HidelAllPanel();
        var items = GlobalUtils.ParseItem(gets);
        ShowRewardPanel panel;
        if (items.Length < 5)
        {
            panel = _panel1;
        }
        else if (items.Length >= 5 && items.Length < 9)
        {
            panel = _panel2;
        }
        else
        {
            panel = _panel3;
            // Only the third layout scrolls, so it is reset to the top for each new display.
            panel._scroll.verticalNormalizedPosition = 1;
        }
        panel._objMain.gameObject.SetActive(true);
        // Clears state left by the previous display so an old callback or effect cannot leak into
        // this one.
        panel._ac = null;
        panel._effect.SetActive(false);
        return panel;
    }

    /// <summary>
    /// Same selection as the string overload, using a count the caller already has.
    /// </summary>
    ShowRewardPanel GetPanel(int rewardCount)
    {
        HidelAllPanel();
        ShowRewardPanel panel;
        if (rewardCount < 5)
        {
            panel = _panel1;
        }
        else if (rewardCount >= 5 && rewardCount < 9)
        {
            panel = _panel2;
        }
        else
        {
            panel = _panel3;
            panel._scroll.verticalNormalizedPosition = 1;
        }
        panel._objMain.gameObject.SetActive(true);
        panel._ac = null;
        panel._effect.SetActive(false);
        return panel;
    }
    void HidelAllPanel()
    {
        _objMainPanel1.SetActive(false);
        _objMainPanel2.SetActive(false);
        _objMainPanel3.SetActive(false);
    }

    /// <summary>
    /// Hides every row and schedules each one to reappear 0.125s (0.25 × k) after the previous one.
    /// For example, the fourth row appears at 0.375s. The reveals are coroutines, so
    /// StopAllCoroutines cancels them.
    /// </summary>
    void DoAnimIcon(List<ListItem> btns)
    {
        float delayTime = 0.0f;
        float k = 0.5f;
        foreach (ListItem bt in btns)
        {
            bt.gameObject.SetActive(false);
            StartCoroutine(DoDelay(delayTime, () =>
            {
                bt.gameObject.SetActive(true);
            }));
            delayTime += 0.25f * k;
        }
    }
}
