/*
 * Shows a pop-up list of alliance rank rewards, with one row per rank key from ServerStateList's
 * season-end reward data. OnShow fetches that data once and caches it in dataInfo. Later shows
 * rebuild the list from the cache without asking again.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class _D_SW_SeasonAward : Dialog
{
    /// <summary>
    /// One reward row, with an icon, a rank label and five amount texts filled in the order member,
    /// commander1, commander2, goblin, general.
    /// </summary>
    class StateRankRewardItem : ListItem
    {
        Image _icon;
        Text _txtIndex;
        Text[] allText;

        public override void OnCreate()
        {
            _icon = transform.Find<Image>("Icon/Img_icon", true);
            _txtIndex = transform.Find<Text>("index", true);
            allText = new Text[]{
                transform.Find<Text>("member", true),
                transform.Find<Text>("commander1", true),
                transform.Find<Text>("commander2", true),
                transform.Find<Text>("goblin", true),
                transform.Find<Text>("general", true),
            };
        }

        public void Refresh(string rank, List<P_StateRankRewardInfo> data)
        {
            // Sorts the caller's list in place by ascending chief, so entry i fills the i-th of
            // the five amount texts.
            data.Sort((a, b) => a.chief - b.chief);
            _txtIndex.text = rank;
            bool haveIcon = false;
            for (int i = 0; i < data.Count; i++)
            {
                // Only the first parsed item of each reward is shown: its count fills the text
                // slot, and the first entry's item alone also sets the row icon.
                P_Item item = GlobalUtils.ParseItem(data[i].reward)[0];
                allText[i].text = item.Num.ToString();
                if (!haveIcon)
                {
                    _icon.sprite = Cfg.Item.GetItemIcon(item.Id);
                    haveIcon = true;
                }
            }
        }
    }

    ListView _listRewards;

    Dictionary<string, List<P_StateRankRewardInfo>> dataInfo;

    Text _txtTitle;
    Text _txtNote;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listRewards = ListView.Create<_D_SW_SeasonAward.StateRankRewardItem>(transform.Find("Main/ScrollView"));
    }

    protected override void OnCreate()
    {
        _txtTitle = transform.Find<Text>("Main/Text_title", true);
        _txtNote = transform.Find<Text>("Main/Text_note", true);

        _txtTitle.text = Lang.Get("联盟排行奖励");
        _txtNote.text = Lang.Get("排名先后可获得如下奖励");
    }

    public void OnShow()
    {
        if (dataInfo != null)
        {
            RefreshData();
        }
        else
        {
            Singleton<ServerStateList>.Instance.GetSeasonEndReward((data) =>
            {
                dataInfo = data;
                RefreshData();
            });
        }
    }

    void RefreshData()
    {
        // Rows follow the dictionary's enumeration order, and each key string is shown as that
        // row's rank label.
        _listRewards.Clear();
        foreach (var item in dataInfo)
        {
            _listRewards.AddItem<StateRankRewardItem>().Refresh(item.Key, item.Value);
        }
    }

}
