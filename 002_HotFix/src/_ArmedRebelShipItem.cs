/*
 * Wraps an existing transform as one enemy-ship slot, without being a list item. The constructor
 * finds the children and hooks the click. `Refresh` fills the slot from a dungeon monster config,
 * or shows it as free when given null. A click opens a tips dialog for the monster stored in
 * `_data`.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 武装敌人船只Item
/// </summary>
public class _ArmedRebelShipItem
{
    public Transform transform { get; private set; }

    private JDText _textShipName;
    private Image _imgShipType;
    private Image _imgShipIcon;
    private Image _imgBg;
    private Button _btnClick;
    private GameObject _objFree;

    private cfg_dungeon_monst _data;

    public _ArmedRebelShipItem(Transform trans)
    {
        transform = trans;
        _btnClick = transform.FindButton("ship");
        _textShipName = transform.Find<JDText>("ship/Name");
        _imgShipType = transform.Find<Image>("ship/TypeIcon");
        _imgShipIcon = transform.Find<Image>("ship/Ship");
        _imgBg = transform.Find<Image>("ship/Bg");
        _objFree = transform.Find("Free").gameObject;

        _btnClick.onClick.AddListener(() =>
        {
            // Guards against a click before any non-null `Refresh`.
            if (_data == null)
                return;

            DialogManager.Show<_D_Top_ArmedEnemyTips>().OnShow(_data);
        });
    }

    /// <summary>
    /// 刷新（传null-显示空位）
    /// </summary>
    /// <param name="data"></param>
    public void Refresh(cfg_dungeon_monst data)
    {
        // A null entry hides the ship button and shows the free marker. The earlier `_data` is
        // left in place, but the button that reads it is hidden.
        if (data == null)
        {
            _btnClick.gameObject.SetActive(false);
            _objFree.SetActive(true);
            return;
        }

        _btnClick.gameObject.SetActive(true);
        _objFree.SetActive(false);

        _data = data;

        _textShipName.text = _data.name;
        // The name uses the plain quality colour, while the background uses the HSV quality
        // colour.
        _textShipName.color = _ColorConfig.GetQuaColor(_data.qua);
        _imgBg.color = _ColorConfig.GetQuaColorHSV(_data.qua);

        _imgShipType.sprite = Cfg.Ship.GetShipTypeIcon(_data.type);
        _imgShipIcon.sprite = Cfg.Ship.GetShipIcon(data.ship_id);
    }
}
