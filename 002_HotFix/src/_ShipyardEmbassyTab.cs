/*
 * Lists the garrison fleets stationed at the player's base. OnShow maps the shipyard's building
 * position to a land type, requests the defense units for that land type and, in the callback,
 * shows either a tip page or one _ReinForceTeamMine row per unit sorted by id, together with a
 * count against the configured maximum. Fleet actions whose attacker or defender is the current
 * user refresh the tab while the shipyard dialog is open.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 大使
/// </summary>
public class _ShipyardEmbassyTab : TabViewBase
{
    private Text _txtTeam;

    private GameObject _objSub;
    private Text _txtSub;
    private ListView _listView;

    public override void Awake()
    {
        base.Awake();

        _txtTeam = transform.Find<Text>("Text/TextTeam");
        _objSub = transform.Find("Free_page").gameObject;
        _txtSub = transform.Find<JDText>("Free_page/Text");

        Transform tra = transform.Find("List/ScrollView");
        _listView = ListView.Create<_ReinForceTeamMine>(tra);

        InitEvent();
    }

    private void InitEvent()
    {
        // Registered once from Awake; the dialog check keeps events from rebuilding the list while
        // the shipyard dialog is closed.
        EventCenter.Instance.FleetActionChange_AtkDefUID.AddListener((atkUID, defUID) =>
        {
            if (!DialogManager.IsDialogShown<_D_Shipyard>())
                return;
            if (atkUID == User.Uid || defUID == User.Uid)
                OnShow();
        });
    }

    public override void OnCreate()
    {
       
    }


    public override void OnShow()
    {
        int curBuildingPos = _D_Shipyard.Instance.GetBuildingPos();
        int landType = PosToLandType(curBuildingPos);
        _listView.Clear();

        ShipYardInfo.Instance.GetAllDefenseUnitInfo(User.Uid, landType, data =>
        {
            // Cleared again inside the callback so that several overlapping requests do not stack
            // rows.
            _listView.Clear();
          
            P_DefenseInfo dInfo = ShipYardInfo.Instance.GetDefenseUnits();
            int count = dInfo.all_defense_units.Count;
            //最大驻防队数量
            int maxDefCount = Cfg.ShipYard.GetMaxDefenceUnits(curBuildingPos);

            if (count <= 0)
            {
                _objSub.SetActive(true);
                if (maxDefCount == 0)
                {
                    //船坞不达标
                    _txtSub.text = Cfg.ShipYard.GetEmbassySub(curBuildingPos);
                    _txtTeam.text = string.Format(Lang.Get("可驻防舰队：{0}"), "<Color=#ff0000>0</Color>");
                }
                else
                {
                    _txtSub.text = Lang.Get("暂无驻防友军");
                    // The count text turns red once the cap is reached: 2 of 3 shows green, 3 of 3
                    // shows red.
                    string str = (count >= maxDefCount) ? "<Color=#ff0000>" + count + "</Color>/" + maxDefCount : "<Color=#00ff00>" + count + "</Color>/" + maxDefCount;

                    _txtTeam.text = string.Format(Lang.Get("可驻防舰队：{0}"), str);
                }
                  return;
            }

            _objSub.SetActive(false);
            var von = (count >= maxDefCount) ? "<Color=#ff0000>" + count + "</Color>/" + maxDefCount : "<Color=#00ff00>" + count + "</Color>/" + maxDefCount;
            _txtTeam.text = string.Format(Lang.Get("可驻防舰队：{0}"), von);

            dInfo.all_defense_units.Sort((a, b) =>
            { return a.id - b.id; });
            for (int i = 0; i < dInfo.all_defense_units.Count; i++)
            {
                P_DefenseUnit defUnit = dInfo.all_defense_units[i];
                _listView.AddItem<_ReinForceTeamMine>().OnShow(defUnit, (i + 1), OnShow);
            }
        });
    }
    private int PosToLandType(int pos)
    {
        // Maps four building positions to land type codes; any other position yields 0.
        switch (pos)
        {
            case 8: return 10001;
            case 1008: return 10002;
            case 2008: return 10003;
            case 3008: return 10004;
            default: return 0;
        }
    }
}
