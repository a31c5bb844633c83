/*
 * Shows a titled, scrolling list with one _TuunelShipTipItem per ship, for either regular or
 * star-travel ship data; the star-travel path also passes the "_nullIcon" sprite to each item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_ShipTeamPropertyTip : Dialog
{
    Text _txtName;
    List<P_ShipInfo> _ships;
    ListView _listView;
    Sprite _sprNull;
    protected override void InitRef()
    {
        _txtName = transform.Find<JDText>("Main/TextName");

        Transform content = transform.Find<Transform>("Main/Scroll View");
        _listView = ListView.Create<_TuunelShipTipItem>(content);

        _sprNull = cuh.Ref<Sprite>("_nullIcon");
    }

    public override bool IsFullScreen() { return (false); }

    protected override void OnCreate()
    {
    }

    public void OnShow(List<P_ShipInfo> info, string name)
    {
        _txtName.text = name;

        // Cleared first, so showing the dialog again never stacks items from an earlier call.
        _listView.Clear();
        for (int i = 0; i < info.Count; i++)
        {
            _listView.AddItem<_TuunelShipTipItem>().Refresh(info[i]);
        }
    }

    public void OnShowStarTravel(List<P_ST_ShipInfo> info, string name)
    {
        _txtName.text = name;

        _listView.Clear();
        for (int i = 0; i < info.Count; i++)
        {
            _listView.AddItem<_TuunelShipTipItem>().RefreshStarTravel(info[i], _sprNull);
        }
    }
}
