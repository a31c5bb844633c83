/*
 * One task node on the Star Travel map, built by _StarTravelRow from a cloned template. Refresh
 * derives the boss, battle, completed, next and locked state by comparing the task's pos with
 * StarTravelInfo.CurrentPos, then sets colors, scale, column, label and icon. Icons, the highlight
 * material and the column table come from _D_StarTravel.Instance, so that dialog must exist first.
 * Clicks route to fleet setup, a boss reward claim, a battle or a direct non-battle resolve, and
 * the line to the next node is delegated to _StarTravelLine.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _StarTravelItem 
{
    public Transform Trans;
    private GameObject _objGo;
    private Text _txtName;
    private Button _btnFun;
    private Image _imgType;
    private GameObject _objEffect;
    private Image _imgColor;
    private Image _imgCycle;
    private _StarTravelLine _line;

    private Color _colorLock = new Color(1, 1, 1, 0.5019608f);
    private Color _colorNext = new Color(1, 0, 0.6666667f);
    private Color _colorDown = new Color(1, 0, 0.8156863f);

    private const float PosX1 = -218;
    private const float PosX2 = 0;
    private const float PosX3 = 218;

    private P_ST_Armed_rebel_detail _info;

    private bool _isBattle;
    private bool _isBoss;
    private StarTravelTaskType _type;

    public void OnCreate(Transform trans)
    {
        Trans = trans;
        _objGo = Trans.Find("").gameObject;
        _txtName = Trans.Find<JDText>("Text");
        _btnFun = Trans.Find<Button>("Btn");
        _imgColor = Trans.Find<Image>("Btn");
        _imgCycle = Trans.Find<Image>("Btn/TaskIcon/Cycle");
        _imgType = Trans.Find<Image>("Btn/TaskIcon/Mask/Icon");
        _objEffect = Trans.Find("Pfb_btn_329_glow").gameObject;
        // The handler reads _info at click time, so Refresh must have run before the button is
        // used.
        _btnFun.onClick.AddListener(() =>
        {
            var currentInfo = Singleton<StarTravelInfo>.Instance.GetRebelTaskInfo(_info.pos);
            var userInfo = Singleton<StarTravelInfo>.Instance.GetUserInfo();
            //判断还没打过第一关前置队伍
            if (string.IsNullOrEmpty(userInfo.ship_order) && currentInfo.pos == 1)
            {
                // With no ship order yet, task 1 first opens fleet setup. The battle dialog opens
                // from its callback only for battle tasks.
                DialogManager.Show<_D_SetPirateFleet>().OnShow(FleetOrderType.ArmedRebel,
                    (callback) =>
                    {
                        if (_isBattle)
                        {
                            DialogManager.Show<_D_Top_AtkArmedRebel>().OnShow(_info.id,_info.pos);
                        }
                    }
                    );
                return;
            }
            //BOSS 
            if (_isBoss)
            {
                // The boss reward check runs before the next-task test. This keeps a finished boss
                // with an unclaimed reward clickable after CurrentPos has passed it.
                if (currentInfo.finished == 1 && currentInfo.get_reward == 0)
                {
                    Singleton<StarTravelInfo>.Instance.GetBossReward();
                    return;
                }
            }

            // All other clicks act only on the next open task, CurrentPos + 1. Clicks on completed
            // and locked nodes do nothing.
            if (currentInfo.pos != Singleton<StarTravelInfo>.Instance.CurrentPos + 1)
            {
                return;
            }

            if (_isBattle)
            {
                DialogManager.Show<_D_Top_AtkArmedRebel>().OnShow(_info.id,_info.pos);
            }
            else
            {
                // _isBattle is always false in this branch, so the non-battle task is resolved
                // directly.
                Singleton<StarTravelInfo>.Instance.DoArmedRebelBattle(currentInfo.pos,_isBattle);
            }
        }
        );

        _line = new _StarTravelLine(Trans.Find("Line"));
    }


    public void Refresh(P_ST_Armed_rebel_detail info)
    {
        _info = info;
        int lenth = Singleton<StarTravelInfo>.Instance.ArmedInfo.armed_rebel_detail.Count;
        // The boss is the task whose pos equals the number of task details, which makes it the
        // final task.
        _isBoss = _info.pos == lenth;
        _isBattle = _info.is_battle==1;

        bool isRewardLevel = _info.pos >Singleton<StarTravelInfo>.Instance.CurrentPos&& _info.pos !=1 && !_isBoss;
        bool isHighLight = _info.pos == Singleton<StarTravelInfo>.Instance.CurrentPos + 1;
        // isHighLight and isDown never both hold, and a task with neither is locked. With
        // CurrentPos 3, task 4 is highlighted, tasks 1 to 3 are done, and tasks 5 onward are
        // locked.
        bool isDown = _info.pos < Singleton<StarTravelInfo>.Instance.CurrentPos + 1;

        //当前激活高亮
        if (isHighLight)
        {
            _imgType.color = Color.white;
            _imgColor.color = _colorNext;
            _imgCycle.material = _D_StarTravel.Instance.GetMaterial();
            _txtName.color = Color.white;
        }
        else if (isDown)
        {
            _imgColor.color = _colorDown;
            _imgType.color = Color.white;
            _imgCycle.material = null;
            _txtName.text = Lang.Get("已通关");
            _txtName.color = new Color(0.6f, 1f, 0.972549f);
        }
        else
        {
            _imgColor.color = Color.white;
            _imgType.color = _colorLock;
            _imgCycle.material = null;
            _txtName.color = _colorLock;
        }

        _objEffect.SetActive(isHighLight);

        //BOSS 大号
        if (_isBoss)
        {
            // Boss scale 1.2 wins over the highlight scale 1.1 when the boss is also the next
            // task.
            Trans.localScale = Vector3.one * 1.2f;
        }
        else if (isHighLight)
        {
            Trans.localScale = Vector3.one * 1.1f;
        }
        else
        {
            Trans.localScale = Vector3.one;
        }

        SetPos();

        // Battle tasks always show their battle config name. Other future tasks that are not next
        // show only a generic reward label with the Random icon; their real random config type and
        // name appear once the task is next or completed.
        if (_isBattle)
        {
            _type = StarTravelTaskType.Battle;
            var battleCfg = Cfg.StarTravel.GetBattleInfo(_info.id);
            _txtName.text = battleCfg.name;
        }
        else if (isRewardLevel && !isHighLight)
        {
            _type = StarTravelTaskType.Random;
            _txtName.text = Lang.Get("奖励关卡");
        }
        else
        {
            var randomCfg = Cfg.StarTravel.GetRandomInfo(_info.id);
            SetTaskType(randomCfg.type);
            _txtName.text = randomCfg.name;
        }

        _imgType.sprite = _D_StarTravel.Instance.GetTypeIcon(_type);
    }

    private void SetTaskType(int type)
    {
        // Config types 1 to 5 map to Chest, Soldier, Buff1, Buff2 and Nothing. Any other value
        // leaves _type as it was.
        if (type == 1)
        {
            _type = StarTravelTaskType.Chest;
        }
        else if (type == 2)
        {
            _type = StarTravelTaskType.Soldier;
        }
        else if (type == 3)
        {
            _type = StarTravelTaskType.Buff1;
        }
        else if (type == 4)
        {
            _type = StarTravelTaskType.Buff2;
        }
        else if (type == 5)
        {
            _type = StarTravelTaskType.Nothing;
        }
    }


    /// <summary>
    /// 写入线
    /// </summary>
    public void WriteLine(_StarTravelItem item, _StarTravelItem nextItem, bool active)
    {
        // Called on the earlier node, which owns the line, with itself as item and the following
        // node as nextItem.
        _line.Init(item, nextItem, active);
    }

    public Tween DoLineAni(_StarTravelItem item, _StarTravelItem nextItem, P_ST_Armed_rebel_detail info, System.Action callback)
    {
        return _line.DoAni(item, nextItem, info, callback);
    }

    public void SetPos()
    {
        _objGo.transform.localPosition = new Vector3(GetPos(), 0);
    }

    private float GetPos()
    {
        // Looks up TaskPos at pos - 1, so pos must be between 1 and the table length. A column
        // value without a case falls back to the centre.
        switch (_D_StarTravel.Instance.TaskPos[_info.pos-1])
        {
            case 1:
                return PosX1;
            case 2:
                return PosX2;
            case 3:
                return PosX3;
        }
        return PosX2;
    }

    public Vector3 GetNodePos()
    {
        return _btnFun.transform.position;
    }

    public DG.Tweening.Tween DoScale()
    {
        // Applies the completed look at once and returns a 0.3 second tween that scales the node
        // back to 1, undoing the 1.1 or 1.2 enlargement.
        _objEffect.SetActive(false);
        _imgType.color = Color.white;
        _imgColor.color = _colorDown;
        _imgCycle.material = null;
        _txtName.text = Lang.Get("已通关");
        _txtName.color = new Color(0.6f, 1f, 0.972549f);
        return Trans.DOScale(1f, 0.3f);
    }

}
