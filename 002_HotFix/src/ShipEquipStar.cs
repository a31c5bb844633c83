/*
 * Shows a star rating by turning on the first N of the four child objects cached in Awake, with N
 * looked up from a hid in Refresh or passed straight to SetStarNum; a count of zero also hides the
 * background image.
 */
using UnityEngine;
using UnityEngine.UI;




public class ShipEquipStar : JDBehaviour
{

    private Image _bg;
    private GameObject[] _stars;


    public override void Awake()
    {
        base.Awake();
        _stars = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            _stars[i] = transform.GetChild(i).gameObject;
        }
        _bg = this.transform.GetComponent<Image>();
    }

    public void Refresh(int hid)
    {
        SetStarNum(Cfg.EquipEnhance.GetStarByHid(hid));
    }
    public void SetStarNum(int starNum)
    {
        for (int i = 0; i < _stars.Length; i++)
        {
            _stars[i].SetActive(i < starNum);
        }
        if (_bg != null)
        {
            _bg.gameObject.SetActive(starNum != 0);
        }
    }
}
