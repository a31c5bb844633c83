/*
 * Blacklist dialog. OnShow rebuilds the list with one _BlackInfoItem per entry from Uinfo's
 * blacklist and shows the blocking limit for the player's level. Removing an entry from a row
 * calls OnShow again.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class _D_Blacklist : Dialog
{
    private ListView _list;

    private List<P_Block> _infos;
    private Button _btnOk;
    private Text _title;
    protected override void InitRef()
    {
        _btnOk = transform.Find<Button>("Main/Btn_ok", true);
        _title = transform.Find<Text>("Main/TextTitle", true);
    }

    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate()
    {
        _list = ListView.Create<_BlackInfoItem>(transform.Find("Main/ScrollView"));
        _btnOk.onClick.AddListener(() => { Close(); });
    }
    public void OnShow()
    {
        _list.Clear();
        _infos = Uinfo.Instance.BlackList.GetBlackList();
        int lv = Uinfo.Instance.Player.Info.ulevel;
        _title.text = string.Format(Lang.Get("指挥官等级{0}级可添加黑名单人数为{1}人"), lv, GetLvBlockNum(lv));
        for (int i = 0; i < _infos.Count; ++i)
        {
            _list.AddItem<_BlackInfoItem>().RefreshInfo(_infos[i]);
        }
    }

    int GetLvBlockNum(int lv)
    {
        int[] lvLimit = { 30, 32, 34, 36, 40, 50, 60, 61 };
        int[] numLimit = { 2, 3, 4, 5, 10, 20, 50, 100 };

        // Scans thresholds from the highest down and returns the limit of the first one reached.
        // Level 45 stops at 40 and gives 10, level 61 and up gives 100, and below 30 the default
        // is 2.
        for (int i = lvLimit.Length - 1; i >= 0; i--)
        {
            if (lv >= lvLimit[i])
            {
                return numLimit[i];
            }
        }
        return 2;
    }

}
