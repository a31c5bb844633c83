/*
 * Lays out one row of four particle cells from a flat list and keeps the TabHelper's tab list in
 * step. Cells with data are registered, or given the new particle id, and the rest are removed
 * from the helper.
 */
using System.Collections.Generic;

public class _ParticleMItemRow : ListItem
{
    private _ParticleMItem2[] _listItem = new _ParticleMItem2[4];
    private TabHelper _tabs;

    public override void OnCreate()
    {
        for (int i = 0; i < _listItem.Length; i++)
        {
            _listItem[i] = transform.Find(string.Format("ListItem{0}", i))
                .gameObject.AddBehaviour<_ParticleMItem2>();
        }
    }

    public void Refresh(int rowIndex, List<P_ParticleM> list, TabHelper tabs)
    {
        _tabs = tabs;
        // Cell j shows list index rowIndex*4 + j.
        int focus = rowIndex * 4;
        for (int j = 0; j < 4; j++)
        {
            if (focus + j < list.Count)
            {
                List<ITab> tabList = tabs.GetTabList();
                ITab item = _listItem[j];
                if (tabList.Contains(item))
                {
                    item.SpId = list[focus + j].id;
                    tabs.RefreshTab(item);
                }
                else
                {
                    tabs.AddTab(item, list[focus + j].id);
                }

                _listItem[j].gameObject.SetActive(true);
                _listItem[j].Refresh(list[focus + j], tabs);
            }
            else if (focus + j < 12)
            {
                List<ITab> tabList = tabs.GetTabList();
                ITab item = _listItem[j];
                if (tabList.Contains(item))
                {
                    tabs.Remove(item);
                }

                _listItem[j].gameObject.SetActive(true);
                _listItem[j].Refresh(null, tabs);
            }
            else
            {
                if (tabs.GetTabList().Contains(_listItem[j]))
                {
                    tabs.Remove(_listItem[j]);
                }

                _listItem[j].gameObject.SetActive(false);
            }
        }
    }
}
