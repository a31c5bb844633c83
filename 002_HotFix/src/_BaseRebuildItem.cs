/*
 * Shows one reward's icon and formatted count, and sets the item's button so that a click shows
 * the tip for that reward's id and count.
 */
using UnityEngine;
using UnityEngine.UI;

public class _BaseRebuildItem : ListItem
{
    private Text _nameText;
    private Image _iconImg;
    public override void OnCreate()
    {
        _nameText = transform.Find<Text>("Text");
        _iconImg = transform.Find<Image>("Image");
    }

    public void Refresh(RewardItem data)
    {
        _nameText.text = GLobal.NumFormat(data.count);
        _iconImg.sprite = Cfg.Item.GetItemIcon(data.id);

        //点击感叹号 查提示
        UguiExtension.SetListener(transform.GetComponent<Button>().onClick, delegate
        {
            ItemHelper.ShowTip(data.id, data.count, transform);
        });

     
    }
}
