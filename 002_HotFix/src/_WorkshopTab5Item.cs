/*
 * Draws one workshop grid cell as either an empty slot or an item with icon, quality color and
 * count. Each Refresh overload activates one child and hides the other, so the caller picks the
 * state by choosing the overload.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class _WorkshopTab5Item : ListItem
{
    private Transform _emptyTran;
    private Transform _propTran;
    private Image _iconImg;
    private Text _nameText;
    private Image _quaImg;   
    private Button _btn;
    public override void OnCreate()
    {
        _emptyTran = transform.Find("Empty");
        _propTran = transform.Find("Prop");
        _iconImg = _propTran.Find<Image>("ImageIcon", true);
        _quaImg = _propTran.Find<Image>("ImageQua", true);
        _nameText = _propTran.Find<Text>("CountText", true);
        _btn = _propTran.GetComponent<Button>();
    }

    public void Refresh(int itemId)
    {
        _emptyTran.gameObject.SetActive(false);
        _propTran.gameObject.SetActive(true);
        int qua = Cfg.Item.GetItemQua(itemId);
        _nameText.text = string.Format("x{0}", Singleton<BagInfo>.Instance.GetItemCount(itemId));
        _iconImg.sprite = Cfg.Item.GetItemIcon(itemId);
        _quaImg.color = _ColorConfig.GetQuaColorHSV(qua);
        // A click plays UI sound 71 and opens the graph dialog for this itemId.
        UguiExtension.SetListener(_btn.onClick, () =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 71);
            DialogManager.Show<_D_WorkshopGraph>().Show(itemId);
        });
    }

    public void Refresh()
    {

        // While Prop is inactive its button takes no clicks, so the previous item's handler cannot
        // fire.
        _emptyTran.gameObject.SetActive(true);
        _propTran.gameObject.SetActive(false);
    }
}
