/*
 * Dialog that lists reward rows. OnShow clones a row template once per P_Item5, attaches an
 * ActRewardItem to it, initialises and fills it, and keeps the items for Close. Close removes the
 * rows and their icons before closing the dialog, and relies on OnShow having filled the item
 * array.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ActRewardList : Dialog
{
    private Text _rewardTitle;
    private Transform _parent;
    private ScrollRect _scroll;
    private GameObject _itemPfb;
    private ActRewardItem[] _itemModels;
    protected override void InitRef()
    {
        _rewardTitle = transform.FindText("Content/TitleText");
        _scroll = transform.Find("Content/Scroll View").GetComponent<ScrollRect>();
        _parent = transform.Find("Content/Scroll View/Viewport/Content");
        _itemPfb = transform.Find("Content/ListItemModel").gameObject;
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public void OnShow(List<P_Item5> rewardList, string titleName)
    {
        // A vertical normalized position of 1 is the top, so each showing starts scrolled up.
        _scroll.verticalNormalizedPosition = 1f;
        _rewardTitle.text = titleName;
        _itemModels = new ActRewardItem[rewardList.Count];
        for (var i = 0; i < rewardList.Count; i++)
        {
            var obj = Instantiate(_itemPfb,_parent);
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);
            _itemModels[i] = obj.AddBehaviour<ActRewardItem>();
            _itemModels[i].OnCreate();
            _itemModels[i].Refresh(rewardList[i]);
        }
    }

    public override void Close()
    {
        for (var i = 0; i < _parent.childCount; i++)
        {
            Destroy(_parent.GetChild(i).gameObject);
        }
        // The rows destroyed above are only removed at the end of the frame, so their
        // ActRewardItem components can still be closed here.
        for (var i = 0; i < _itemModels.Length; i++)
        {
            _itemModels[i].Close();
        }
        base.Close();
    }

    protected override void OnCreate()
    {
       
    }
}
