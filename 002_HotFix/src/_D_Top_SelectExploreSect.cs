/*
 * Lets the player choose up to two sect chips, one per slot, and submit them to
 * StarSeaCollectionInfo. OnShow loads the saved choice from a comma-separated id string, picks the
 * free or paid confirm button, fills the slots and the list, and sets the countdown text. List
 * clicks arrive through the SelectStarSeaSectChipOutput event at OnSelect, which toggles an id and
 * redraws the slots and the list. A per-second timer keeps the countdown current while the dialog
 * is showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_SelectExploreSect : Dialog
{
    private List<_SelectedSectChipSlot> _slots;
    private JDText _textCountDown;
    private ListView _listViewSelect;
    private Button _btnClose;
    private Button _btnCancel;
    private Button _btnFreeChange;
    private Button _btnGoldChange;


    private List<int> _selectSectId = new List<int>();

    public override bool IsFullScreen() => false;

    protected override void InitRef()
    {
        // There are two slots, so _selectSectId holds at most two ids.
        _slots = new List<_SelectedSectChipSlot>() {Find<GameObject>( transform,"Main/Inf_01/Icon/Icon_01").AddBehaviour<_SelectedSectChipSlot>(),
            Find<GameObject>(transform, "Main/Inf_01/Icon/Icon_02").AddBehaviour<_SelectedSectChipSlot>()  };
        _textCountDown = Find<JDText>(transform, "Main/Inf_01/TextCountDown");
        _listViewSelect = ListView.Create<_SelectSectChipItem>(transform.Find("Main/Inf_01/Scroll View"));
        _btnClose = Find<Button>(transform, "Main/CloseBtn");
        _btnCancel = Find<Button>(transform, "Main/Button/ButtonCancel");
        _btnFreeChange = Find<Button>(transform, "Main/Button/ButtonFreeChange");
        _btnGoldChange = Find<Button>(transform, "Main/Button/ButtonGoldChange");
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        _btnCancel.onClick.AddListener(Close);
        _btnFreeChange.onClick.AddListener(() =>
        {
            SelectSectChipsOk(true);
        });
        _btnGoldChange.onClick.AddListener(() =>
        {
            SelectSectChipsOk(false);
        });
        // Subscribed once at creation. OnTimePass ignores ticks while the dialog is not showing.
        TimeManager.Instance.TimePassSecond += OnTimePass;
        this.AddEvent<int>(EventCenter.Instance.SelectStarSeaSectChipOutput, OnSelect);
    }


    private void SelectSectChipsOk(bool isFree)
    {
        if (isFree)
        {
            Singleton<StarSeaCollectionInfo>.Instance.StarSeaSelectSect(_selectSectId, Close);
        }
        else
        {
            // On the paid path, a yes/no alert quotes 200. After yes, if
            // IsCountEnoughWithFalseHandle passes, the choice is sent and the alert and dialog
            // close in the request's callback; otherwise both close at once.
            var gold = 200;
            var alert = Alert.YesNo(Lang.Get("是否花费{0}氪晶更改芯片流派？", gold));
            alert.SetYesCallback(() =>
            {
                if (ItemHelper.IsCountEnoughWithFalseHandle(10, gold))
                {
                    Singleton<StarSeaCollectionInfo>.Instance.StarSeaSelectSect(_selectSectId, () =>
                    {
                        alert.Close();
                        Close();
                    });
                }
                else
                {
                    alert.Close();
                    Close();
                }
            });
        }

    }

    public void OnShow()
    {
        string str = Singleton<StarSeaCollectionInfo>.Instance.GetInfo().choose_sect;
        // An empty saved choice means the free first pick. Otherwise the paid button shows and the
        // saved ids preload the selection, so "3,7" gives [3, 7]. A non-numeric entry makes
        // int.Parse throw.
        if (string.IsNullOrEmpty(str))
        {
            _btnFreeChange.gameObject.SetActive(true);
            _btnGoldChange.gameObject.SetActive(false);
            _selectSectId.Clear();
        }
        else
        {
            _btnFreeChange.gameObject.SetActive(false);
            _btnGoldChange.gameObject.SetActive(true);
            _selectSectId.Clear();
            var arr = str.Split(',').Select(int.Parse).ToArray();
            _selectSectId.AddRange(arr);
        }
        RefreshSelectSlot();
        RefreshToSelectList();
        // Fills the countdown at once instead of waiting for the first tick.
        OnTimePass(0);
    }

    private void RefreshSelectSlot()
    {
        for (int i = 0; i < _slots.Count; i++)
        {
            // Slot i shows the i-th chosen id, or 0, which Refresh draws as an empty slot.
            if (_selectSectId.Count > i)
            {
                _slots[i].Refresh(_selectSectId[i]);
            }
            else
            {
                _slots[i].Refresh(0);
            }
        }
    }

    private void RefreshToSelectList()
    {
        // The whole list is rebuilt on each change and passed the current selection, so each row
        // can mark itself.
        List<cfg_captain_sect> arr = Cfg.CaptSect.GetSectData().Values.ToList();
        _listViewSelect.Clear();
        for (int i = 0; i < arr.Count; i++)
        {
            cfg_captain_sect config = arr[i];
            _listViewSelect.AddItem<_SelectSectChipItem>().Refresh(config.id, _selectSectId);
        }
    }

    private void OnSelect(int id)
    {
        if (_selectSectId.Contains(id))
        {
            _selectSectId.Remove(id);
        }
        else
        {
            // Adding while both slots are full shows a message and changes nothing. Removing an id
            // is always allowed.
            if (_selectSectId.Count >= _slots.Count)
            {
                MessageManager.Show(Lang.Get("无法选择更多芯片"));
                return;
            }
            _selectSectId.Add(id);
        }
        RefreshSelectSlot();
        RefreshToSelectList();
    }

    private void OnTimePass(long t)
    {
        if (!IsShowing) return;
        // The remaining time is refresh_ts minus the server timestamp, formatted by
        // GLobal.TimeFormat.
        long time = Singleton<StarSeaCollectionInfo>.Instance.GetInfo().refresh_ts - TimeManager.ServerTimestamp;
        _textCountDown.text = Lang.Get("{0}后可自动切换", GLobal.TimeFormat(time, false, true));
    }
}
/// <summary>
/// Shows a chip's icon and sect name for a positive id, and the empty placeholder for 0 or less.
/// </summary>
internal class _SelectedSectChipSlot : JDBehaviour
{
    private GameObject _objMain;
    private GameObject _objFree;
    private Image _icon;
    private JDText _textName;

    public override void Awake()
    {
        _objMain = Find<GameObject>(transform,"Icon");
        _objFree = Find<GameObject>(transform,"Icon_Free");
        _icon = Find<Image>(_objMain.transform, "Icon");
        _textName = Find<JDText>(_objMain.transform, "Text");
    }

    public void Refresh(int id)
    {
        if (id > 0)
        {
            _objMain.SetActive(true);
            _objFree.SetActive(false);
            _icon.sprite = Cfg.FleetChip.GetSectChipIcon(id);
            _textName.text = Cfg.CaptSect.GetSectNameBySectId(id);
        }
        else
        {
            _objMain.SetActive(false);
            _objFree.SetActive(true);
        }
    }
}
