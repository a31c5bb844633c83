
/*
 * Shows the senior base rebuild count from Uinfo in a banner text. The constructor only finds the
 * text and subscribes, so the text is first filled by Refresh or by an event. It is redrawn when
 * the base is moved by an attack, when construction at building position 30 finishes, or when
 * Refresh is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ShipyardTabRebuild : BindTransform
{
    private Text _textTimes;
    private System.Action<P_BuildingTeamInfo> _onConstructingFinish;

    
    public _ShipyardTabRebuild(Transform trans) : base(trans)
    {
        _textTimes = transform.Find<Text>("Banner/Text_times", true);

        
        
        SetListerner();
     }

    private void SetListerner()
    {
        EventCenter.Instance.BaseMoveByAtk.AddListener(RefreshUi);
        // The lambda is stored in a field so the same delegate instance can be passed to
        // RemoveListener on destroy.
        _onConstructingFinish = (teamInfo) =>
        {
            if (teamInfo.building_pos == 30)
                RefreshUi();
        };
        EventCenter.Instance.ConstructingFinish.AddListener(_onConstructingFinish);
        // Both listeners are removed when the tab's object is destroyed.
        JDBehaviourManager.RegisterOnDestroy(transform.gameObject, go =>
        {
            EventCenter.Instance.BaseMoveByAtk.RemoveListener(RefreshUi);
            EventCenter.Instance.ConstructingFinish.RemoveListener(_onConstructingFinish);
        });
        
    }

   public void Refresh()
   {
       RefreshUi();
   }

    private void RefreshUi()
    {
       var times = Uinfo.Instance.BaseRebuild.Info.senior_rebuild_count;
       _textTimes.text = string.Format(Lang.Get("高级重建基地次数：{0}"), times);
    }
}
