/*
 * Dialog for handing in items to a state mission, in one of two modes that OnShow picks from
 * config: a fixed resource cost shown in three slots, or a choice of papers from which the player
 * selects exactly the required number. In resource mode OnShow fills _costItems directly. In paper
 * mode each _PaperSubmitItem row edits its own selected count and calls back; the callback
 * recounts the selection, rebuilds _costItems and tells every row how many more it may add. On
 * submit, zero-count entries are dropped and each remaining count is checked against the bag
 * before _costItems is sent with the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;

public class _D_Top_StateMissionSubmit : Dialog
{
    private Button _btnSubmit;
    private Button _btnClose;

    private GameObject _objResPanel;
    private List<GameObject> _objRes;
    private List<JDText> _textRes;
    private List<Button> _btnAddRes;

    private GameObject _objPaperPanel;
    private GameObject _obPaperBusy;
    private GameObject _objPaperFree;
    private ListView _paperList;
    private JDText _textNeed;
    private JDText _textFreeNeed;

    /// <summary>
    /// Items sent on submit: set from config in resource mode, or rebuilt from the paper selection
    /// by each row callback. Entries with count 0 may sit here; the submit listener removes them.
    /// </summary>
    private P_Item[] _costItems;

    private int _tid;
    /// <summary>
    /// Value from Cfg.StateMission.IsSubmitMission: 0 closes the dialog, 1 selects resource mode,
    /// and any other value selects paper mode.
    /// </summary>
    private int _submitType;

    private Action _callback;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _objPaperPanel = transform.Find<GameObject>("Main/Mid_01", true);
        _obPaperBusy = transform.Find<GameObject>("Main/Mid_01/Busy", true);
        _objPaperFree = transform.Find<GameObject>("Main/Mid_01/Free", true);
        _paperList = ListView.Create<_PaperSubmitItem>(transform.Find("Main/Mid_01/Busy/Scroll View"));
        _textNeed = transform.Find<JDText>("Main/Mid_01/Busy/TextNeed", true);
        _textFreeNeed = transform.Find<JDText>("Main/Mid_01/Free/TextFreeNeed", true);

        _objResPanel = transform.Find<GameObject>("Main/Mid_02", true);
        _objRes = new List<GameObject>()
        {
            transform.Find<GameObject>("Main/Mid_02/01", true),
            transform.Find<GameObject>("Main/Mid_02/02", true),
            transform.Find<GameObject>("Main/Mid_02/03", true),
        };
        _textRes = new List<JDText>()
        {
            transform.Find<JDText>("Main/Mid_02/01/Text", true),
            transform.Find<JDText>("Main/Mid_02/02/Text", true),
            transform.Find<JDText>("Main/Mid_02/03/Text", true),
        };
        _btnAddRes = new List<Button>()
        {
            transform.Find<Button>("Main/Mid_02/01/Button", true),
            transform.Find<Button>("Main/Mid_02/02/Button", true),
            transform.Find<Button>("Main/Mid_02/03/Button", true),
        };

        _btnSubmit = transform.Find<Button>("Main/Button", true);
        _btnClose = transform.Find<Button>("Main/CloseBtn", true);
    }

    protected override void OnCreate()
    {
        for (int i = 0; i < _btnAddRes.Count; i++)
        {
            // Copies the loop variable so each listener keeps its own slot index instead of the
            // final value of i.
            int index = i;
            _btnAddRes[i].onClick.AddListener(() =>
            {
                // Slot index n opens the jump dialog for ResType n+1, with the amount stored at
                // the same index of _costItems.
                DialogManager.Show<_D_JumpConfirm>().DoRes((ResType)(index + 1), _costItems[index].count);
            });
        }

        _btnSubmit.onClick.AddListener(() =>
        {
            // Works on a copy, so removing zero-count entries leaves _costItems unchanged.
            List<P_Item> submitList = _costItems.ToList();

            // Walks backwards so RemoveAt does not shift entries that have not been visited yet.
            for (int i = submitList.Count - 1; i >= 0; i--)
            {
                P_Item item = submitList[i];
                if (item.count <= 0)
                {
                    submitList.RemoveAt(i);
                    continue;
                }
                if (!ItemHelper.IsCountEnoughWithFalseHandle(item.id, item.count, null))
                {
                    // A single shortfall aborts the whole submit and keeps the dialog open, and
                    // nothing is sent.
                    return;
                }
            }
            // Only reached when every nonzero entry passed the check; Close runs straight after
            // this call returns.
            Singleton<StateMissionInfo>.Instance.SubmitStateDonate(_tid, submitList, _callback);
            Close();
        });

        _btnClose.onClick.AddListener(Close);

        // In resource mode the whole view is rebuilt by rerunning OnShow with the same mission and
        // callback. Paper mode is not redrawn by this event.
        AddEvent(EventCenter.Instance.UpdateResInfo, () =>
        {
            if (_submitType == 1)
                OnShow(_tid, _callback);
        });
    }

    public void OnShow(int tid, Action callback)
    {
        _tid = tid;
        _submitType = Cfg.StateMission.IsSubmitMission(_tid);
        if (_submitType == 0)
        {
            Close();
            return;
        }
        _callback = callback;

        if (_submitType == 1)
        {
            _objPaperPanel.SetActive(false);
            _objResPanel.SetActive(true);
            // Submit is enabled even when a resource is short; the check in the submit listener
            // catches the shortfall.
            _btnSubmit.interactable = true;

            _costItems = Cfg.StateMission.GetSubmitNeedRes(tid);
            // All three slots are hidden first so that slots used by a previous mission do not
            // stay visible.
            for (int i = 0; i < _objRes.Count; i++)
            {
                _objRes[i].SetActive(false);
            }
            for (int i = 0; i < _costItems.Length; i++)
            {
                P_Item item = _costItems[i];
                if (DataItem.IsRes(item.id))
                {
                    // Resource ids are expected to run from 1 to 3, mapping to slots 0 to 2; for
                    // example, id 2 fills slot Main/Mid_02/02. Items that are not resources get no
                    // slot but stay in _costItems and are still submitted.
                    int index = item.id - 1; // id从 1开始的
                    _objRes[index].SetActive(true);
                    bool isEnough = Singleton<BagInfo>.Instance.GetItemCount(item.id) >= item.count;
                    _textRes[index].text = string.Format("x{0}", GLobal.NumFormat(item.count));
                    _textRes[index].color = isEnough ? Color.white : Color.red;
                    // The add button appears only on a short slot; for example, holding 800
                    // against a cost of 1000 shows the amount in red with the button visible.
                    _btnAddRes[index].gameObject.SetActive(!isEnough);
                }
            }
        }
        else
        {
            _objPaperPanel.SetActive(true);
            _objResPanel.SetActive(false);

            P_SubmitPaperInfo needPaperInfo = Cfg.StateMission.GetSubmitNeedPaper(_tid);

            int totalCount = 0;
            // Drops entries with nothing owned, iterating backwards so RemoveAt is safe, and sums
            // the rest into totalCount. This edits needPaperInfo.items itself.
            for (int i = needPaperInfo.items.Count - 1; i >= 0; i--) // 过滤掉为0的				
            {
                P_Item item = needPaperInfo.items[i];
                if (item.count <= 0)
                {
                    needPaperInfo.items.RemoveAt(i);
                    continue;
                }
                totalCount += item.count;
            }
            // The picker is shown once the owned papers total at least needCount; for example,
            // needCount 3 with owned counts 2 and 1 gives a total of 3, so the picker appears.
            if (totalCount >= needPaperInfo.needCount)
            {
                _objPaperFree.SetActive(false);
                _obPaperBusy.SetActive(true);

                // Stays disabled until a row callback finds that the selection equals needCount;
                // that callback is also what fills _costItems with the chosen papers.
                _btnSubmit.interactable = false;
                _textNeed.text = Lang.Get("已选择消耗图纸数量 <Color={2}>{0}</Color>/{1}", 0, needPaperInfo.needCount, "#ffff00");

                _paperList.Clear();
                for (int i = 0; i < needPaperInfo.items.Count; i++)
                {
                    P_Item item = needPaperInfo.items[i];
                    // The owned amount becomes the row's maximum, and item.count is reset to 0 so
                    // it can hold the selected amount instead.
                    int count = item.count;
                    item.count = 0;
                    _paperList.AddItem<_PaperSubmitItem>().Refresh(item, count, needPaperInfo.needCount, () =>
                    {
                        // Sums the count field of every entry in needPaperInfo.items to get the
                        // total now selected.
                        int selectCount = 0;
                        for (int j = 0; j < needPaperInfo.items.Count; j++)
                        {
                            int btnSelectCount = needPaperInfo.items[j].count;
                            selectCount += btnSelectCount;
                        }

                        // Every entry is kept, including those at 0; the submit listener removes
                        // the zero entries.
                        _costItems = needPaperInfo.items.ToArray();
                        // Submit is allowed only on an exact match, never below or above
                        // needCount.
                        _btnSubmit.interactable = selectCount == needPaperInfo.needCount;
                        _textNeed.text = Lang.Get("已选择消耗图纸数量 <Color={2}>{0}</Color>/{1}", selectCount, needPaperInfo.needCount, "#ffff00");

                        // 刷新所有的_paperSubmit
                        for (int j = 0; j < _paperList.ItemCount; j++)
                        {
                            ((_PaperSubmitItem)_paperList._listItems[j]).UpdateCanSelectCount(needPaperInfo.needCount - selectCount);
                        }
                    });
                }
            }
            else
            {
                _objPaperFree.SetActive(true);
                _obPaperBusy.SetActive(false);

                // Shown when the owned papers total less than needCount; the text names the needed
                // quality through Constans.GraphColorName, indexed by needQua.
                _textFreeNeed.text = Lang.Get("当前无可消耗的{0}", Constans.GraphColorName[needPaperInfo.needQua]);
                _btnSubmit.interactable = false;
            }
        }
    }
}

/// <summary>
/// One paper row. It holds a P_Item whose count is the number selected, the owned amount as
/// _maxCount, and _canSelectCount as the limit the parent dialog sets so that the rows together
/// never exceed the required total.
/// </summary>
public class _PaperSubmitItem : ListItem
{
    private Image _icon;
    private Image _iconQua;
    private JDText _textCount;
    private JDText _textSelectCount;
    private JDText _textMinusCount;
    private Button _btnAdd;
    private Button _btnMinus;

    private P_Item _item;
    private int _maxCount;
    /// <summary>
    /// Highest selected count this row may reach. It is needCount after Refresh, then this row's
    /// own selection plus whatever is still unassigned after each UpdateCanSelectCount.
    /// </summary>
    private int _canSelectCount;
    private int _needCount;
    private Action _countCallback;

    public int GetSelectCount
    {
        get { return _item.count; }
    }

    public override void OnCreate()
    {
        _icon = transform.Find<Image>("icon", true);
        _iconQua = transform.Find<Image>("Img_qua", true);
        _textCount = transform.Find<JDText>("TextCount", true);
        _textSelectCount = transform.Find<JDText>("nub/TextSelectCount", true);
        _textMinusCount = transform.Find<JDText>("nub/BtnMinus/TextMinusCount", true);
        // The add action is bound to the icon's button, so tapping the icon selects one more.
        _btnAdd = transform.Find<Button>("icon", true);
        _btnMinus = transform.Find<Button>("nub/BtnMinus", true);

        _btnAdd.onClick.AddListener(() =>
        {
            // Adds one while the count is below both the owned amount and the shared limit; for
            // example, owning 4 with _canSelectCount 2 stops at 2.
            if (_item.count < _maxCount && _item.count < _canSelectCount)
            {
                _item.count += 1;
                UpdateUI();
                (_countCallback ?? delegate { }).Invoke();
            }
        });

        _btnMinus.onClick.AddListener(() =>
        {
            if (_item.count > 0)
            {
                // Clears this row's whole selection in one tap rather than removing one.
                _item.count = 0;
                UpdateUI();
                (_countCallback ?? delegate { }).Invoke();
            }
        });
    }

    public void Refresh(P_Item item, int maxCount, int needCount, Action callback)
    {
        _item = item;
        _maxCount = maxCount;
        _needCount = needCount;
        // Starts at the full need because no row has a selection yet; the parent narrows it after
        // the first change.
        _canSelectCount = needCount;
        _countCallback = callback;

        UpdateUI();
    }

    public void UpdateCanSelectCount(int leftCount)
    {
        // Example: with needCount 5 and 2 selected in total, 3 are left, so a row already at 2 may
        // go up to 5 and a row at 0 may go up to 3.
        _canSelectCount = _item.count + leftCount;
    }

    private void UpdateUI()
    {
        _icon.sprite = Cfg.Item.GetItemIcon(_item.id);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(_item.id));
        _textCount.text = Lang.Get("x{0}", _maxCount);

        // The selection badge is the parent of _textSelectCount and is hidden while nothing is
        // selected.
        if (_item.count > 0)
        {
            _textSelectCount.transform.parent.gameObject.SetActive(true);
            _textSelectCount.text = _item.count.ToString();
            _textMinusCount.text = string.Format("-{0}", _item.count);
        }
        else
        {
            _textSelectCount.transform.parent.gameObject.SetActive(false);
        }
    }
}
