/*
 * Two animation states for the fission station room. LocalMoveInstallFly moves a stored card from
 * place 2 into the main content over 0.5 seconds. When it leaves, it destroys that card and, while
 * the dialog is still showing, adds a fresh card at the requested place with the given particle
 * count. FadeInFromItem finds the item's info in the given list, marks the source card with the
 * action type, and adds a transparent target card that fades in. On leaving, it hides the fade-in
 * effect and resets the source card.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;

//  仓库机队移入安装位的动画
public class LocalMoveInstallFly : LocalMoveState
{
    private int _from;
    private int _place;
    private int _count;
    private P_FissionStationBaseInfo _info;
    public LocalMoveInstallFly(int from, int place, int count)
    {
        _from = from;
        _place = place;
        _count = count;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _FissionStationRoom vRoom = _D_FissionStation.Instance.Tab1;
        vRoom.SetCoin();
        List<P_FissionStationBaseInfo> storeList = Singleton<FissionSpaceStationInfo>.Instance.StoreItems;
        // Falls back to an empty info when no store item has the source id, so _info is null in
        // OnLeave only if OnEnter never ran.
        _info = new P_FissionStationBaseInfo();
        for (int i = 0; i < storeList.Count; i++)
        {
            if (storeList[i].id == _from)
            {
                _info = storeList[i];
                break;
            }
        }
        // The card is found by the item's deviceId at place 2, reparented into Content at unit
        // scale and moved to the next store position.
        _FissionStationCardItem vItem = vRoom.FindItem(_info.deviceId, 2);
        Vector3 vNextPos = vRoom.GetNextStorePos(vRoom.Content2, vRoom.Content);
        vItem.transform.SetParent(vRoom.Content);
        vItem.transform.localScale = Vector3.one;
        this.Init(vItem.transform, vNextPos, 0.5f);
    }


    public override void OnLeave()
    {
        base.OnLeave();
        _D_FissionStation dialog = _D_FissionStation.Instance;
        if (dialog == null || _info == null)
        {
            return;
        }
        _FissionStationRoom vRoom = dialog.Tab1;
        if (vRoom != null)
        {
            // The place-2 card is destroyed even when the dialog is hidden, but the replacement
            // card at _place is added only while it is showing.
            vRoom.DestroyItem(_info.deviceId, 2);
        }
        if (!dialog.IsShowing)
        {
            return;
        }
        _FissionStationCardItem vItem = vRoom.AddItem(_info, _place, false);
        if (vItem != null)
        {
            vItem.SetParticle(_count);
        }
    }
}


//  从机队拖动到安装建筑
public class FadeInFromItem : FadeState
{
    private _FissionStationCardItem _fromItem;
    private _FissionStationCardItem _targetItem;
    private int _target;
    private int _from;
    private int _actType;
    private int _count;
    private int _place;
    private bool _started;
    private List<P_FissionStationBaseInfo> _itemList;
    private bool _installToShop;
    public FadeInFromItem(int target, int from, int actType, int place, int count, bool installToShop, List<P_FissionStationBaseInfo> itemList)
    {
        _target = target;
        _from = from;
        _actType = actType;
        _count = count;
        _place = place;
        _installToShop = installToShop;
        _itemList = itemList;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _FissionStationRoom vRoom = _D_FissionStation.Instance.Tab1;
        // Fallback info with an empty Actions list, used when no entry matches. Store installs
        // match entry id against the target; shop installs match deviceId.
        P_FissionStationBaseInfo vInfo = new P_FissionStationBaseInfo();
        vInfo.Actions = new List<P_FissionStationActions>();
        for (int i = 0; i < _itemList.Count; i++)
        {
            if (!_installToShop && _itemList[i].id == _target)
            {
                vInfo = _itemList[i];
                break;
            }
            if (_installToShop && _itemList[i].deviceId == _target)
            {
                vInfo = _itemList[i];
                break;
            }
        }
        _fromItem = vRoom.FindItem(_from, 1);
        _fromItem.SetDeviceType(_actType);
        _targetItem = vRoom.AddItem(vInfo, _place, true);
        _targetItem.SetParticle(_count);
        _targetItem.EffFadeIn.SetActive(true);
        _targetItem.Cg.alpha = 0;
        // Starts the target card at alpha 0 and sets up a 1.5-second fade to 1, with Pause(0.3f)
        // chained on.
        Init(_targetItem.Cg, 1, 1.5f).Pause(0.3f);
    }

    public override void Update()
    {
        // Re-enables the fade-in effect at most once: the first time it is found inactive while
        // the fade is playing.
        if (!_started && _targetItem.EffFadeIn.activeSelf == false && _status == UpdateStatus.Playing)
        {
            _started = true;
            _targetItem.EffFadeIn.SetActive(true);
        }
        base.Update();
    }

    public override void OnLeave()
    {
        base.OnLeave();
        if (_targetItem != null)
        {
            _targetItem.EffFadeIn.SetActive(false);
        }

        if (_fromItem != null)
        {
            _fromItem.SetDeviceType(0);
            _fromItem.ClearTempEffect();
        }
    }
}
