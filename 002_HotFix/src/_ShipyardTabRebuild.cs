
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rebuild tab banner showing how many senior base rebuilds remain.
/// </summary>
public class _ShipyardTabRebuild : BindTransform
{
    private Text _textTimes;

    
    public _ShipyardTabRebuild(Transform trans) : base(trans)
    {
        _textTimes = transform.Find<Text>("Banner/Text_times", true);

        
        
        SetListerner();
     }

    private void SetListerner()
    {
        EventCenter.Instance.BaseMoveByAtk.AddListener(RefreshUi);
        // Only the building at position 30 finishing construction changes the rebuild count shown
        // here.
        EventCenter.Instance.ConstructingFinish.AddListener((teamInfo) =>
        {
            if (teamInfo.building_pos == 30)
                RefreshUi();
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
