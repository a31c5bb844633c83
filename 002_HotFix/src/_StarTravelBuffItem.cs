/*
 * Wraps one of the three buff choice cards. SetBuff stores a P_ST_Buff built from the buff id, the
 * task position and the config type, and fills the icon, title and description. Clicking the card
 * sends that stored buff to StarTravelInfo.SelectBuff.
 */
using UnityEngine;
using UnityEngine.UI;

public class _StarTravelBuffItem
{
    private Transform _trans;
    private Text _txtTitle;
    private Image _imgIcon;
    private Text _txtDesc;
    private Button _btnSelect;
    private P_ST_Buff _buff;

    public _StarTravelBuffItem(Transform trans)
    {
        _trans = trans;
        _txtTitle = _trans.Find<JDText>("Title");
        _imgIcon = _trans.Find<Image>("Image/Image");
        _txtDesc = _trans.Find<JDText>("Text");
        _btnSelect = _trans.Find<Button>("Button");
        _btnSelect.onClick.AddListener(() =>
        {
            Singleton<StarTravelInfo>.Instance.SelectBuff(_buff);
        }
        );
    }

    public void SetBuff(int buffId, int pos)
    {
        var cfg = Cfg.StarTravel.GetBuffInfo(buffId);
        _buff =new P_ST_Buff { buffId = buffId, id = pos, type = cfg.type };

        // Type 100 icons load from hero/, type 101 from Equip/, and every other type from Skill/.
        if (_buff.type == 100)
        {
            _imgIcon.sprite = JDResources.Load<Sprite>("hero/"+cfg.icon);
        }
        else if(_buff.type == 101)
        {
            _imgIcon.sprite = JDResources.Load<Sprite>("Equip/" + cfg.icon);
        }
        else
        {
            _imgIcon.sprite = JDResources.Load<Sprite>("Skill/" + cfg.icon);
        }

        _txtTitle.text = cfg.name;
        _txtDesc.text = cfg.desc;
    }
}
