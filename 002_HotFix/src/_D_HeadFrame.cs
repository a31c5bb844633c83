/*
 * A windowed dialog that lists every configured head frame, plus the starting frame 0, as HeadItem
 * rows. OnShow first asks the server for head-frame info when the bag holds item 13014, and
 * otherwise rebuilds straight from the cached PlayerInfo data. Each row receives this dialog and
 * RefreshHeadFrames as its callback, so claiming or wearing rebuilds the whole list. The HeadFrame
 * event likewise re-runs OnShow while the dialog is showing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_HeadFrame : Dialog
{
    private ListView _listView;
    private int _endTs;
    private Button _closeBtn;

    protected override void InitRef()
    {
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _listView = ListView.Create<HeadItem>(transform.Find("Content/Scroll View"));
        _closeBtn = transform.Find<Button>("CloseButton");
        // Registered once at creation; events arriving while the dialog is hidden are ignored.
        EventCenter.Instance.HeadFrame.AddListener(() =>
        {
            if (IsShowing)
                OnShow();
        });

        _closeBtn.onClick.AddListener(Close);
    }
    
    public void OnShow()
    {
        if (Uinfo.Instance.Bag.GetItemCount(13014) > 0)
        {
            Uinfo.Instance.Player.GetHeadFrameInfo(() =>
            {
                RefreshHeadFrames();
            });
        }
        else
        {
            RefreshHeadFrames();
        }
    }

    public void RefreshHeadFrames()
    {
        _listView.Clear();
        List<int> characterList = Cfg.Item.HeadFrame;
        // The Contains check keeps frame 0 at the front at most once, even when this runs
        // repeatedly on a list that already has it.
        if (!characterList.Contains(0))
        {
            characterList.Insert(0, 0);
        }
        List<P_HeadFrame> playerHeadFrames = Singleton<PlayerInfo>.Instance.HeadFrameInfo.photo_frame_list;
        List<P_FrameMission> playerMission = Singleton<PlayerInfo>.Instance.HeadFrameInfo.mission_list;
        for (int i = 0; i < characterList.Count; i++)
        {
            var itemId = characterList[i];
            // Find gives null when the player has no record; a null frame locks a nonzero id, and
            // a null mission means nothing to claim.
            var frame = playerHeadFrames.Find(f => f.photo_frame_id == itemId);
            var mission = playerMission.Find(f => f.photo_frame_id == itemId);
            var item = _listView.AddItem<HeadItem>();
            item.Refresh(frame, mission, itemId,this, RefreshHeadFrames);
        }
    }
}
