/*
 * Shows one ship card in the collection grid, filled from a battle ship config row plus the
 * player's ship and bag data. Unowned ships show a lock and their fragment count against the
 * amount needed. Owned ships show star progress and a reward button after full star, and their
 * lock shakes while a collection point waits. A click either opens the way-to-get dialog or claims
 * the point and broadcasts ShipCollectAddPoint with this card. The enclosing _ShipCollectItem uses
 * that card as the start of its fly effect.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class _ShipCollectModel : ListItem
{
    // 场景节点
    private GameObject _objLock;
    private RectTransform _transLock;
    private Button _btnShow;
    private Image _imgQua;
    private Image _imgIcon;
    private Image _imgType;
    private Text _txtName;
    //航母的图片部分
    private GameObject _partGo;
    Image _icon;
    Text _countText;
    //战机的图片部分
    GameObject _chipObj;
    Image _chipIcon;
    Text _chipCollectNum;
    Image _chipQua;

    // 航母满星领奖
    private UnityEngine.UI.Button _rewardButton;

    private Tween _tween;

    public override void OnCreate()
    {
        _objLock = transform.Find("Mask_Lock").gameObject;
        _transLock = transform.Find<RectTransform>("Mask_Lock/ImageLock");
        _btnShow = transform.Find<Button>("AirShip");
        _imgQua = transform.Find<Image>("AirShip/Image");
        _imgIcon = transform.Find<Image>("AirShip/ImageIcon");
        _txtName = transform.Find<Text>("AirShip/TextName");
        _imgType = transform.Find<Image>("AirShip/ImageType");
        _partGo = transform.Find("AirShip/PartGo").gameObject;
        _icon = _partGo.transform.Find<Image>("Icon");
        _countText = _partGo.transform.Find<Text>("Text");
        _chipObj = transform.Find("AirShip/PartGo").gameObject;
        _chipIcon =  transform.Find<Image>("AirShip/PartGo/Icon");
        _chipCollectNum = transform.Find<Text>("AirShip/PartGo/Text");
        _chipQua = transform.Find<Image>("AirShip/PartGo/qua");

        _rewardButton = transform.Find<Button>("Mask_Gift");
    }

    public void OnShow(cfg_battle_ship data)
    {
        P_ShipInfo shipIfno = ShipYardInfo.Instance.FindShip(data.ship_id);
        // Owned ships are coloured by their own quality, others by the config quality.
        var lockQua = shipIfno != null ? shipIfno.qua : data.qua;
        Color color = _ColorConfig.GetQuaColorHSV(lockQua);
        _imgQua.color = color;
        _imgIcon.sprite = Cfg.Ship.GetShipIcon(data.ship_id);
        _txtName.color = _ColorConfig.GetQuaColor(lockQua);
        _imgType.sprite = Cfg.Ship.GetShipTypeNewIcon(data.type);
        int itemId = Cfg.Ship.GetPlayerShipData(data.ship_id).itemid;
        long num = BagInfo.Instance.GetItemCount(itemId);
        // The suffix appears only for an owned ship with star upgrades enabled and a nonzero star
        // level; star_lv 2 appends +2 to the name.
        _txtName.text = (shipIfno!=null&&shipIfno.disable_update_star!=1) && shipIfno.star_lv != 0 ? string.Format("{0} +{1}", data.name, shipIfno.star_lv) : data.name;
        if(shipIfno==null)
        {
            _partGo.SetActive(true);
            _objLock.SetActive(true);
            // Shared node with _partGo, so this must keep the part that was just shown visible.
            _chipObj.gameObject.SetActive(true);
            _rewardButton.gameObject.SetActive(false);
            int maxNum = Cfg.Ship.GetPlayerShipData(data.ship_id).itemno;
            _icon.sprite = Cfg.Item.GetItemIcon(Cfg.Ship.GetPlayerShipData(data.ship_id).itemid);
            // Fragment item count in the bag against itemno, the amount given in the player ship
            // config.
            _countText.text= "<Color=#00ff00>" + num + "</Color>"+"/"+maxNum;
        }
        else
        {
            if (data.collect_point > 0)
            {
                // The lock shows and shakes only when the config grants a collection point and
                // get_collect_point is still 0.
                bool transLock = shipIfno.get_collect_point == 0;
                _objLock.SetActive(transLock);
                if (transLock)
                {
                    StartSharkLock();
                }
            }
            else
            {
                _objLock.SetActive(false);
            }
            // _chipObj is the same node, so the next line overrides this and keeps the node shown
            // whenever star upgrades are enabled.
            _partGo.SetActive(false);            
            _chipObj.gameObject.SetActive(shipIfno.disable_update_star != 1);
            if (shipIfno.disable_update_star != 1)
            {
                long maxNum = Cfg.Ship.GetNextLvPickNum(data.ship_id, shipIfno.star_lv);
                var qua = Cfg.Item.GetItemQua(itemId);
                var colorHSV = _ColorConfig.GetQuaColorHSV(qua);
                _chipQua.color = colorHSV;
                _chipIcon.sprite = Cfg.Item.GetItemIcon(itemId);
                _chipCollectNum.text = string.Format("{0}/{1}", num, maxNum);
            }

            // Shown only when star upgrades are disabled, get_full_lv is still 0 and the config
            // row carries a full-level reward.
            _rewardButton.gameObject.SetActive(shipIfno.disable_update_star == 1 && shipIfno.get_full_lv == 0 &&
                                     !string.IsNullOrEmpty(data.full_level_reward));

        }
        
        _btnShow.onClick.SetListener(()=> {
            P_ShipInfo info = ShipYardInfo.Instance.FindShip(data.ship_id);
            // The ship is looked up again at click time; unowned ships, or ones where
            // CanGetCollectPoint is false, open _D_ShipWay instead of claiming.
            if (info == null || !info.CanGetCollectPoint())
            {
                P_ShipInfo shipInfo = ShipYardInfo.Instance.GetShipBaseInfo(data.ship_id);
                DialogManager.Show<_D_ShipWay>().OnShow(shipInfo);
                return;
            }
            
            StopSharkLock();

            ShipCollectInfo.Instance.AddShipCollectPoint(info.ship_id, () =>
            {
                // Passing this lets listeners start their effect at the card's position.
                EventCenter.Instance.ShipCollectAddPoint.Broadcast(info.ship_id,this);
            });
        });

        _rewardButton.onClick.SetListener(() =>
        {
            // Once the reward request completes, the card redraws from the same data so the reward
            // button reflects the claim.
            ShipYardInfo.Instance.GetShipMaxStarReward(data.ship_id, () => { OnShow(data); });
        });
    }

    public override void OnRemoveFromList()
    {
        StopSharkLock();
    }

    /// <summary>
    /// One cycle turns to 30 degrees, to -30 and back to 0 at 0.1 seconds each, then pauses 1
    /// second, 1.3 seconds in all. SetLoops(-1) repeats it until killed.
    /// </summary>
    private void StartSharkLock()
    {
        if (_tween != null && _tween.IsPlaying())
        {
            _tween.Kill();
            _tween = null;
        }
        
        var pauseDuration = 1.0f;
        var oneShakeDuration = 0.1f;
        _transLock.eulerAngles = Vector3.zero;
        _tween = DOTween.Sequence()
            .Append(_transLock.DOLocalRotate(new Vector3(0, 0, 30f), oneShakeDuration))
            .Append(_transLock.DOLocalRotate(new Vector3(0, 0, -30f), oneShakeDuration))
            .Append(_transLock.DOLocalRotate(new Vector3(0, 0, 0), oneShakeDuration))
            .AppendInterval(pauseDuration)   // 中间停顿
            .SetLoops(-1);
    }

    /// <summary>
    /// Rotation is reset only when a tween was playing; a lock that never shook keeps its angle.
    /// </summary>
    private void StopSharkLock()
    {
        if (_tween != null && _tween.IsPlaying())
        {
            _tween.Kill();
            _tween = null;
            _transLock.eulerAngles = Vector3.zero;
        }
    }
}
