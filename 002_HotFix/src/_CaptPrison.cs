/*
 * Lists the captains held in the prison at the building position given by the open prison dialog,
 * ordered by execution time. It rebuilds the list when shown and when prison status changes, and
 * updates every row's timer on each server-second tick. Both subscriptions check that the prison
 * dialog is showing before doing anything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _CaptPrison : TabViewBase
{
    ListView _list;
    ScrollRect _scroll;
    GameObject _noPrision;
    Text _note;
    
    public override void OnCreate()
    {
        base.OnCreate();
        _scroll = transform.Find<ScrollRect>("List");
        _noPrision = transform.Find("Obj_finish").gameObject;
        _note = transform.Find<Text>("Obj_finish/Text");

        _list = ListView.Create<PrisonItem>(_scroll.transform);

        TimeManager.Instance.TimePassSecond += (ts) =>
        {
            if (DialogManager.IsDialogShown<_D_CaptPrison>())
                RefreshTs(ts);
        };

        EventCenter.Instance.CaptPrisonStatusChange.AddListener(() =>
        {
            _D_CaptPrison d = DialogManager.GetInstanceOfDialog<_D_CaptPrison>();
            if (d != null && d.IsShowing)
                OnShow(d.GetBuildingPos());
        });
    }

    void RefreshTs(long ts)
    {
        // Every row in the list is cast to PrisonItem, which holds because OnShow(int) only adds
        // PrisonItem rows.
        List<ListItem> _listItems = _list._listItems;
        for (int i = 0; i < _listItems.Count; i++)
        {
            ((PrisonItem)_listItems[i]).SetTime(ts);
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        _D_CaptPrison d = DialogManager.GetInstanceOfDialog<_D_CaptPrison>();
        if (d != null && d.IsShowing)
            OnShow(d.GetBuildingPos());
    }

    /// <summary>
    /// Clears and rebuilds the whole list, scrolls to the top, and shows the empty-prison note when
    /// no captains are held.
    /// </summary>
    public void OnShow(int pos)
    {
        _scroll.verticalNormalizedPosition = 1f;
        _list.Clear();


        List<P_CaptPrison> Prisons = Singleton<CaptPrisonInfo>.Instance.GetPrisonCaptByPos(pos);
        // Sorted by execute_ts ascending, with ties broken by ascending captain_id, so rows with
        // the same execution time keep a stable order.
        Prisons.Sort((a, b) =>
        {
            if (a.execute_ts == b.execute_ts)
                return a.captain_id - b.captain_id;

            return a.execute_ts - b.execute_ts;
        });

        for (int i = 0; i < Prisons.Count; i++)
        {
            _list.AddItem<PrisonItem>().Refresh(Prisons[i]);
        }

        _noPrision.SetActive(Prisons.Count == 0);

        BaseType baseType = Cfg.Building.GetBaseTypeByPos(pos);

        // The note's text is set from the base name on every call, even when the note itself is
        // hidden.
        _note.text = string.Format(Lang.Get("{0}星狱暂未关押犯人"), GameText.GetBaseName(baseType));
    }

}
