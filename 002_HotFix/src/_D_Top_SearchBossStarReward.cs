/*
 * Shows the reward for a rebel star goal and lets the player claim it. OnShow displays the first
 * item of the reward string with its quality colour and count, and the claim button, enabled only
 * when canGet is true, hands the reward's gid and star count to the caller's callback and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_SearchBossStarReward : Dialog
{
    private UnityEngine.UI.Text _textTitle;
    private UnityEngine.UI.Text _textItemName;
    private UnityEngine.UI.Text _textItemCount;
    private UnityEngine.UI.Button _btnSearch;

    private UnityEngine.UI.Image _iconItem;
    private UnityEngine.UI.Image _iconItemQua;

    private P_RebelStarReward _rewardData;
    private UnityEngine.UI.Button _closeBtn;
    private System.Action<int, int> _callback;

    
    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _textTitle = transform.FindText("Title");
        _textItemName = transform.FindText("Equip/equipName");
        _btnSearch = transform.FindButton("Btn");
        _iconItem = transform.FindImage("Equip/Icon/Icon");
        _iconItemQua = transform.FindImage("Equip/Icon/Qua");
        _textItemCount = transform.FindText("Equip/Icon/Count");
        _closeBtn = transform.Find<UnityEngine.UI.Button>("CloseButton", true);
    }

    protected override void OnCreate()
    {
        _btnSearch.onClick.AddListener(() =>
        {
            Game.Instance.AudioManager.PlaySound(AudioType.DialogRewardButton);

            // Without reward data or a callback, the click only plays the sound and the dialog
            // stays open.
            if (_rewardData != null && _callback != null)
            {
                _callback(_rewardData.gid, _rewardData.star_count);
                this.Close();
            }
        });
        _closeBtn.onClick.AddListener(Close);
    }

    public void OnShow(P_RebelStarReward rewardData, bool canGet, System.Action<int, int> callback = null)
    {
        _rewardData = rewardData;

        // Only the first parsed item is displayed; indexing 0 needs the reward string to parse to
        // at least one item.
        P_Item item = GlobalUtils.ParseItem(rewardData.reward)[0];
        int itemId = item.id;
        string countStr = GLobal.NumFormat(item.count);
        int quaLv = Cfg.Item.GetItemQua(itemId);

        _iconItem.sprite = Cfg.Item.GetItemIcon(itemId);
        _iconItemQua.color = _ColorConfig.GetQuaColorHSV(quaLv);
        _textItemCount.text = countStr;
        _textItemName.text = string.Format(Lang.Get("恭喜获得:<Color={0}>{1}x{2}</Color>"), _ColorConfig.GetQuaColorText(quaLv), Cfg.Item.GetItemName(itemId), countStr);
        _textTitle.text = Lang.Get("回收战利品");
        _btnSearch.image.color = _ColorConfig.ButtonGreen;
        // The button keeps its green colour even when canGet disables it.
        _btnSearch.interactable = canGet;


        // With no callback passed, the claim button does nothing beyond the sound.
        _callback = callback;
    }
}
