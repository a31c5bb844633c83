/*
 * One tab of the ship factory. Awake attaches item behaviours to fixed children of the scroll
 * content. Select reads special-ship progress and draw offers for the current position, resets the
 * scroll and refreshes every section in turn. The content height is measured last, after every
 * section has set its own visibility, so it must run after them. A shop-update event re-runs only
 * the pre-unlock section, against the draw list stored by the last Select.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _ShipFactoryTab0 : TabViewBase2
{
    _DrawShipItem[] _drawShip;
    _SpecialShipItem _special;
    _ShipPartsShopItem _shipParts;
    _ShipUnlockingItem[] _preUnlock;

    P_ShipShopUnlock _infoUnlock;
    List<P_DrawShipInfo> _infoDraw;
    RectTransform _content;

    public override void Awake()
    {
        _content = transform.Find<RectTransform>("ViewPort/content", true);
        // Two fixed draw slots; slot 0 takes low-level draws on non-main bases.
        _drawShip = new _DrawShipItem[2];
        _drawShip[0] = _content.Find("Main_01").gameObject.AddBehaviour<_DrawShipItem>();
        _drawShip[1] = _content.Find("Main_02").gameObject.AddBehaviour<_DrawShipItem>();
        _special = _content.Find("Special").gameObject.AddBehaviour<_SpecialShipItem>();
        _shipParts = _content.Find("ShipParts").gameObject.AddBehaviour<_ShipPartsShopItem>();
        _preUnlock = new _ShipUnlockingItem[2];
        _preUnlock[0] = _content.Find("Free").gameObject.AddBehaviour<_ShipUnlockingItem>();
        _preUnlock[1] = _content.Find("Kr").gameObject.AddBehaviour<_ShipUnlockingItem>();

        EventCenter.Instance.ShipShopUpdate.AddListener(RefreshPreUnlock);
    }
        
    public override void Select()
    {
        
        base.Select();
        gameObject.SetActive(true);
          
        int pos = _D_ShipFactory.GetCurrentPosInDeadStar();

        _infoUnlock = Uinfo.Instance.SpecialShip.InfoByPos(pos).special_progress;
        _infoDraw = Uinfo.Instance.ShipShop.InfoByPos(pos);
        // Scrolls back to the top each time the tab opens.
        _content.anchoredPosition = Vector2.zero;

        RefreshShipShop();
        RefreshSpecial();
        RefreshShipParts();
        RefreshPreUnlock();
        RefreshContentSize();
    }


    private void RefreshContentSize()
    {
        _content.sizeDelta = new Vector2(_content.sizeDelta.x, GetContentHight(_content,10f));
    }



    /// <summary>
    /// Adds the height plus spacing of each active child and drops the trailing space; children of
    /// 200, 300 and 100 with space 10 give 620. With no active child the result is -space. Children
    /// are read from _content, which is also the only argument passed here.
    /// </summary>
    private float GetContentHight(RectTransform content,float space)
    {
        float height = 0f;
        int count = content.childCount;
        for (int index = 0; index < count; index++)
        {
            var child = _content.GetChild(index);
            if (child.gameObject.activeSelf)
            {
                var childTrans = child.GetComponent<RectTransform>();
                if (childTrans == null)
                {
                    throw new Exception("element should have RectTransform component");
                }
                height += childTrans.rect.height + space;
            }
        }
        return height - space;
    }

    void RefreshShipShop()
    {
        JDDebug.Dump(_infoDraw, "RefreshShipShop");

        if (Cfg.Building.GetBaseTypeByPos(_D_ShipFactory.CurBuildingPos) == BaseType.MainBase)
        {

            // The main base must have exactly two offers. The second slot hides when the draw mark
            // flags the first offer.
            if (_infoDraw.Count != 2)
            {
                throw new Exception("info wrong, MainBase should equil two P_ShipShopInfo");
            }
            _drawShip[0].gameObject.SetActive(true);


            var mark = SingletonMark.TryGetMark<M_DrawShip>();
            if (mark != null && mark.CheckItem(_infoDraw[0].id))
            {
                _drawShip[1].gameObject.SetActive(false);
            }
            else
            {
                _drawShip[1].gameObject.SetActive(true);
            }
            
            _drawShip[0].Refresh(_infoDraw[0], 0);
            _drawShip[1].Refresh(_infoDraw[1], 1);
        }
        else
        {
            // Other bases allow at most two offers. Each offer goes to slot 0 if low-level, else
            // to slot 1, with its list position as the slot index.
            if (_infoDraw.Count > 2)
            {
                throw new Exception("MoonBase should less than 2 P_ShipShopInfo");
            }
            _drawShip[0].gameObject.SetActive(false);
            _drawShip[1].gameObject.SetActive(false);
            for (int index = 0; index < _infoDraw.Count; index++)
            {
                if (Cfg.ShipDisplay.IsLowLvDraw(_infoDraw[index].id))
                {
                    _drawShip[0].gameObject.SetActive(true);
                    _drawShip[0].Refresh(_infoDraw[index], index);
                }
                else
                {
                    _drawShip[1].gameObject.SetActive(true);
                    _drawShip[1].Refresh(_infoDraw[index], index);
                }
            }


        }
           
    }


    void RefreshShipParts()
    {
        var baseType = Cfg.Building.GetBaseTypeByPos(_D_ShipFactory.CurBuildingPos);
        var drawShipMark = SingletonMark.TryGetMark<M_DrawShip>();

        var draw = Singleton<ShipShopInfo>.Instance.GetHighLvDrawInfoByBaseType(BaseType.MainBase);
        var shipPar = Singleton<ShipPartShopInfo>.Instance.GetShipPartsLv();

        // The parts card is possible once any parts level is owned or the player reaches level 40;
        // it also needs the main base and no draw mark.
        bool isOpen = (shipPar > 0 || Singleton<PlayerInfo>.Instance.Info.ulevel >= 40);

      

        if (baseType != BaseType.MainBase || drawShipMark != null || !isOpen)
        {
            _shipParts.gameObject.SetActive(false);
            return;
        }
        // The tier comes from the highest main-base draw id and the owned parts level. Draw 12
        // with parts 1 skips the first test and picks tier 1; draw 25 with parts 0 picks tier 0.
        if (draw.id >= 2 && shipPar < 1)
        {
            _shipParts.gameObject.SetActive(true);
            _shipParts.Refresh(0);
        }
        else if (draw.id >= 12 && shipPar < 2)
        {
            _shipParts.gameObject.SetActive(true);
            _shipParts.Refresh(1);
        }
        else if (draw.id >= 22 && shipPar < 3)
        {
            _shipParts.gameObject.SetActive(true);
            _shipParts.Refresh(2);
        }
        else
        {
            _shipParts.gameObject.SetActive(false);
        }
    }




    public void RefreshSpecial()
    {

        // Ship id 0 means nothing is being researched, so the card hides.
        if (_infoUnlock.unlock_ship_id != 0)
        {
            _special.gameObject.SetActive(true);
            _special.Refresh(_infoUnlock);
        }
        else
        {
            _special.gameObject.SetActive(false);
        }

    }

    void RefreshPreUnlock()
    {
        _preUnlock[0].gameObject.SetActive(false);
        _preUnlock[1].gameObject.SetActive(false);

        // Each offer's pre-unlock card is shown for its next-level display if that config exists
        // and the player has no shop entry for it yet. ShowPreUnlock must also agree. Cards line
        // up with offers by index.
        for (int index = 0; index < _infoDraw.Count; index++)
        {
            int shipId = Cfg.ShipDisplay.NextLv(_infoDraw[index].id);
            bool existPreShip = Cfg.ShipDisplay.ExistId(shipId);
            bool notDrawed = Singleton<ShipShopInfo>.Instance.GetShipShopInfoById(shipId) == null;
            if (existPreShip && notDrawed
                && Singleton<ShipShopInfo>.Instance.ShowPreUnlock(_infoDraw[index]))
            {
                var cfg = Cfg.ShipDisplay.GetShipDisplay(shipId);
                _preUnlock[index].gameObject.SetActive(true);
                _preUnlock[index].Refresh(cfg, _infoDraw[index].progress);
            }
            else
            {
                _preUnlock[index].gameObject.SetActive(false);
            }

        }

    }


    public override void Unselect()
    {
        base.Unselect();
        // Closes the 3D ship view opened by the special-ship card.
        _ShipDisplayControl.Instance.CloseShipShow();
    }



}
