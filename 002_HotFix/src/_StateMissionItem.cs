/*
 * Fills one row of the state mission list. OnCreate caches the title, the go, claim and submit
 * buttons, three reward slots and three animation sprites. OnShow reads the mission config by tid,
 * lets a reward string on the server record replace the configured rewards, chooses which buttons
 * to show, rebinds the click listeners and fills the reward slots. Claiming checks the national
 * store limits, marks the reward as taken, asks StateMissionInfo to claim it and flies sprites
 * toward the sliders of the _D_StateMission dialog. The go and claim buttons are exposed with the
 * row index through ExposedUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class _StateMissionItem : ListItem
{
    private Text _txtTitle;
    private Button _btnGo;
    private Button _btnGet;
    private Button _btnSubmit;

    private Text _txtGet;
    private Text _txtSubmit;
    private JDText _textAddExp;

    private GameObject[] Reward;

    private Image[] _iconsReward;
    private Image[] _iconsQua;
    private Text[] _textCount;
    private Text[] _textName;

    private Button[] _showTip;

    private GameObject _cryPos;
    private GameObject _matPos;
    private GameObject _expPos;

    private Sprite _sprCry;
    private Sprite _sprMat;
    private Sprite _sprExp;

    private int _index;

    private string mission_desc;
    private int need_count;
    private string mission_click;
    private string reward_res;
    private string reward_other;

    public override void OnCreate()
    {
        _txtTitle = transform.Find<Text>("Busy/Title", true);
        _btnGo = transform.Find<Button>("Busy/ButtonGo", true);
        _btnGet = transform.Find<Button>("Busy/ButtonGet", true);
        _btnSubmit = transform.Find<Button>("Busy/ButtonSubmit", true);
        _txtGet = transform.Find<Text>("Busy/ButtonGet/Text", true);
        _txtSubmit = transform.Find<Text>("Busy/ButtonSubmit/Text", true);
        _textAddExp = transform.Find<JDText>("Busy/AddProcess", true);

        _cryPos = transform.Find("Busy/PosCry").gameObject;
        _matPos = transform.Find("Busy/PosMat").gameObject;
        _expPos = transform.Find("Busy/PosExp").gameObject;

        // Slots are children named 01 to 03 under Busy/Icon. The arrays below share that indexing,
        // so slot j's root, icon, frame, count, name and tip button all use index j.
        Reward = new GameObject[3];

        for (int i = 0; i < Reward.Length; i++)
        {
            Reward[i] = transform.Find("Busy/Icon/0" + (i + 1)).gameObject;
            Reward[i].SetActive(false);
        }

        _iconsReward = new Image[3];

        for (int i = 0; i < _iconsReward.Length; i++)
        {
            _iconsReward[i] = transform.Find<Image>("Busy/Icon/0" + (i + 1) + "/Icon", true);
        }

        _iconsQua = new Image[3];

        for (int i = 0; i < _iconsQua.Length; i++)
        {
            _iconsQua[i] = transform.Find<Image>("Busy/Icon/0" + (i + 1) + "/Image", true);
        }

        _textCount = new Text[3];

        for (int i = 0; i < _textCount.Length; i++)
        {
            _textCount[i] = transform.Find<Text>("Busy/Icon/0" + (i + 1) + "/TextCount", true);
        }

        _textName = new Text[3];

        for (int i = 0; i < _textName.Length; i++)
        {
            _textName[i] = transform.Find<Text>("Busy/Icon/0" + (i + 1) + "/TextName", true);
        }

        _showTip = new Button[3];

        for (int i = 0; i < _textCount.Length; i++)
        {
            _showTip[i] = transform.Find<Button>("Busy/Icon/0" + (i + 1) + "/Icon", true);
        }

        // These sprites are only used by the claim animation. _sprCry flies to _crySlider and
        // _sprMat to _metalSlider; for build missions, _sprExp flies to the metal slider.
        _sprCry = JDResources.Load<Sprite>("Item/icon_20001");
        _sprMat = JDResources.Load<Sprite>("Item/icon_20002");
        _sprExp = JDResources.Load<Sprite>("Item/20582");
    }

    public void OnShow(P_StateMission missionInfo, int index)
    {
        cfg_state_mission mission = Cfg.StateMission.GetData(missionInfo.tid);

        mission_desc = mission.mission_desc;
        need_count = mission.need_count;
        mission_click = mission.click;
        reward_res = mission.reward_res;
        reward_other = mission.reward_other;
        _index = index;

        // A non-empty reward on the server record replaces reward_res and clears reward_other, so
        // only the server reward list is shown.
        if (!string.IsNullOrEmpty(missionInfo.reward))
        {
            reward_res = missionInfo.reward;
            reward_other = null;
        }

        // Submit missions (IsSubmitMission > 0) show only the submit button. Otherwise go shows
        // while the mission is unfinished and has a click flow, and claim shows when the mission
        // is finished or go is hidden. For example, an unfinished mission without a click flow
        // shows a claim button that cannot be pressed.
        _btnSubmit.gameObject.SetActive(Cfg.StateMission.IsSubmitMission(missionInfo.tid) > 0);
        _btnGo.gameObject.SetActive(!_btnSubmit.gameObject.activeSelf && missionInfo.finished == 0 && !string.IsNullOrEmpty(mission_click));
        _btnGet.gameObject.SetActive((missionInfo.finished == 1 || !_btnGo.gameObject.activeSelf) && Cfg.StateMission.IsSubmitMission(missionInfo.tid) == 0);

        // Claim can be pressed only when the mission is finished and its reward is not yet taken.
        // Submit can be pressed whenever the reward is not taken.
        _btnGet.interactable = (missionInfo.finished == 1 && missionInfo.get_reward == 0) ? true : false;
        _btnSubmit.interactable = missionInfo.get_reward == 0 ? true : false;
        _txtTitle.text = mission_desc;

        var addExp = Cfg.StateMission.GetRewardExp(mission.tid);
        if (addExp > 0)
        {
            _textAddExp.text = Lang.Get("进度+{0}", addExp);
        }
        else
        {
            _textAddExp.text = "";
        }

        // A target count adds a green progress suffix to the title, such as (12/50), taken from
        // do_number on the server record.
        if (need_count > 0)
        {
            _txtTitle.text += "   (<Color=#00ff00>" + GLobal.NumFormat(missionInfo.do_number) + "</Color>/" + GLobal.NumFormat(need_count) + ")";
        }

        // Finished missions label the buttons by get_reward (claimed or claim, submitted or
        // submit). Unfinished missions show an unfinished label on claim.
        if ( missionInfo.finished == 1 )
        {
            _txtGet.text = missionInfo.get_reward == 1 ? Lang.Get("已领取") : Lang.Get("领取奖励");
            _txtSubmit.text = missionInfo.get_reward == 1 ? Lang.Get("已提交") : Lang.Get("提交");
        }
        else
        {
            _txtGet.text = Lang.Get("未完成");
            _txtSubmit.text = Lang.Get("提交");
        }

        // The listeners capture this call's missionInfo and mission, so each OnShow binds the
        // buttons to the mission now shown in the row.
        _btnGet.onClick.SetListener(()=>
        {
            var storeStatu = Uinfo.Instance.StateStore.GetStoreStatu();
            var statLv = Cfg.State.GetStateLvData( Singleton<LeagueInfo>.Instance.Info.lv );
            bool isBuildMission =Cfg.StateMission.IsBuildMission(mission.tid);
            // Non-build missions are refused with an alert when either stored amount has reached
            // the cap for the league's current state level. Build missions skip this check.
            if( !isBuildMission && ( storeStatu.store_crystal >= statLv.store_crystal || storeStatu.store_metal >= statLv.store_metal ) ) 
            {
                Alert.Ok(Lang.Get("国家仓库已满，无法领取联盟任务奖励"));
                return;
            }
            // The button is disabled and get_reward set to 1 before the request goes out, so the
            // row reads as claimed at once and repeat clicks do nothing.
            _btnGet.interactable = false;
            missionInfo.get_reward = 1;
            Singleton<StateMissionInfo>.Instance.GetStateMissionDailyReward(missionInfo.tid, () =>
                {
                    AudioManager.Instace.PlaySound(AudioType.UI, 143);
                    // On success a sound plays, and for non-build missions the open dialog reloads
                    // its store info.
                    if (DialogManager.IsDialogShown<_D_StateMission>())
                    {
                        var dialog = DialogManager.GetInstanceOfDialog<_D_StateMission>();
                        if (!isBuildMission && dialog != null)
                        {
                            dialog.GetStateStoreInfo();
                        }
                    }
                });

            // The fly animation starts immediately rather than in the success callback. It reads
            // the dialog's slider positions, so _D_StateMission must be open when the claim is
            // clicked; it is skipped when there is no dialog camera.
            var state = DialogManager.GetInstanceOfDialog<_D_StateMission>(); 
            if (DialogManager.GetDialogCamera() != null)
            {
                // All positions are converted to screen points with the dialog camera, so the
                // marker and the slider targets share one space.
                Vector3 cry_pos = DialogManager.GetDialogCamera().WorldToScreenPoint(_cryPos.transform.position);
                Vector3 cry_fill_pos = DialogManager.GetDialogCamera().WorldToScreenPoint(state._crySlider.transform.position);
                Vector3 mat_pos = DialogManager.GetDialogCamera().WorldToScreenPoint(_matPos.transform.position);
                Vector3 mat_fill_pos = DialogManager.GetDialogCamera().WorldToScreenPoint(state._metalSlider.transform.position);
                if (isBuildMission)
                {
                    // 联盟建造任务 换算成联盟进度 飞往国家进度条处
                    MessageManager.DoAnimInBatches(_sprExp, mat_pos, mat_fill_pos, new Vector2(70, 70), 3, null);
                }
                else
                {
                    MessageManager.DoAnimInBatches(_sprCry, cry_pos, cry_fill_pos, new Vector2(70, 70), 3, null);
                    MessageManager.DoAnimInBatches(_sprMat, mat_pos, mat_fill_pos, new Vector2(70, 70), 3, null);
                }
            }
        });

        _btnGo.onClick.SetListener(() =>
         {
             MissionUtils.DoCustomFlow(mission_click);
         });

        _btnSubmit.onClick.SetListener(() =>
            {
            });

        // i counts the reward_res entries so that reward_other continues in the following slots.
        // For example, "101|5,102|3" plus "103|1" fills slots 0 and 1, then slot 2.
        int i = 0;
        // Each entry is "type|count", and the pairs are separated by commas. Entry j goes straight
        // into slot j.
        string[] param = reward_res.Split(',');

        for (int j = 0; j < param.Length; j++)
        {
            string[] param1 = param[j].Split('|');

            int reward_type = int.Parse(param1[0]);
            int count = int.Parse(param1[1]);

            Reward[j].SetActive(true);

            var item = ItemForShow.Create(reward_type, count, -1);
            _iconsReward[j].sprite = item.GetIcon();
            _iconsQua[j].color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(reward_type));
            _textCount[j].text = "x" + GLobal.NumFormat(count);
            _textName[j].text = Cfg.Item.GetItemName(reward_type);

            SetInfo(reward_type, count, j);

            i++;
        }

        if (!string.IsNullOrEmpty(reward_other))
        {
            string[] param2 = reward_other.Split(',');

            for (int j = i; j < i + param2.Length; j++)
            {
                string[] param3 = param2[j - i].Split('|');

                int reward_type = int.Parse(param3[0]);
                int count = int.Parse(param3[1]);
                Reward[j].SetActive(true);

                var item = ItemForShow.Create(reward_type, count, -1);
                _iconsReward[j].sprite = item.GetIcon();
                _iconsQua[j].color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(reward_type));
                _textCount[j].text = "x" + count;
                _textName[j].text = Cfg.Item.GetItemName(reward_type);

                SetInfo(reward_type, count, j);
            }

            for (int j = i + param2.Length; j < Reward.Length; j++)
            {
                Reward[j].SetActive(false);
            }
        }
        else
        {
            // Unused slots are hidden here when reward_other is empty; with it set, the branch
            // above hides the slots after both lists.
            for (int j = i; j < Reward.Length; j++)
            {
                Reward[j].SetActive(false);
            }
        }

        ExposedUI.Expose<S_StateMissionAhead>(new S_StateMissionAhead(_btnGo, _index));
        ExposedUI.Expose<S_StateMissionFinish>(new S_StateMissionFinish(_btnGet, _index)); 
    }

    /// <summary>
    /// Points slot index's tip button at an item tip for this id and count, anchored at that slot's
    /// icon position.
    /// </summary>
    private void SetInfo(int id, int count, int index)
    {
        _showTip[index].onClick.SetListener(() =>
            {
                DialogManager.Show<_D_ItemTip>().OnShow(id, count, _iconsReward[index].transform.position, true);
            });
    }
}
