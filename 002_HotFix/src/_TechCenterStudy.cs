/*
 * Fills the tech research list for the building at _D_TechCenter._curBuildingPos and uses DOTween
 * to scroll the tech under research into view. Refresh rebuilds the list from TechInfo's unlocked
 * techs in sorted order, skipping those the tech production team reports as not free. Move turns
 * the current tech's 1-based row into a content Y offset. That offset is capped by GetEndPos, the
 * farthest scroll that still fills the viewport. OnCreate adds a listener that scrolls back to the
 * top when tech production starts.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _TechCenterStudy
{
        public Transform transform { get; private set; }
        private ListView _listView;
        private GameObject _freePage;
        private RectTransform _content;
        private RectTransform _view;
        private int _cardHeight = 160;
        public _TechCenterStudy(Transform trans)
        {
                transform = trans;
                var scroll = transform.Find<ScrollRect>("Scroll View");
                _content = transform.Find<RectTransform>("Scroll View/Viewport/Content");
                _view = transform.Find<RectTransform>("Scroll View/Viewport");
                _listView = ListView.Create<_TechListItem>(scroll, _content);
                _freePage = transform.Find("Free_page").gameObject;
        }

        public void OnCreate()
        {
                EventCenter.Instance.ProduceStart.AddListener((ProduceType type, P_ProduceItem item) =>
                {
                        if (type == ProduceType.Tech)
                        {
                                _content.DOLocalMoveY(0, 0.5f);
                        }
                });
        }

        public void Refresh()
        {
                var isIn = false;
                var index = 0;
                var currTid = 0;
                // currTid stays 0 when no research mark exists, so no row can match and no
                // auto-scroll happens.
                var studying = SingletonMark.TryGetMark<M_TechResearch>();
                if (studying != null)
                        currTid = studying._tid;

                _listView.Clear();
                var pos = _D_TechCenter._curBuildingPos;
                var techlist = Singleton<TechInfo>.Instance.GetUnlockTechByPos(pos);
                Singleton<TechInfo>.Instance.SortTechList(techlist);
                var info = (TechProduceInfo)Singleton<ProduceManager>.Instance.GetCurrntBaseTeam(6);

                for (int i = 0; i < techlist.Count; i++)
                {
                        var tech = techlist[i];
                        if (info.IsNotFree(tech.tid))
                                continue;

                        // index counts shown rows up to and including the matching one, because it
                        // is incremented before isIn is set. Skipped techs are not counted, so
                        // index is the 1-based visible row of the current tech.
                        if (isIn == false)
                                index++;

                        if (tech.tid == currTid)
                                isIn = true;
                        _listView.AddItem<_TechListItem>().Refresh(tech);
                }

                _freePage.SetActive(_listView._listItems.Count == 0);

                if (isIn)
                        Move(index);
        }

        private void Move(int pos)
        {
                int space = 15;
                // The target row is placed two cards below the top. Rows 1 and 2 scroll to 0. For
                // pos 5, index is 3, so y = 3*160 + 2*15 + 20 = 530, then capped by GetEndPos.
                var index = pos - 2;
                if (index <= 0)
                {
                        _content.DOLocalMoveY(0, 0.5f);
                }
                else
                {
                        float y = (index * _cardHeight + (index - 1) * space) + 20;
                        if (y > GetEndPos())
                                y = GetEndPos();

                        _content.DOLocalMoveY(y, 0.5f);
                }
        }

        private float GetEndPos()
        {
                int itemCount = _listView._listItems.Count;
                float pivotY = _content.pivot.y;
                int spacing = 15;
                // This simplifies to itemCount*175*pivotY minus the viewport height. For example,
                // 10 items with pivot 1 and a 600-high view give 1750 - 600 = 1150. Lists shorter
                // than the view give 0.
                float y = itemCount * (_cardHeight + spacing) * (pivotY - 1) + itemCount * (_cardHeight + spacing) - _view.rect.height;
                if (y < 0)
                        y = 0;

                return y;
        }
}
