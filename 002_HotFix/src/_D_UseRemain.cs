/*
 * Lists the remains that can be used against one world unit and reacts to their use. OnShow stores
 * the P_WorldUnitInfo, updates the energy core count and rebuilds the list. Because RefreshView2
 * reads _info.land_type, OnShow must run before any RemainsUpdate refresh. The listeners added in
 * OnCreate act only while the dialog is showing. Two remain-use effects set a target position in
 * the world, close all dialogs and switch to the World scene. Remain updates rebuild the list,
 * item updates refresh the count, and each second tick updates every row's button state.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class _D_UseRemain : Dialog
{
    private ListView _list2;
    private GameObject _none;
    private Text _tip;
    private ScrollRect _scrollRect2;
    private RectTransform _content;
    private Text _energyCoreNum;

    protected override void InitRef()
    {
        _none = Find("Tab_1/Obj_none").gameObject;
        _tip = this.Find<Text>("Tab_1/Obj_none/Text_tip");
        _content = this.Find<RectTransform>("Tab_1/List/Viewport/Content");
        _scrollRect2 = this.Find<ScrollRect>("Tab_1/List");
        // The list builds RemainsUseItemInWorld rows, which RefreshTs later casts back.
        _list2 = ListView.Create<RemainsUseItemInWorld>(_scrollRect2.transform);
        _energyCoreNum = this.Find<Text>("Tab_1/Btn_energy/Text_num");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        EventCenter.Instance.RemainsUse.AddListener((actionId, data) =>
        {
            if (IsShowing && actionId == (int) EffectType.MoveToPlanet)
            {
                // MoveToPlanet aims at the position stored for the DeadStar moon.
                int basePos = Singleton<MoonsInSpace>.Instance.MoonList[BaseType.DeadStar];
                WorldTrigger.Inst.SetNextTargetPos(basePos);
                DialogManager.CloseAllDialog();
                if (_GameSceneManager.Instance.CurrentScene.Name != "World")
                {
                    _GameSceneManager.Instance.SwitchScene("World");
                }
            }

            if (IsShowing && actionId == (int) EffectType.ResearchPlatformRate)
            {
                // ResearchPlatformRate carries a JSON int array in param_json, and its first id
                // becomes the target; a missing string or an empty array ends the handler without
                // navigating.
                string param = data.param_json;
                if (string.IsNullOrEmpty(param))
                    return;
                List<int> idList = JsonMapper.ToObject<List<int>>(param);
                if (idList.Count == 0)
                    return;
                WorldTrigger.Inst.SetNextTargetPos(idList[0]);
                DialogManager.CloseAllDialog();
                if (_GameSceneManager.Instance.CurrentScene.Name != "World")
                {
                    // Only this branch calls SkipWorldEnter before switching to the World scene.
                    WorldTrigger.Inst.SkipWorldEnter();
                    _GameSceneManager.Instance.SwitchScene("World");
                }
            }
        });
        EventCenter.Instance.RemainsUpdate.AddListener(() =>
        {
            if (IsShowing)
            {
                RefreshView2();
            }
        });
        EventCenter.Instance.UpdatePlayerItem.AddListener(RefreshEnergyNum);
        TimeManager.Instance.TimePassSecond += ts =>
        {
            if (IsShowing)
            {
                RefreshTs(ts);
            }
        };
    }
    
    private void RefreshTs(long ts)
    {
        // The cast holds because RefreshView2 adds only RemainsUseItemInWorld rows.
        List<ListItem> itemList = _list2._listItems;
        for (int i = 0; i < itemList.Count; i++)
        {
            var item = (RemainsUseItemInWorld)itemList[i];
            item.SetBtnState(ts);
        }
    }

    private P_WorldUnitInfo _info;

    public void OnShow(P_WorldUnitInfo info)
    {
        _info = info;
        RefreshEnergyNum();
        RefreshView2();
    }

    private void RefreshEnergyNum()
    {
        // Shows the bag count of item 50011, formatted with NumFormat.
        _energyCoreNum.text = GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(50011));
    }

    private void RefreshView2()
    {
        // The list is cleared first so that it mirrors RemainListToEnemy exactly and rows are not
        // duplicated.
        _list2.Clear();
        List<P_Remain> list = Singleton<RemainsInfo>.Instance.RemainListToEnemy(_info.land_type);
        for (int i = 0; i < list.Count; i++)
        {
            // Every row receives the same world unit, which supplies the planet id its use button
            // sends.
            var inwUnitInfo = _info;
            _list2.AddItem<RemainsUseItemInWorld>().Refresh(list[i], inwUnitInfo, _content);
        }

        if (_list2._listItems.Count == 0)
        {
            _none.SetActive(true);
            // Only placeholder {1} appears in the format string, so the empty first argument is
            // ignored and the name of item 600 fills the tip.
            string str = string.Format(Lang.Get("暂无{1}可使用"), string.Empty, Cfg.Item.GetItemName(600));
            _tip.text = str;
        }
        else
        {
            _none.SetActive(false);
        }
    }
}
