/*
 * Lists combat missions with their progress, rewards and claim state, and lets the player claim
 * finished ones. OnShow clears the list view, sorts the player's mission list and rebuilds one row
 * per mission. The UpdateCombatMission event calls OnShow again. The claim button itself only
 * sends the request, so the view changes only when OnShow runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_CombatMission : Dialog
{
    public override bool IsFullScreen()
    {
        return false;
    }

    private ListView _listView;
    private Button _btnClose;
    private Button _btnClose2;

    protected override void InitRef()
    {
        _listView = ListView.Create<_CombatMissionItem>(transform.Find("Main/Scroll View"));
        _btnClose = transform.Find<Button>("Main/CloseBtn", true);
        _btnClose2 = transform.Find<Button>("Main/ButtonOk", true);
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        _btnClose2.onClick.AddListener(Close);

        // Any mission update rebuilds the whole list rather than patching individual rows.
        AddEvent(EventCenter.Instance.UpdateCombatMission, OnShow);
    }

    public void OnShow()
    {
        _listView.Clear();
        var list = Singleton<FleetCombatSystemInfo>.Instance.MissionList;

        //完结已领取的排到最后
        list.Sort((a, b) =>
        {
            // The resulting order is finished and unclaimed first, then unfinished, then finished
            // and claimed, with each group ordered by tid. For example, tid 5 unfinished, tid 2
            // finished and claimed, and tid 9 finished and unclaimed sort as 9, 5, 2.
            if (a.finished && b.finished)
            {
                if (a.get_reward && !b.get_reward)
                    return 1;

                if (b.get_reward && !a.get_reward)
                    return -1;
            }

            if (!a.finished && b.finished)
            {
                if (!b.get_reward)
                    return 1;
                return -1;
            }

            if (!b.finished && a.finished)
            {
                if (!a.get_reward)
                    return -1;
                return 1;
            }
            return a.tid.CompareTo(b.tid);
        });
        for (var i = 0; i < list.Count; i++)
        {
            var info = list[i];
            _listView.AddItem<_CombatMissionItem>().Refresh(info);
        }
    }
}

internal class _CombatMissionItem : ListItem
{
    private _CombatMissionItemReward[] _rewards;
    private Button _btnGet;
    private GameObject _objUnAchieve;
    private GameObject _objGot;
    private Text _textTitle;
    private Text _textProcess;

    /// <summary>
    /// Mission shown in this row; the claim button sends its tid.
    /// </summary>
    private P_CombatMission _info;

    public override void OnCreate()
    {
        _rewards = new[]
        {
            transform.Find("ItemIcon1").gameObject.AddBehaviour<_CombatMissionItemReward>(),
            transform.Find("ItemIcon2").gameObject.AddBehaviour<_CombatMissionItemReward>(),
            transform.Find("ItemIcon3").gameObject.AddBehaviour<_CombatMissionItemReward>()
        };

        _btnGet = transform.Find<Button>("ButtonGet", true);
        _objUnAchieve = transform.Find<GameObject>("ButtonUnAchieve", true);
        _objGot = transform.Find<GameObject>("ButtonGot", true);
        _textTitle = transform.Find<Text>("TextName", true);
        _textProcess = transform.Find<Text>("TextPro", true);

        _btnGet.onClick.AddListener(() =>
        {
            Singleton<FleetCombatSystemInfo>.Instance.GetMissionReward(_info.tid);
        });
    }

    public void Refresh(P_CombatMission info)
    {
        _info = info;

        // Title, target count and reward string come from config by tid; progress and claim state
        // come from the mission record.
        var data = Cfg.CombatSystem.GetMissionData(_info.tid);
        _textTitle.text = data.mission_desc;

        var need = data.need_count;
        var doNumber = _info.do_number;

        // Progress turns green once do_number reaches need, as in 10/10, and is red otherwise, as
        // in 4/10.
        _textProcess.text = $"<Color=#{(doNumber >= need ? "00ff00" : "ff0000")}>{doNumber}</Color>/{need}";

        // The claim button shows when the mission is neither claimed nor still short of the
        // target, and it is clickable only if finished and unclaimed. So a record with do_number
        // at need but finished false shows a disabled button.
        _objGot.SetActive(_info.get_reward);
        _objUnAchieve.SetActive(!_info.finished && doNumber < need);
        _btnGet.gameObject.SetActive(!_objGot.activeSelf && !_objUnAchieve.activeSelf);
        _btnGet.interactable = _info.finished && _info.get_reward == false;

        // Up to three parsed reward items fill the three icons in order. Unused icons are hidden,
        // and any further items are not shown.
        var rewards = GlobalUtils.ParseItem(data.reward);
        for (int i = 0; i < _rewards.Length; i++)
        {
            var reward = _rewards[i];
            if (rewards.Length > i)
            {
                reward.Refresh(rewards[i]);
            }
            else
            {
                reward.RefreshBlank();
            }
        }
    }
}

internal class _CombatMissionItemReward : JDBehaviour
{
    private Image _icon;
    private Image _iconQua;
    private Text _textCount;
    private Button _btn;

    /// <summary>
    /// Item behind this icon; the tap handler opens an item tip with its id and count at the icon's
    /// position.
    /// </summary>
    private P_Item _info;

    public override void Awake()
    {
        _btn = transform.Find<Button>("Icon", true);
        _icon = transform.Find<Image>("Icon", true);
        _iconQua = transform.Find<Image>("Img_qua", true);
        _textCount = transform.Find<Text>("TextCount", true);

        _btn.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_ItemTip>().OnShow(_info.id, _info.count, _btn.transform.position);
        });
    }

    /// <summary>
    /// Reactivates the icon, since RefreshBlank may have hidden it, and then draws the icon,
    /// quality colour and formatted count from item config.
    /// </summary>
    public void Refresh(P_Item info)
    {
        gameObject.SetActive(true);
        _info = info;
        _icon.sprite = Cfg.Item.GetItemIcon(_info.id);
        var itemQua = Cfg.Item.GetItemQua(_info.id);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(itemQua);
        _textCount.text = $"x{GLobal.NumFormat(_info.count)}";
    }

    public void RefreshBlank()
    {
        gameObject.SetActive(false);
    }
}
