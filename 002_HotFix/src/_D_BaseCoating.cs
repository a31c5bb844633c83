/*
 * Lists the player's base coatings. OnShow rebuilds the list from CoatingInfo's show_coating_info,
 * adding one _CoatingItem per entry with a positive id. When no listed entry has id 100 or 101, it
 * appends an exchange row for coating 100. OnCreate subscribes OnShow to CoatingChange, so the
 * list is rebuilt each time that event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_BaseCoating : Dialog
{
    private Text _txtBaseName;

    private ListView _listView;

    protected override void InitRef()
    {
        _txtBaseName = transform.Find<Text>("Main/Bg/Text_Title");
        _listView = ListView.Create<_CoatingItem>(transform.Find("Main/Scroll View"));
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        EventCenter.Instance.CoatingChange.AddListener(OnShow);
    }


    public void OnShow()
    {
        // Sets a per-user PlayerPrefs flag, keyed by uid plus a fixed suffix, to 1 on every open.
        PlayerPrefs.SetInt(User.Uid + "coatingGuide", 1);
        _txtBaseName.text = Lang.Get("基地装扮");
        var hasFreeCoating = false;
        // Clearing first means each rebuild replaces the rows instead of adding to them.
        _listView.Clear();
        var TotabarList = ListPool<string>.Get();
        var list = Singleton<CoatingInfo>.Instance.Coating.show_coating_info;
        for (var i = 0; i < list.Count; i++)
        {
            var data = list[i];
            // Entries with id 0 or less get no row.
            if (data.coating_id > 0)
            {
                if (!hasFreeCoating)
                {
                    if (data.coating_id == 100 || data.coating_id == 101)
                    {
                        hasFreeCoating = true;
                    }
                }
                _listView.AddItem<_CoatingItem>().Refresh(data);
                var baseName = Cfg.Coating.GetData(data.coating_id).display;
                TotabarList.Add(baseName);
            }
        }

        // Coating 100 gets an exchange row through RefreshFreeCoating when neither 100 nor 101 was
        // listed.
        if (!hasFreeCoating)
        {
            _listView.AddItem<_CoatingItem>().RefreshFreeCoating(100);
            var baseName = Cfg.Coating.GetData(100).display;
            TotabarList.Add(baseName);
        }
  
        ListPool<string>.Release(TotabarList);
    }
}
