/*
 * Pops up a single reward. InitRef wires an AwardItem to the Icon0 cell. OnShow fills that cell
 * from an item id and count and stores a callback, and OnClose invokes the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_Act2114BestReward : Dialog
{
    private Button _okBtnOnce;
    private GameObject Content1;
    private AwardItem _awardItem;
    /// <summary>
    /// Set by OnShow and invoked from OnClose; a null callback is allowed.
    /// </summary>
    private System.Action _onClose;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        Content1 = transform.Find("Get1/Content1").gameObject;
        _okBtnOnce = transform.Find<Button>("Get1/Btns/OkBtn");
        // Caches the parts of the Icon0 cell so SetRewardIcon can fill them without further
        // lookups.
        var awardItem = new AwardItem();
        string chatItem1 = "Icon0";
        awardItem.Icon = Content1.transform.FindButton(chatItem1);
        awardItem.ImageIcon = awardItem.Icon.transform.Find<Image>("ImageIcon");
        awardItem.TextCount = awardItem.Icon.transform.FindText("TextCount");
        awardItem.TextName = awardItem.Icon.transform.FindText("TextName");
        awardItem.Sign = awardItem.Icon.transform.Find<Image>("Sign");
        awardItem._imageQua = awardItem.Icon.transform.Find<Image>("ImageQua");
        _awardItem = awardItem;
    }

    protected override void OnCreate()
    {
        _okBtnOnce.onClick.AddListener(Close);
    }
    
    public void OnShow(int itemId,int count,System.Action onClose)
    {
        _onClose = onClose;
        SetRewardIcon(itemId,count);
    }
    
    protected override void OnClose()
    {
        _onClose?.Invoke();
    }

    private void SetRewardIcon(int itemId, int count)
    {
        // A new item is built on each call, so the click handler below shows the reward from the
        // latest OnShow.
        P_Item reward=new P_Item();
        reward.id = itemId;
        reward.count = count;
        
        Color color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(reward.Id));
        _awardItem._imageQua.color = color;
        _awardItem.Sign.gameObject.SetActive(false);
        _awardItem.ImageIcon.sprite = Cfg.Item.GetItemIcon(reward.Id);

        _awardItem.TextCount.text = "x" + reward.Num.ToString();
        _awardItem.TextName.text = Cfg.Item.GetItemName(reward.Id);
        // Old listeners are dropped first, so a reused dialog opens the tip for the current reward
        // only.
        _awardItem.Icon.GetComponent<Button>().onClick.RemoveAllListeners();
        _awardItem.Icon.GetComponent<Button>().onClick.SetListener(() =>
        {
            DialogManager.Show<_D_ItemTip>().OnShow(reward.Id, reward.Num, _awardItem.Icon.transform.position);
        });
        _awardItem.Sign.gameObject.SetActive(false);
    }
}

/// <summary>
/// Plain holder for the UI parts of one reward cell, filled in by InitRef.
/// </summary>
public class AwardItem
{
    public Button Icon;
    public Image ImageIcon;
    public Text TextCount;
    public Text TextName;
    public Image Sign;
    public Image _imageQua;

}
