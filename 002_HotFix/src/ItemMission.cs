/*
 * Mission list row. OnCreate caches the row's text and buttons and wires three click handlers.
 * Refresh stores the mission, shows either the go button or the get-reward button, and builds the
 * name text with a progress count. It then lays the text out on one or two lines. The handlers
 * read the stored mission when clicked, so the get and go buttons do nothing until Refresh has
 * run.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 任务列表子项
/// </summary>
public class ItemMission : ListItem
{
    #region 组件
    private Text _desc;  //描述信息
    private Text _desc2;
    private Button _btnGetReward;  //领取
    private Button _btnGo;  //前往
    private Button _btnTip;
    /// <summary>
    /// Set only by Refresh; each click handler reads it at click time, so a reused row acts on the
    /// mission it shows now.
    /// </summary>
    private P_Mission _mission;

    private Text _btnText;

    /// <summary>
    /// 初始化控件对象
    /// </summary>
    public override void OnCreate()
    {
        _desc = transform.FindText("Desc");
        _desc2 = transform.FindText("Desc2");
        _btnGetReward = transform.FindButton("BtnGet");
        // The tip button is the Button on the row's own root, so a click anywhere on the row opens
        // the tip dialog at the row's position.
        _btnTip = transform.GetComponent<Button>();
        _btnText = _btnGetReward.GetComponentInChildren<Text>();
        _btnGo = transform.FindButton("Btn_Forward");

        _btnGetReward.onClick.AddListener(() => {
            if (_mission == null)
            {
                return;
            }

            // The reward callback is empty, so any change in the row after claiming has to come
            // from a later Refresh.
            Singleton<MissionInfo>.Instance.GetReward(_mission.tid, (data) =>
            {
            });
        });

        _btnTip.onClick.AddListener(() => {
            DialogManager.Show<_D_MissionTip>().OnShow(_mission, this.transform.position);
        });

        _btnGo.onClick.AddListener(() => {
            if (_mission == null)
            {
                return;
            }
            // The mission dialog is closed first, then MissionUtils handles the jump for this
            // mission id.
            DialogManager.CloseDialog<_D_Mission>();

            MissionUtils.OnClickMission(_mission.tid);
        });
    }

    /// <summary>
    /// 刷新任务数据
    /// </summary>
    /// <param name="missionNode"></param>
    public void Refresh(P_Mission missionNode)
    {
        _mission = missionNode;

        // Exactly one of the two buttons is visible: go while unfinished, get reward once
        // IsFinished is true.
        _btnGo.gameObject.SetActive(!_mission.IsFinished());
        _btnGetReward.gameObject.SetActive(_mission.IsFinished());
        var cfg = Cfg.Mission.GetData(missionNode.tid);
        var str = cfg.name;
        var descStr = cfg.mission_desc;
        //判断次数替换
        if (cfg.need_count > 0)
        {
            // With do_number 3 and need_count 5 the text becomes the name plus " 3/5", with 3 in
            // green; a need_count of 0 or less adds no count.
            str += " " + string.Format("<Color=#00FF66FF>{0}</Color>/{1}",
                (_mission.do_number),
                cfg.need_count
                );
        }

        if (!string.IsNullOrEmpty(cfg.mission_desc))
        {
            _desc2.gameObject.SetActive(true);
            _desc2.text = Lang.Get("<Color=#2e8ac7ff>{0}</Color>", descStr);

            // With a second description line, the name shrinks to a 32-high line placed near the
            // top; the else branch gives it the full 64 height, placed lower, so it fills both
            // lines.
            _desc.rectTransform.sizeDelta = new Vector2(446, 32);
            _desc.rectTransform.anchoredPosition = new Vector2(307.7f, -16f);
            _desc.text = Lang.Get("{0}", str);
        }
        else
        {
            _desc2.gameObject.SetActive(false);

            _desc.text = Lang.Get("{0}", str);
            _desc.rectTransform.sizeDelta = new Vector2(446, 64);
            _desc.rectTransform.anchoredPosition = new Vector2(307.7f, -36f);
        }
    }
    #endregion
}
