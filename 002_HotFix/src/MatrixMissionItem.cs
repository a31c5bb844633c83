/*
 * Shows one mission row in a list. OnCreate finds the title, the finish tag, the three status
 * objects and up to four reward slots by child path. Refresh then takes a P_MatrixMission, looks
 * up its config by tid, shows one status, writes the progress title and fills the reward slots.
 * The claim button sends the stored mission's id and tid to MatrixPlanInfo, so Refresh must have
 * run before it is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 每日任务列表条目
/// </summary>
class MatrixMissionItem : ListItem
{
    private JDText      _textTitle;
    private GameObject  _objFinishTag;

    private Button      _btnGet;
    private GameObject  _objGot;
    private GameObject  _objUnAchieve;

    /// <summary>
    /// Fixed slot count: the five slot arrays are sized from it, and children Item1 to Item4 are
    /// looked up.
    /// </summary>
    private int         _itemMaxCount = 4;
    private GameObject[]   Reward;
    private Image[]     _iconsReward;
    private Image[]     _iconsQua;
    private JDText[]    _textCount;
    private Button[]    _showTip;

    private P_MatrixMission _info;

    public override void OnCreate()
    {
        _textTitle = transform.Find<JDText>("Title");
        _objFinishTag = transform.Find<GameObject>("Tag");

        _objGot = transform.Find<GameObject>("ButtonGot");
        _objUnAchieve = transform.Find<GameObject>("ButtonUnAchieve");
        _btnGet = transform.Find<Button>("ButtonGet");

        Reward = new GameObject[_itemMaxCount];
        _iconsReward = new Image[_itemMaxCount];
        _iconsQua = new Image[_itemMaxCount];
        _textCount = new JDText[_itemMaxCount];
        _showTip = new Button[_itemMaxCount];//显示提示按钮
        
        // Slots are searched in order as Item1, Item2 and so on, and the first missing child ends
        // the loop, so later entries stay null. Each found slot starts hidden until RefreshRewards
        // shows it.
        for (int i = 0; i < Reward.Length; i++)
        {
            var idx = i + 1;
            var root = "";
            var tmp = transform.Find(string.Format(root + "Item{0}", idx));
            if (tmp == null)
                break;
            Reward[i] = tmp.gameObject;
            Reward[i].SetActive(false);

            _iconsReward[i] = transform.Find<Image>(string.Format(root + "Item{0}/img_icon", idx));
            _iconsQua[i] = transform.Find<Image>(string.Format(root + "Item{0}/Img_qua", idx));
            _textCount[i] = transform.Find<JDText>(string.Format(root + "Item{0}/Text", idx));
            // The slot root itself serves as the button that opens the item tip.
            _showTip[i] = transform.Find<Button>(string.Format(root + "Item{0}", idx));
        }


        // _info is read at click time, so the claim goes to whichever mission the latest Refresh
        // bound.
        _btnGet.onClick.AddListener(() =>
        {
          
            Singleton<MatrixPlanInfo>.Instance.GetMissionReward(_info.id, _info.tid);
        });
    }

    public void Refresh(P_MatrixMission info)
    {
        _info = info;
        cfg_matrix_plan_mission config = Cfg.MatrixPlanMission.GetData(_info.tid);

        // 处理按钮状态、进度文本
        _objGot.SetActive(false);
        _objUnAchieve.SetActive(false);
        _btnGet.gameObject.SetActive(false);
        
        if (_info.finished > 0)
        {
            _objFinishTag.SetActive(true);
        }

        // All three status objects were hidden above, so exactly one is shown here. A taken reward
        // wins over finished. For example, finished=1 with get_reward=0 shows the claim button.
        if (_info.get_reward > 0)
        {
            _objGot.SetActive(true);
        }
        else if (_info.finished > 0)
        {
            _btnGet.gameObject.SetActive(true);
        }
        else
        {
            _objUnAchieve.SetActive(true);
        }


        // For these two mission groups, progress is do_number divided by 3600 with integer
        // division (7250 shows as 2), and need_count is printed unformatted. Other groups format
        // both numbers with NumFormat.
        if(config.mission_group == 1011|| config.mission_group == 12001)
            _textTitle.text = Lang.Get("{0}(<Color=#00ff00ff>{1}</Color>/{2})", config.mission_desc, _info.do_number/3600, config.need_count);
        else
            _textTitle.text = Lang.Get("{0}(<Color=#00ff00ff>{1}</Color>/{2})", config.mission_desc, GLobal.NumFormat(_info.do_number), GLobal.NumFormat(config.need_count));

        _objFinishTag.SetActive(_info.finished > 0);

        RefreshRewards(config.reward);
    }

    private void RefreshRewards(string reward)
    {
        P_Item[] _rewardAll = GlobalUtils.ParseItem(reward);

        for (int i = 0; i < Reward.Length; i++)
        {
            // Slots past the parsed reward count are hidden. For example, with two rewards only
            // slots 0 and 1 are filled and slots 2 and 3 are turned off.
            if (_rewardAll.Length <= i)
            {
                if (Reward[i] != null)
                    Reward[i].SetActive(false);
                continue;
            }

            Reward[i].SetActive(true);
            P_Item info = _rewardAll[i];
            ItemForShow item = ItemForShow.Create(info.id, info.count);
            _iconsReward[i].sprite = item.GetIcon();
            _iconsQua[i].color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(info.id));
            _textCount[i].text = Lang.Get("x{0}", GLobal.NumFormat(info.count));
            // Rebinds this slot's tip button with the current reward's id and count on every
            // refresh.
            ShowItemInfo(info.id, info.count, i);
        }
    }
    
    private void ShowItemInfo(int id, int count, int index)//显示道具消息
    {
        _showTip[index].onClick.SetListener(() =>
        {
            // The tip is placed at the reward icon's world position.
            DialogManager.Show<_D_ItemTip>().OnShow(id, count, _iconsReward[index].transform.position);
        });
    }
}
