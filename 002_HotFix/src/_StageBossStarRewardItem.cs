/*
 * Binds one star-reward slot of a stage boss. Refresh stores the reward data, the player's current
 * stars, the claimed state and a callback, and sets the star count, icon and state markers. A
 * click opens the reward dialog with the same data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _StageBossStarRewardItem
{
    private GameObject _objAchieve;
    private GameObject _objToGet;
    private JDText _textStar;
    private Image _icon;
    private Button _btn;

    private P_RebelStarReward _data;
    private int _curStar;

    private bool _isGot;

    private Action<int,int> _rewardCallback;

    public Transform transform { get; private set; }
    public GameObject gameObject { get { return transform.gameObject; } }

    public _StageBossStarRewardItem(Transform t)
    {
        transform = t;
        _objAchieve = transform.Find<GameObject>("Achieve", true);
        _objToGet = transform.Find<GameObject>("ToGet", true);
        _textStar = transform.Find<JDText>("Nub", true);
        _icon = transform.Find<Image>("Icon", true);
        _btn = transform.Find<Button>("Icon", true);

        _btn.onClick.AddListener(() =>
        {
            // Clicks do nothing once claimed or before Refresh has supplied a callback; the dialog
            // receives whether current stars meet the requirement.
            if (_isGot || _rewardCallback == null)
            {
                return;
            }
            DialogManager.Show<_D_Top_SearchBossStarReward>().OnShow(_data, _data.star_count <= _curStar, _rewardCallback);
        });
    }

    public void Refresh(P_RebelStarReward data, int curStar, bool isGot, Action<int, int> rewardCallback)
    {
        _data = data;
        _curStar = curStar;
        _rewardCallback = rewardCallback;

        _textStar.text = data.star_count.ToString();
        // The icon comes from the first item parsed from the reward string.
        _icon.sprite = Cfg.Item.GetItemIcon(GlobalUtils.ParseItem(data.reward)[0].id);

        _isGot = isGot;
        _objAchieve.SetActive(_isGot);
        // The "to get" marker shows only for unclaimed rewards that have been reached, e.g.
        // star_count 3 with curStar 5 and not claimed shows it, while curStar 2 hides it.
        _objToGet.SetActive(!_isGot && _data.star_count <= _curStar);
        _btn.interactable = !isGot;
    }
}
