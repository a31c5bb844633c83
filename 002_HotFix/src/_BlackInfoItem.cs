/*
 * Renders one blocked user as a list row. OnCreate finds the head, name and remove controls once.
 * RefreshInfo stores the P_Block and fills in the league tag, level and name. The remove button
 * unblocks that stored entry and then reopens the blacklist dialog, which rebuilds the list.
 */
using UnityEngine.UI;

public class _BlackInfoItem : ListItem
{

    Image _head;
    Text _name;
    Button _remove;
    P_Block _info;
    public override void OnCreate()
    {

        _head = transform.Find<Image>("ImageIcon/Image_Head", true);
        _name = transform.Find<Text>("Text_name", true);
        _remove = transform.Find<Button>("Btn_remove", true);
        _remove.onClick.AddListener(delegate ()
        {
            Uinfo.Instance.BlackList.UnblockChatUid(_info, () => {
                DialogManager.GetInstanceOfDialog<_D_Blacklist>().OnShow();
                
            });
        });
    }
    public void RefreshInfo(P_Block info)
    {
        this._info = info;
        _name.text = string.Format(Lang.Get("<Color={0}>[{1}]</Color> Lv.{2} {3}"), _ColorConfig.GetLeagueColor(info.ustate), Singleton<ServerLeagueList>.Instance.GetLeagueName(info.ustate), info.ulevel, info.uname);
        _head.sprite = Cfg.Role.GetHeadIcon(info.uphoto, 0);
    }
}
