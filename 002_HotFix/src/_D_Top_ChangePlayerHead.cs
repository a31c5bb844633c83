/*
 * Lets the player choose an avatar from six default heads and the captains they own. Head ids are
 * stored as the selection plus 10000: OnShow subtracts 10000 to get _cid, OnSelectCaptain changes
 * _cid and re-marks every item, and the OK button adds 10000 back and sends a change only if the
 * head differs. OnClose clears the list, so each OnShow rebuilds it from scratch.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_ChangePlayerHead : Dialog
{
    private int _cid;
    private ListView      _headList;
    private Button        _btnOk;

    public override DialogDestroyPattern DestroyPattern => DialogDestroyPattern.Delay;

    protected override void InitRef()
    {
        _headList = ListView.Create<_SelectCaptainItem>(transform.Find("Main/Main/Scroll View"));
        _btnOk      = transform.Find<Button>("Main/Button/Button");
    }

    public override bool IsFullScreen() => false;

    protected override void OnCreate()
    {
        _btnOk.onClick.AddListener(() =>
        {
            // Example: selecting 25 gives head 10025. If that already matches the current photo,
            // the dialog closes without a request.
            var head = _cid + 10000;
            if (head == Uinfo.Instance.Player.Info.uphoto)
            {
                Close();
                return;
            }

            Uinfo.Instance.Player.ChangeHead(head,
                                             () =>
                                             {
                                                 Close();
                                                 MessageManager.Show(Lang.Get("更换指挥官形象成功"));
                                             });
        });
    }

    public void OnShow()
    {
        _cid = Uinfo.Instance.Player.Info.uphoto - 10000;
        // Captains are ordered by quality, then by level, both highest first.
        var myCaptains = MainContext.GetModule<CaptainInfo>().CaptainDic.Values
                                    .OrderByDescending(a => a.qua)
                                    .ThenByDescending(a => a.captain_lv);

        //默认头像
        for (var i = 0; i < 6; i++)
        {
            _headList.AddItem<_SelectCaptainItem>().RefreshDefaultHead(i, _cid,OnSelectCaptain);
        }

        foreach (var captain in myCaptains)
        {
            _headList.AddItem<_SelectCaptainItem>()
                .Refresh(captain.captain_id,_cid, 1,OnSelectCaptain, false);
        }

        //3个一行,使布局靠左
        var lastRowCount = _headList._listItems.Count % 3;
        if (lastRowCount > 0)
        {
            for (var i = 0; i < 3-lastRowCount; i++)
            {
                _headList.AddItem<_SelectCaptainItem>().RefreshBlank();
            }
        }
    }

    private void OnSelectCaptain(int selectId)
    {
        Game.Instance.AudioManager.PlaySound(AudioType.CommonButton, 84);
        _cid = selectId;
        for (int i = 0, count = _headList._listItems.Count; i < count; i++)
        {
            ((_SelectCaptainItem)_headList._listItems[i]).OnSelectCaptain(selectId);
        }
    }

    protected override void OnClose()
    {
        // Reset together with the list so the next OnShow starts from the stored photo.
        _cid = 0;
        _headList.Clear();
    }
}
