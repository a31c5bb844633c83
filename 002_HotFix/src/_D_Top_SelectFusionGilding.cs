/*
 * Lets the player pick gilding materials for fusion and returns the picked list through the
 * callback when OK is pressed. OnShow turns the incoming id list into P_Item2 entries and passes
 * the same _tempList object to every row, so rows add to and remove from it directly. Rows refuse
 * to add once it holds six entries.
 */
#region using

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class _D_Top_SelectFusionGilding : Dialog
{
    private ListView _listView;
    public List<P_Item2> _tempList;

    private Button _ok;

    private Action<List<P_Item2>> _callback;

    public override DialogDestroyPattern DestroyPattern => DialogDestroyPattern.Delay;

    protected override void InitRef()
    {
        _ok = transform.Find<Button>("Main/Main/Btn_ok");
       
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _listView = ListView.Create<_GildingToFusionItem>(transform.Find("Main/Main/ScrollView"));

        _ok.onClick.AddListener(() =>
        {
            _callback?.Invoke(_tempList);
            Close();
        });

        _tempList = new List<P_Item2>(6);
    }

    public void OnShow(List<int> selectItem, Action<List<P_Item2>> callback)
    {
        _listView.Clear();
        _tempList.Clear();
        _callback = callback;

        var dic = new Dictionary<int, int>();

        // Rate numbers the copies of each id in order. For [5,5,7] the entries get rates 0,1,0, so
        // rows can tell the two 5s apart by id and rate.
        for (int i = 0; i < selectItem.Count; i++)
        {
            var itemId = selectItem[i];
            if (!dic.ContainsKey(itemId))
            {
                dic.Add(itemId, 0);
            }

            _tempList.Add(new P_Item2()
            {
                id = itemId,
                rate = dic[itemId],
                count = 1
            });

            dic[itemId]++;
        }

        var listAll = Singleton<GildingInfo>.Instance.GetAllGildingMat();
        for (int i = 0; i < listAll.Count; i++)
        {
            _listView.AddItem<_GildingToFusionItem>().Refresh(listAll[i], _tempList);
        }
    }

    protected override void OnClose()
    {
    }
}
