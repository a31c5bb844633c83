/*
 * Draws one entry in the captain group list: its title, attribute text, up to five captain
 * portraits, and a button that opens the group detail dialog with the stored data. Refresh fills
 * the fixed portrait slots from CaptainList, hides unused slots and sets grid spacing by the
 * captain count. SetCaptain draws each slot from captain config and from the player's owned
 * captains in CaptainInfo.
 */
using UnityEngine.UI;
using UnityEngine;

public class CaptainGroupItem : ListItem
{
    Text _tittle;
    Transform[] _captains;
    Button _button;
    Text _descText;
    GridLayoutGroup _grid;

    CaptainGroupItemData _data;

    GameObject _tipGo;

    public override void OnCreate()
    {
        _tittle = transform.Find<Text>("TextTittle");
        _button = transform.Find<Button>("Button");
        _descText = transform.Find<Text>("TextAttr");
        // The slot count is fixed at five, and Refresh loops over these slots, so captains after
        // the fifth in CaptainList are not drawn.
        _captains = new Transform[]
        {
            transform.Find("CaptainGrid/hero_01"),
            transform.Find("CaptainGrid/hero_02"),
            transform.Find("CaptainGrid/hero_03"),
            transform.Find("CaptainGrid/hero_04"),
            transform.Find("CaptainGrid/hero_05")
        };
        _grid = transform.Find<GridLayoutGroup>("CaptainGrid");
        _tipGo = transform.Find("Button/Tip").gameObject;
        _button.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            DialogManager.Show<_D_CaptainGroupDetail>().OnShow(_data);
        });
    }

    public void Refresh(CaptainGroupItemData data)
    {
        _data = data;
        _tittle.text = data.Name;
        _descText.text = data.AtrrDesc;

        // The tip marker under the button follows the group's IsAvailable result.
        _tipGo.SetActive(data.IsAvailable());

        var count = data.CaptainList.Count;
        for (int i = 0; i < _captains.Length; i++)
        {
            if (i < count)
            {
                _captains[i].gameObject.SetActive(true);
                SetCaptain(_captains[i], data.CaptainList[i]);
            }
            else
            {
                _captains[i].gameObject.SetActive(false);
            }
        }
        // Spacing shrinks as more portraits are shown: 3 gives 32, 4 gives 0, 5 gives -20, and any
        // other count falls back to 32.
        switch (count)
        {
            case 3:
                _grid.spacing = new Vector2(32, 0);
                break;
            case 4:
                _grid.spacing = new Vector2(0, 0);
                break;
            case 5:
                _grid.spacing = new Vector2(-20, 0);
                break;
            default:
                _grid.spacing = new Vector2(32, 0);
                break;
        }
    }

    void SetCaptain(Transform trans, int cid)
    {
        var image = trans.Find<Image>("Img_icon");
        var quaImage = trans.Find<Image>("ImageQua");
        var name = trans.Find<Text>("Text_name");
        var tip = trans.Find("Obj_notHave").gameObject;
        var hide = trans.Find("Obj_hide").gameObject;

        var cfg = Cfg.Captain.GetCaptainData(cid);
        // A hidden captain gets a placeholder sprite and a masked name. Both the quality frame and
        // the not-owned marker are turned off, and only the hide overlay shows.
        if (cfg.IsHide)
        {
            image.sprite = JDResources.Load<Sprite>("hero/hero_00");
            name.text = "??????";
            hide.SetActive(true);
            tip.SetActive(false);
            quaImage.gameObject.SetActive(false);
        }
        else
        {
            hide.SetActive(false);
            image.sprite = Cfg.Captain.GetCaptainPhoto(cid);
            name.text = Cfg.Captain.GetCaptainName(cid);
            // An owned captain's frame and name are coloured by its current quality from
            // CaptainDic. A captain the player does not own shows the not-owned marker and takes
            // its name colour from its maximum configured quality.
            if (Singleton<CaptainInfo>.Instance.HaveCaptain(cid))
            {
                quaImage.gameObject.SetActive(true);
                tip.SetActive(false);

                var info = Singleton<CaptainInfo>.Instance.CaptainDic[cid];
                quaImage.color = _ColorConfig.GetQuaColorHSV(info.qua);
                name.color = _ColorConfig.GetQuaColor(info.qua);
            }
            else
            {
                quaImage.gameObject.SetActive(false);
                tip.SetActive(true);//  这里显示是没有 
                name.color = _ColorConfig.GetQuaColor(Cfg.Captain.GetCaptainQuaMax(cid));
            }
        }

        // The portrait click opens the preview for this cid, including for hidden captains.
        image.GetComponent<Button>().onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            DialogManager.Show<_D_CaptainPreview>().OnShow(cid);
        });
    }
}
