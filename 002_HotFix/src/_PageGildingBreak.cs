/*
 * Runs a six-slot page for fusing gilding materials. The player fills the slots in one of two
 * ways: by tapping any slot to open a selection dialog, or with the one-click button. The fuse
 * button then consumes the chosen materials. The page owns one list of selected item ids and hands
 * it by reference to every slot on each redraw. A slot passes that list to the selection dialog,
 * whose result comes back as a broadcast id array that replaces the list. Both broadcast handlers
 * do nothing unless the _D_Top_ItemBreak dialog is shown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _PageGildingBreak : TabViewBase
{
    private Dialog _dialog;

    #region 绑定组件

    /// <summary>
    /// Chosen material ids in slot order. The selection broadcast replaces this list outright, so
    /// slots only see a change after UpdateSelectList feeds them again.
    /// </summary>
    private List<int> _selectIds = new List<int>();
    /// <summary>
    /// Used only by the one-click fill, and equal to the number of slots built in OnCreate.
    /// </summary>
    private readonly int _MaxSelectCount = 6;
    private List<_GildingBreakSlotItem> _listSlot;
    private Button _btnOnelickSet;
    private Button _btnBreak;
    private Button _btnSetting;

    #endregion


    #region 框架方法

    public override void OnCreate()
    {
        {
            //组件
            _listSlot = new List<_GildingBreakSlotItem>
            {
                transform.Find("01").gameObject.AddBehaviour<_GildingBreakSlotItem>(),
                transform.Find("02").gameObject.AddBehaviour<_GildingBreakSlotItem>(),
                transform.Find("03").gameObject.AddBehaviour<_GildingBreakSlotItem>(),
                transform.Find("04").gameObject.AddBehaviour<_GildingBreakSlotItem>(),
                transform.Find("05").gameObject.AddBehaviour<_GildingBreakSlotItem>(),
                transform.Find("06").gameObject.AddBehaviour<_GildingBreakSlotItem>()
            };
            _btnOnelickSet = transform.Find<Button>("BtnOneClickSet");
            _btnBreak = transform.Find<Button>("BtnBreak");
            _btnSetting = transform.Find<Button>("Tipsbtn");
        }

        _dialog = DialogManager.GetInstanceOfDialog<_D_Bag>();

        InitEvents();
    }

    #endregion


    #region 初始化

    private void InitEvents()
    {
        _dialog.AddEvent<int[]>(EventCenter.Instance.SelectFusionGildings, delegate(int[] list)
        {
            if (!DialogManager.IsDialogShown<_D_Top_ItemBreak>())
                return;

            // A new list replaces the old one, so the reference each slot holds is stale until
            // OnShow passes the new list to every slot.
            this._selectIds = list.ToList();
            OnShow();
        });

        _dialog.AddEvent(EventCenter.Instance.FusionGildingsFinish, delegate
        {
            if (!DialogManager.IsDialogShown<_D_Top_ItemBreak>())
                return;

            // Emptying the list makes every slot show its free state on the redraw that follows.
            this._selectIds.Clear();
            OnShow();
        });

        _btnOnelickSet.onClick.AddListener(delegate
        {
            List<P_Item2> listGilding = Singleton<GildingInfo>.Instance.GetAllGildingMat();
            // Sets the order in which one-click picks materials. When exactly one of the two has
            // an empty limit_equip_type, that one comes first; otherwise lower quality wins, then
            // lower id. E.g. an unrestricted quality-4 material precedes a restricted quality-2
            // one, while two restricted materials of quality 3 and 2 put the quality-2 one first.
            listGilding.Sort((a, b) =>
            {
                if (a.id == b.id)
                {
                    return 0;
                }

                cfg_item_plating matA = Cfg.Gilding.GetMatData(a.id);
                cfg_item_plating matB = Cfg.Gilding.GetMatData(b.id);
                if (matA.limit_equip_type != matB.limit_equip_type)
                {
                    if (string.IsNullOrEmpty(matA.limit_equip_type))
                    {
                        return -1;
                    }
                    else if (string.IsNullOrEmpty(matB.limit_equip_type))
                    {
                        return 1;
                    }
                }

                int quaA = Cfg.Item.GetItemQua(a.id);
                int quaB = Cfg.Item.GetItemQua(b.id);
                if (quaA != quaB)
                {
                    return quaA.CompareTo(quaB);
                }

                return a.id.CompareTo(b.id);
            });

            _selectIds.Clear();
            // Flag 0 gates materials with no limit_equip_type and flag 1 gates those with one. A
            // missing flag reads as 1, so both kinds are allowed unless a value of 0 or less is
            // stored.
            string keyForShip = "CanBreakGildingType_" + 0;
            string keyForPlane = "CanBreakGildingType_" + 1;
            bool canUseForShip = Singleton<PlayerFlagsInfo>.Instance.GetFlagInt(keyForShip, 1) > 0;
            bool canUseForPlane = Singleton<PlayerFlagsInfo>.Instance.GetFlagInt(keyForPlane, 1) > 0;
            // Takes the first allowed ids in sorted order, at most six. E.g. with flag 1 at 0 and
            // eight materials of which three are unrestricted, only those three are picked.
            for (int i = 0; i < listGilding.Count; i++)
            {
                P_Item2 gilding = listGilding[i];
                if (_selectIds.Count >= _MaxSelectCount)
                {
                    break;
                }

                var mat = Cfg.Gilding.GetMatData(gilding.id);
                if (string.IsNullOrEmpty(mat.limit_equip_type) && !canUseForShip)
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(mat.limit_equip_type) && !canUseForPlane)
                {
                    continue;
                }

                _selectIds.Add(gilding.id);
            }

            // The slots are still redrawn after the alert, so an earlier selection is visibly
            // cleared.
            if (_selectIds.Count == 0)
            {
                Alert.Ok(Lang.Get("当前没有可用于融合的镀层材料"));
            }

            OnShow();
        });

        _btnBreak.onClick.AddListener(delegate { OnFusionClick(); });

        _btnSetting.onClick.AddListener(delegate 
        {
            DialogManager.Show<_D_Top_GildingBreakSetting>().OnShow();
        });
    }

    #endregion


    #region 交互

    public override void OnShow()
    {
        UpdateSelectList();
    }

    public override void OnClose()
    {
        _selectIds.Clear();
    }

    private void UpdateSelectList()
    {
        for (var i = 0; i < _listSlot.Count; i++)
        {
            // Slots beyond the selection get id 0, which the slot treats as empty. E.g. three ids
            // fill slots 0 to 2 and leave 3 to 5 free.
            var gildingId = _selectIds.Count > i ? _selectIds[i] : 0;
            _listSlot[i].Refresh(gildingId, _selectIds);
        }
    }

    #endregion


    #region 内部逻辑

    private void OnFusionClick()
    {
        if (_selectIds.Count == 0)
        {
            Alert.Ok(Lang.Get("请选择需要融合的镀层材料"));
            return;
        }

        int opcode = 81;
        var isPrompt = Uinfo.Instance.Prompt.GetValue(opcode);
        if (!isPrompt)
        {
            // The local list is cleared without a redraw, so slots keep their icons until the next
            // OnShow, such as the one run by the finish handler.
            Singleton<GildingInfo>.Instance.BreakGilding(
                _selectIds,
                null);
            _selectIds.Clear();
        }
        else
        {
            _AlertYesNoWithPrompt alert = _AlertWithPrompt.YesNo(Lang.Get("融合后所选镀层材料将会消失，是否确定融合"), 1f, isPrompt);
            alert.SetYesCallbackWithPrompt(delegate
            {
                // The dialog's prompt choice is saved under the same key before fusing, so it
                // governs the next click.
                Singleton<PromptInfo>.Instance.SetPrompt(opcode, alert.setPrompt);
                alert.Close();
                Singleton<GildingInfo>.Instance.BreakGilding(
                    _selectIds,
                    null);
                _selectIds.Clear();
            });
        }
    }

    #endregion
}

class _GildingBreakSlotItem : JDBehaviour
{
    private Image _icon;
    private Image _iconQua;
    private Text _textLv;
    private Button _btnSelect;

    private GameObject _objBusy;
    private GameObject _objFree;

    public int GildingId; //道具表id

    #region 框架方法

    public override void Awake()
    {
        //组件
        _icon = transform.Find<Image>("Busy/Img_icon");
        _iconQua = transform.Find<Image>("Busy/Img_qua");
        _textLv = transform.Find<JDText>("Busy/Text");
        _btnSelect = transform.Find<Button>("Btn_change");
        _objBusy = transform.Find<GameObject>("Busy");
        _objFree = transform.Find<GameObject>("Free");

        _btnSelect.onClick.AddListener(OnClick);
    }

    #endregion

    #region 交互

    /// <summary>
    /// gid 0 means an empty slot. selectIds is the page's list, kept so that a tap can hand the
    /// current selection to the dialog.
    /// </summary>
    public void Refresh(int gid, List<int> selectIds)
    {
        GildingId = gid;
        _selectIds = selectIds;

        if (GildingId == 0)
        {
            _objBusy.SetActive(false);
            _objFree.SetActive(true);
        }
        else
        {
            _objBusy.SetActive(true);
            _objFree.SetActive(false);

            var itemQua = Cfg.Item.GetItemQua(GildingId);
            _icon.sprite = Cfg.Item.GetItemIcon(GildingId);
            _iconQua.color = _ColorConfig.GetQuaColorHSV(itemQua);
            _textLv.text = string.Empty; 
        }
    }

    #endregion


    #region 内部逻辑

    private List<int> _selectIds;

    private void OnClick()
    {
        // Checks the whole owned material pool rather than the selection, so the dialog still
        // opens when every material is already chosen.
        var isEmpty = Singleton<GildingInfo>.Instance.GetAllGildingMat().Count <= 0;
        if (isEmpty)
        {
            Alert.Ok(Lang.Get("当前没有可用于融合的镀层材料"));
            return;
        }

        // The result is not applied here. It is turned into item ids and broadcast, and the page's
        // SelectFusionGildings handler replaces its list and redraws all slots.
        DialogManager.Show<_D_Top_SelectFusionGilding>()
            .OnShow(_selectIds, delegate(List<P_Item2> list)
            {
                var ids = new int[list.Count];
                for (var i = 0; i < list.Count; i++)
                {
                    ids[i] = list[i].id;
                }

                EventCenter.Instance.SelectFusionGildings.Broadcast(ids);
            });
    }

    #endregion
}
