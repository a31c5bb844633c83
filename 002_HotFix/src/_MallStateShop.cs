/*
 * Lists the items of the state help shop sorted by their sec value, and shows the bag count of
 * item 42 in the banner. OnShow rebuilds everything. It is also hooked to the BuyStateShop and
 * UpdateStateHelpShop events, so purchases and shop updates redraw the tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _MallStateShop : TabViewBase
{
    private ListView _listView;
    private UnityEngine.UI.Text _txtScore;
    private List<P_StateStopItem> _infos;

    public override void OnCreate()
    {
        _txtScore = transform.Find<JDText> ("Banner/TextScore", true);

        Transform listRoot = transform.Find ("Scroll View");

        _listView = ListView.Create<_StateShopItem> (listRoot);

        EventCenter.Instance.BuyStateShop.AddListener(OnShow);
        EventCenter.Instance.UpdateStateHelpShop.AddListener(OnShow);
    }

    public override void OnShow()
    {
        _txtScore.text = Singleton<BagInfo>.Instance.GetItemCount (42).ToString();
        GetShopItem();

        // A single item with is_new above zero is enough to call ReadHelpStoreAllItem; the loop
        // breaks after that one call.
        for(int i = 0; i <_infos.Count;i++)
        {
            if(_infos[i].is_new > 0)
            {
                Singleton<StateHelpStopInfo>.Instance.ReadHelpStoreAllItem(null);
                break;
            }
        }
    }

    private void GetShopItem()
    {
        _infos = Singleton<StateHelpStopInfo>.Instance.GetShopItemIds();
        // Sorts ascending by sec, so an item with sec 5 comes before one with sec 12. The sort
        // reorders the list that GetShopItemIds returned.
        _infos.Sort ((P_StateStopItem a, P_StateStopItem b) => {
            return a.sec - b.sec;
        });
        _listView.Clear ();

        for (int i = 0;i < _infos.Count;i++)
        {
            _listView.AddItem<_StateShopItem>().Refresh(_infos[i]);
        }
    }
}
