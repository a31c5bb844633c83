/*
 * Shows the current research entry of the tech center in one _TechProduceListItem. OnShow reads
 * the production team for _D_TechCenter._curBuildingPos and shows a free state when there is no
 * team or no slot at that position. OnCreate stores the team for position 6 and subscribes to
 * production time updates, which refresh the item from whatever _produce holds at that moment.
 * Because OnShow reassigns _produce, later updates follow the most recent lookup.
 */
using UnityEngine;
using UnityEngine.UI;

public class _TechCenterStudying
{
        public Transform transform { get; set; }
        private _TechProduceListItem _techItem;
        private TechProduceInfo _produce;
        public _TechCenterStudying(Transform trans)
        {
                transform = trans;
                _techItem = new _TechProduceListItem(transform.Find("TopInf"));
        }

        public void OnShow()
        {
                _produce = (TechProduceInfo)Uinfo.Instance.Produce.GetProduceTeam(_D_TechCenter._curBuildingPos);
                if (_produce == null)
                {
                        SetFree();
                        return;
                }
                var team = _produce.GetTeamByPos(_D_TechCenter._curBuildingPos);
                if (team == null)
                {
                        SetFree();
                        return;
                }
                _techItem.Refresh(_produce, team);
        }

        public void OnCreate()
        {
                _produce = (TechProduceInfo)Uinfo.Instance.Produce.GetProduceTeam(6);
                InitEvent();
        }

        private void InitEvent()
        {
                EventCenter.Instance.ProduceTimeUpdate.AddListener((ProduceType type, P_ProduceItem data) =>
                {
                        if (type == ProduceType.Tech && _produce != null)
                        {
                                var info = _produce.GetTeamByPos(_D_TechCenter._curBuildingPos);
                                if (info != null)
                                        _techItem.Refresh(_produce, info);
                        }
                });
        }

        private void SetFree()
        {
                // A fresh item with only used set to Free stands in for an empty slot. _produce
                // may still be null here when the team lookup failed.
                _techItem.Refresh(_produce, new P_ProduceItem() { used = ProduceState.Free });
        }
}
