/*
 * Shows the tech tree for the current building as a grid of four columns. OnShow rebuilds one
 * _TechTreeItem per tech type, each built from that type's base tech, and sizes the scroll content
 * from the row count. Refresh updates only the item whose type matches a production item's tech.
 * OnClickItem opens the tips panel for a clicked item.
 */
using UnityEngine;
using UnityEngine.UI;

public class _TechCenterTab3 : TabViewBase
{
        private ListView _listView;
        private _TechTips _tip;
        private RectTransform MainContent;
        private const int SpacingY = 222;
        public override void Awake()
        {
                base.Awake();
                var group = ObjectGroup.AddOrGet(gameObject);
                var scrollRect = transform.Find<ScrollRect>("Main");
                var mainContent = transform.Find<RectTransform>("Main/Viewport/ContentAll/Content");
                _listView = ListView.Create<_TechTreeItem>(scrollRect, mainContent);
                _tip = new _TechTips(group.Transform("Tips"));

                MainContent = group.Get<RectTransform>("ContentAll");
        }

        public override void OnCreate()
        {
        }

        public override void OnShow()
        {
                _tip.Close();
                int pos = _D_TechCenter._curBuildingPos;
                _listView.Clear();
                var lstTypes = Cfg.Tech.GetTypeListByPos(pos);
                for (int i = 0; i < lstTypes.Count; i++)
                {
                        var item = _listView.AddItem<_TechTreeItem>();

                        int techId = Cfg.Tech.GetBaseTech(lstTypes[i]);
                        // Row and column are 1-based. For example, i = 5 gives row 2, column 2.
                        item.Init(this, Cfg.Tech.GetTechData(techId), (i / 4) + 1, (i % 4) + 1);
                        item.Refresh();
                }

                int count = lstTypes.Count;
                // This always adds one row beyond the rows the items fill. For example, 8 types
                // give 2+1+0 = 3 rows, and 9 types give 2+1+1 = 4 rows, so heights of 666 and 888.
                int rowCount = count / 4 + 1 + (count % 4 == 0 ? 0 : 1);
                // Sizes ContentAll, the parent of the list's Content, and sets its width delta to
                // 0.
                MainContent.sizeDelta = new Vector2(0, (SpacingY * rowCount));
        }

        public void Refresh(P_ProduceItem info)
        {
                var pid = info.pid;
                var type = Cfg.Tech.GetTechType(pid);
                // FindItem returns the first item with a matching Ttype, or null, in which case
                // nothing is refreshed.
                var item = FindItem(type);
                if (item != null)
                {
                        item.Refresh();
                }
        }

        private _TechTreeItem FindItem(int techType)
        {
                var items = _listView._listItems;
                for (int i = 0; i < items.Count; i++)
                {
                        _TechTreeItem item = (_TechTreeItem)items[i];
                        if (item.Ttype == techType)
                                return item;
                }
                return null;
        }

        public void OnClickItem(_TechTreeItem item)
        {
                _tip.Show(item);
        }
}
