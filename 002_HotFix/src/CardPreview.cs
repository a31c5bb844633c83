/*
 * Shows one remain card in a list: Refresh fills icon, quality color and name for an id, and
 * clicking the background opens a preview dialog for that id.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CardPreview : ListItem
{
    Image _img;
    Image _qua;
    Text _name;
    Image _tag;
    Button _detail;

    int _mtid;

    public override void OnCreate()
    {
        _img = transform.Find<Image>("Img_icon");
        _qua = transform.Find<Image>("Img_qua");
        _tag = transform.Find<Image>("Tag");
        _name = transform.Find<Text>("Text_name");
        _detail = transform.Find<Button>("Img_bg");
        // The handler reads _mtid at click time, so it previews the id from the latest Refresh
        // call.
        _detail.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_RemainsPreview>().OnShow(_mtid);
        });
    }

    public void Refresh(int mtid)
    {
        _mtid = mtid;
        ItemForShow item = ItemForShow.Create(600, _mtid, -1);
        _img.sprite = item.GetIcon();
        _qua.color = _ColorConfig.GetQuaColorHSV(item.GetQua());
        _name.text = item.GetName();

        bool hasRemain = Singleton<RemainsInfo>.Instance.HasRemain(_mtid);
        _tag.gameObject.SetActive(hasRemain);
    }
}
