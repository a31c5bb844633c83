/*
 * Displays one league's rally base on the map and the fleet markers parked on it. Init binds the
 * child widgets from an ObjectGroup, creates the shared fleet dictionary and hides the view, so it
 * must run before any other call. SetInfo then fills the view from a P_BHB_Fortress and shows it.
 * AddFleet and RemoveFleet parent fleet views under the anchor and respace them. Clicking the
 * league icon hides the highlight effects and, only for the player's own league, opens the fleet
 * action dialog for this base's point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _BHB_Base
{
    /// <summary>
    /// SetInfo assigns an offset only when the point has an entry here, so bases at any other point
    /// keep the anchor where it already was.
    /// </summary>
    private static readonly Dictionary<int, Vector3> FLEETANCHOR_POS = new Dictionary<int, Vector3>()//部队位置
    {
        {4, new Vector3(0, 120, 0)},
        {5, new Vector3(16, 120, 0)},
        {6, new Vector3(-16, 120, 0)},	
    };
    ObjectGroup UI;
    _StateFlag _unionIcon;
    Image _img_Base;
    Text _txt_Name;
    Transform _fleetAnchor;

    List<GameObject> _effectList;

    Dictionary<int, _BHB_Fleet> _fleetList;
    P_BHB_Fortress _baseInfo;

    /// <summary>
    /// Compared with the player's league id when the icon is clicked, so it decides whether the
    /// dialog opens.
    /// </summary>
    int _baseState;//0：无联盟拥有,1以上为拥有联盟的id

    public void Init(ObjectGroup ui)
    {
        UI = ui;
        _txt_Name = UI.Get<Text>("name");
        _fleetAnchor = UI.Get<Transform>("_fleetAnchor");
        _img_Base = UI.Get<Image>("state");
        _unionIcon = new _StateFlag(_img_Base.transform);
        _unionIcon.SetClickCallBack(() =>
        {
            SetEffect(false);
            if (_baseState == Uinfo.Instance.Player.Info.league_id)
            {
                DialogManager.Show<_D_FleetAction_blackHole>().OnShow(_baseInfo.point);
            }
        });
        _fleetList = new Dictionary<int, _BHB_Fleet>();
        _baseState = 0;
        // _effectList is still null here, so Clean's SetEffect(false) creates both effects through
        // InitEffect and leaves them hidden.
        Clean();
    }

    public void Clean()
    {
        SetEffect(false);
        // Only the references are dropped; the fleet objects are not deactivated or reparented
        // here.
        _fleetList.Clear();
        UI.gameObject.SetActive(false);
    }
    /// <summary>
    /// 清理所有部队
    /// </summary>
    public void ClearFleets()
    {
        _fleetList.Clear();
    }

    public void SetPosition(Transform anchor)
    {
        // Passing false keeps the view's local position, rotation and scale relative to the new
        // parent.
        UI.transform.SetParent(anchor, false);
    }
    void InitEffect()
    {
        _effectList = new List<GameObject>();
        AddEffect("PFB_General_click", new Vector3(0.5f, 0.5f, 0.5f), Vector3.zero, Vector3.zero);
        AddEffect("PFB_science_arrow", new Vector3(0.5f, 0.5f, 0.5f), new Vector3(0, 0, 90), new Vector3(0, 85, 0));
    }
    void AddEffect(string name, Vector3 scale, Vector3 rotation, Vector3 position)
    {
        GameObject obj = GameObject.Instantiate(JDResources.Load<GameObject>(name));
        // Effects hang under the base image, so they follow the position and scale that SetInfo
        // gives that image.
        obj.transform.SetParent(_img_Base.transform, false);
        obj.AddComponent<EffectOrderUtil>();
        obj.SetLayerToChildren(12);
        obj.gameObject.SetActive(false);
        obj.transform.localScale = scale;
        obj.transform.localPosition = position;
        obj.transform.localEulerAngles = rotation;
        _effectList.Add(obj);
    }
    public void SetEffect(bool v)
    {
        // Effects are built lazily on the first call, so callers never need to create them first.
        if (_effectList == null)
        {
            InitEffect();
        }
        for (int i = 0; i < _effectList.Count; i++)
        {
            _effectList[i].gameObject.SetActive(v);
        }
    }
    void RefreshUI()
    {
        // The caption comes from the league named in the current info, so SetInfo must have run
        // before this.
        _txt_Name.text = string.Format(Lang.Get("{0}集结点"), Singleton<ServerLeagueList>.Instance.GetLeagueBasicInfo(_baseInfo.league_id).name);
        _unionIcon.SetState(_baseInfo.league_id);
    }
    public void SetInfo(P_BHB_Fortress info)
    {
        _baseInfo = info;
        _baseState = _baseInfo.league_id; ;
        RefreshUI();
        this.UI.name = "base" + _baseInfo.league_id.ToString();
        UI.gameObject.SetActive(true);
        // Only the player's own base at a point above 3 gets the raised (y 25) and enlarged (1.2)
        // image; every other case is reset to y 18 and scale 1.
        if (_baseInfo.point > 3 && _baseInfo.league_id == Uinfo.Instance.Player.Info.league_id)
        {
            _img_Base.transform.localPosition = new Vector3(0f, 25f, 0f);
            _img_Base.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }
        else
        {
            _img_Base.transform.localPosition = new Vector3(0f, 18f, 0f);
            _img_Base.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        Vector3 anchor;
        if (FLEETANCHOR_POS.TryGetValue(_baseInfo.point, out anchor))
        {
            _fleetAnchor.localPosition = anchor;
        }
    }

    public void AddFleet(_BHB_Fleet fleet)
    {
        fleet.SetPosition(_fleetAnchor);
        // Dictionary.Add throws on a repeated id, so each fleet must carry its info (SetInfo) and
        // be added only once.
        _fleetList.Add(fleet.GetID(), fleet);
        SetFleetPosition(_fleetList);
    }

    public void RemoveFleet(int id)
    {
        if (_fleetList.ContainsKey(id))
        {
            _fleetList.Remove(id);
        }
        // The layout is redone even when the id was not present.
        SetFleetPosition(_fleetList);
    }

    public static void SetFleetPosition(Dictionary<int, _BHB_Fleet> fleetList)
    {
        int count = fleetList.Count;
        // Centres the row with 90 units between fleets: with 3 fleets the span is 180, giving x =
        // -90, 0 and 90 in enumeration order; 1 fleet sits at 0.
        float posAnchl = 90 * (count - 1);
        int i = 0;
        foreach (var item in fleetList)
        {
            item.Value.SetPosX(-posAnchl * 0.5f + i * 90);
            i++;
        }
    }

    public P_BHB_Fortress GetInfo()
    {
        return _baseInfo;
    }

}
