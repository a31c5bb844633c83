/*
 * Builds the harbor section of a spy mail from three parts: a group of defending ships, the harbor
 * shield value and a list of assisting units, each shown only when its data exists.
 * RefreshShipList first hides all three parts and shows the empty note, then turns each part on as
 * data is found. The note stays visible only if none of the parts are present. The layout is
 * rebuilt at the end so the panel size follows whatever became visible.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

using UnityEngine;
using UnityEngine.UI;


/* 侦查-军港 */
public class _MailScoutDefShip : BindTransform
{

    private GameObject _shipNote;
    private Text _yardShield;
    private ListView _listView2;
    private RectTransform _thisRect;

    private RectTransform _listObj2;
    private GameObject _obj2Item;
    private int refresh_time;

    private Text _textTitle;
    private _MailShipGroup _defGroup;

    public _MailScoutDefShip(Transform trans) : base(trans)
    {
        _yardShield = transform.Find<Text>("Content1");
        _obj2Item = transform.Find("Content2/ListItemModel").gameObject;
        _listObj2 = transform.Find("Content2").GetComponent<RectTransform>();
        _listView2 = ListView.Create<_MailScoutShipDefItem2>(_listObj2, _obj2Item);
        _shipNote = transform.Find<Transform>("Obj_note").gameObject;
        _textTitle = transform.Find<Text>("Title");
        _thisRect = transform.GetComponent<RectTransform>();

        var groupObj = transform.Find("List_01").gameObject;
        _defGroup = new _MailShipGroup() { gameObject = groupObj };
        _defGroup.OnCreate();
    }

    public void RefreshShipList(int yardShield, P_SpyMail spyInfo,
        List<P_DefenseUnit> assistShips)
    {
        var shipInfo = spyInfo.def_ship;
        _listView2.Clear();
        _textTitle.text = Lang.Get("军港情报");

        _defGroup.gameObject.SetActive(false);
        _yardShield.gameObject.SetActive(false);
        _listObj2.gameObject.SetActive(false);
        _shipNote.SetActive(true);

        // Sorting here reorders spyInfo.def_ship in place, so the caller's list is changed too.
        if (shipInfo != null && shipInfo.Count != 0) 
        {
            _defGroup.gameObject.SetActive(true);
            _shipNote.SetActive(false);
            shipInfo.Sort(Compare);
            _defGroup.RefreshShipInfo(shipInfo, spyInfo);
        }

        // A value of -1 means no shield value was gathered. Any other value, including 0, is
        // shown.
        if (yardShield != -1)
        {
            _yardShield.gameObject.SetActive(true);
            _shipNote.SetActive(false);
            _yardShield.text = Lang.Get("敌方军港护盾值:{0}", yardShield);
        }

        if (assistShips != null && assistShips.Count != 0) 
        {
            _listObj2.gameObject.SetActive(true);
            _shipNote.SetActive(false);
            // The list view was cleared above, so each call builds the rows afresh from
            // assistShips.
            for (int i = 0; i < assistShips.Count; i++) 
            {
                _listView2.AddItem<_MailScoutShipDefItem2>().Refresh(assistShips[i]);
            }
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(_thisRect);
    }

    /// <summary>
    /// Orders ships by ascending battle_weight but pushes weight 2 to the end. Weights 3 and 2 put
    /// 3 first, and weights 1 and 3 put 1 first.
    /// </summary>
    private int Compare(P_MailShipInfo a, P_MailShipInfo b)
    {
        var aType = Cfg.Ship.GetPlayerShipData(a.ship_id).battle_weight;
        var bType = Cfg.Ship.GetPlayerShipData(b.ship_id).battle_weight;

        if (aType == 2)
        {
            return 1;
        }
        else if (bType == 2) 
        {
            return -1;
        }
        return (aType - bType);
    }
}
