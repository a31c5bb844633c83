
/*
 * Drives one mission row of the 2081 activity: the name, the progress against the required count,
 * up to three reward icons and a claim state. Refresh stores the mission info. The claim button,
 * whose listener is set once in OnCreate, reads the mission info only at click time and sends its
 * tid to ActInfo_2081.GetTaskReward. finished and get_reward together pick one of three states:
 * not finished, claimable, or claimed.
 */
using UnityEngine;
using UnityEngine.UI;
using msg.proto.SmallStarActivity;

public class _Act2081MissionItem : ListItem
{
    private Text _txtTitle;
    private Text _textProcess;
    private Button _btnGet;
    private GameObject _objUnGet;
    private GameObject _objGot;
    private GameObject[] Reward;
    private Image[] _iconsReward;
    private Image[] _iconsQua;
    private Text[] _textCount;
    private Button[] _showTip;
    public override void OnCreate()
    {
        _txtTitle = transform.Find<Text>("TextName");
        _textProcess = transform.Find<Text>("TextPro");
        _btnGet = transform.Find<Button>("BtnGet");
        _objUnGet = transform.Find("UnGet").gameObject;
        _objGot = transform.Find("Got").gameObject;

        // Three reward slots, named ItemIcon1 to ItemIcon3 in the prefab, are created hidden until
        // Refresh fills them.
        Reward = new GameObject[3];
        _iconsReward = new Image[3];
        _iconsQua = new Image[3];
        _textCount = new Text[3];
        _showTip = new Button[3];
        
        for (int i = 0; i < Reward.Length; i++)
        {
            // The prefab names start at 1 while the array index starts at 0.
            int index = i + 1;
            Reward[i] = transform.Find($"ItemIcon{index}").gameObject;
            Reward[i].SetActive(false);
            _iconsReward[i] = transform.Find<Image>($"ItemIcon{index}/" + "Icon");
            _iconsQua[i] = transform.Find<Image>($"ItemIcon{index}/" + "Img_qua");
            _textCount[i] = transform.Find<Text>($"ItemIcon{index}/" + "TextCount");
            _showTip[i] = transform.Find<Button>($"ItemIcon{index}/" + "Icon");
        }
        
        _btnGet.onClick.SetListener(() =>
        {
            ActInfo_2081 act2081 = (ActInfo_2081) ActivityManager.Instance.GetActivityInfo(2081);
            act2081.GetTaskReward(_missionInfo.tid);
        });
    }

    private P_2081MissionInfo _missionInfo;
    public void Refresh(P_2081MissionInfo missionInfo)
    {
        _missionInfo = missionInfo;
        // The three flags never overlap. finished ≤ 0 shows UnGet. finished > 0 with get_reward ≤
        // 0 shows the claim button, and with get_reward > 0 shows Got.
        _btnGet.gameObject.SetActive(missionInfo.finished > 0 && missionInfo.get_reward <= 0);
        _objUnGet.SetActive(missionInfo.finished <= 0);
        _objGot.SetActive(missionInfo.finished > 0 && missionInfo.get_reward > 0);
        _txtTitle.text = Cfg.Activity2081.GetMissionName(missionInfo.tid);
        int needCount = Cfg.Activity2081.GetMissionNeedCount(missionInfo.tid);
        // Missions with no required count configured (0 or less) show no progress text.
        if (needCount > 0)
        {
            _textProcess.text = string.Format("<Color=#00ff00>{0}</Color>/{1}", GLobal.NumFormat(missionInfo.do_number),
                GLobal.NumFormat(needCount));
        }
        else
        {
            _textProcess.text = "";
        }
        
        P_Item[] items =  Cfg.Activity2081.GetMissionReward(missionInfo.tid);
        // Slots beyond the number of configured rewards are hidden. Rewards past the third are not
        // shown, for example 2 rewards leave slot 3 hidden.
        for (int i = 0; i < Reward.Length; i++)
        {
            if (items.Length <= i)
            {
                Reward[i].SetActive(false);
            }
            else
            {
                Reward[i].SetActive(true);
                var item =items[i];
                ItemForShow itemForShow = ItemForShow.Create(item.id,item.count);
                _iconsReward[i].sprite = itemForShow.GetIcon();
                _iconsQua[i].color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(item.id));
                _textCount[i].text= Lang.Get("x{0}", GLobal.NumFormat(item.count));
                ShowItemInfo(item.id, item.count, i);
            }
            
        }
    }

    /// <summary>
    /// Passing the index by value gives each slot's tip handler its own id, count and anchor
    /// position.
    /// </summary>
    private void ShowItemInfo(int id,int count,int index)
    {
        _showTip[index].onClick.SetListener(() =>
        {
            DialogManager.Show<_D_ItemTip>().OnShow(id, count, _iconsReward[index].transform.position);
        }); 
    }
}
