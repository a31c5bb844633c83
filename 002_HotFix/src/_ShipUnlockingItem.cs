/*
 * Previews the next-level draw the player hasn't reached yet. Refresh shows desc1 and a coloured
 * desc2, an optional progress bar and a note chosen by base type and progress ratio. The
 * background index is fixed, and the card never slides in.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _ShipUnlockingItem : ShipFactoryEle
{
    Text _title;
    Text _name;
    Text _note;
    Text _pro;
    Slider _slider;
    Transform[] _bgs;
  
    public override void Awake()
    {
        base.Awake();
        _title = transform.Find<Text>("Text_title", true);
        _name = transform.Find<Text>("Text_name", true);
        _note = transform.Find<Text>("Text_note", true);
        _pro = transform.Find<Text>("Slider/Text_pro", true);
        _slider = transform.Find<Slider>("Slider", true);

        var bg = transform.Find("Bg");
        _bgs = new Transform[bg.childCount];
        for (int i = 0; i < bg.childCount; i++)
        {
            _bgs[i] = bg.GetChild(i);
            _bgs[i].gameObject.SetActive(false);
        }

    }

    public void Refresh(cfg_ship_display data,int progress = 0)
    {
        _title.text = data.desc1;
        _name.text = string.Format("<color=#{0}>{1}</color>", data.desc2_color, data.desc2);

        // desc4 must be set; the exception carries the config id.
        if (string.IsNullOrEmpty(data.desc4))
        {
            throw new Exception("cfg_ship_display desc4 should not null id="+data.id);
        }

        // The bar shows only for entries with gold above 0 and an id ending in 10 or more (id %
        // 100); id 112 shows it, 105 doesn't. Progress 350 of 1000 gives 0.35 and "35.000%".
        if (data.gold > 0 && (data.id % 100) >= 10)
        {
            _slider.gameObject.SetActive(true);

            float pro = (float) progress / data.progress_max;
            _slider.value = pro;
            _pro.text = string.Format("{0:F3}%", pro*100);
        }
        else
        {
            _slider.gameObject.SetActive(false);
        }


        // Below 70% progress with desc5 set, desc5 is used, formatted with the coloured name on
        // the main base or as-is elsewhere. Otherwise desc4 is used with begin_unlock_lv and the
        // name on the main base, or with unlock_base_lv elsewhere.
        if (Cfg.Building.GetBaseTypeByPos(_D_ShipFactory.CurBuildingPos) == BaseType.MainBase)
        {
            var pro = (float)progress / data.progress_max;
            if (string.IsNullOrEmpty(data.desc5) || pro >= 0.7f)
            {
                _note.text = string.Format(data.desc4, data.begin_unlock_lv, _name.text);
            }
            else
            {
                _note.text = string.Format(data.desc5, _name.text);
            }
        }
       
        else
        {

            var pro = (float)progress / data.progress_max;
            if (string.IsNullOrEmpty(data.desc5) || pro >= 0.7f)
            {
                 _note.text = string.Format(data.desc4, data.unlock_base_lv);
            }
            else
            {
                _note.text = data.desc5;
            }
        }
        
        UpdateBg(data.id);
        SetPostion();
    }

    void UpdateBg(int id)
    {
        // Child 6 is always chosen whatever the id; with seven or fewer backgrounds... with fewer
        // than seven, every background stays hidden.
        int index = 6;
        for (int i = 0; i < _bgs.Length; i++)
        {
            _bgs[i].gameObject.SetActive(index == i);
        }
    }
    protected override bool NeedShiningEffect()
    {
        return false;
    }

    protected override bool NeedShowEff()
    {
        return false;
    }

    protected override string TabName()
    {
        return "ShipUnlockingItem";
    }


}
