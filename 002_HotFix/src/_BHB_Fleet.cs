/*
 * Drives one fleet marker: its icon, its troop count or rescue countdown, its status label and a
 * short attack-order tag. Init binds the widgets, creates a hidden prompt effect, wires the icon
 * click and starts a timer that calls RefreshTimeText. SetInfo must run before any click, because
 * the click handler and the refresh methods read _fleetInfo. A click asks the main module to
 * rescue a fleet in status 2, or otherwise to select it and query its attack order over RPC. The
 * order tag only shows while ShowClick has marked the fleet as selected.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _BHB_Fleet
{
    /// <summary>
    /// Alpha is 0, so the tag and its text start invisible, and each fade starts from nothing while
    /// the tint is kept.
    /// </summary>
    private static readonly Color DEFAULT_INVISIBLE_COLOR = new Color(1f, 240f / 255, 120f / 255, 0);
    private static readonly Color DEFAULT_INVISIBLE_COLOR2 = new Color(1f, 1f,1f, 0);
    private static readonly Vector3 _localScale_click = new Vector3(1.2f, 1.2f, 1.2f);
    ObjectGroup UI;

    Text _txtNum;
    Text _txtStatus;
    Text _txtAtkPos;//攻打顺位
    Image _imgAtkPos;//攻打顺位

    Image _iconMain;
    Button _btnMain;

    Transform _effect;

    ZensaDexObjectTimer _timer;

    /// <summary>
    /// Set by ShowClick and cleared by HideClick; it drives the prompt effect and whether an RPC
    /// reply shows the tag.
    /// </summary>
    bool _isClick;
    int _attackPosition;//最近的突击部队位置	
    P_BHB_Fleet _fleetInfo;
    public GameObject gameObject
    {
        get
        {
            if (UI != null)
            {
                return UI.gameObject;
            }
            return null;
        }
    }
    public void Init(ObjectGroup ui)
    {
        UI = ui;
        _iconMain = UI.Get<Image>("icon");
        _iconMain.gameObject.SetActive(true);
        _btnMain = _iconMain.GetComponent<Button>();
        _txtNum = UI.Get<Text>("num");
        _txtStatus = UI.Get<Text>("status");
        _txtAtkPos = UI.Get<Text>("atkPos");
        _imgAtkPos = UI.Get<Image>("atkTag");
        _effect = GameObject.Instantiate(JDResources.Load<Transform>("PFB_Blackhole_Button_prompt"));
        _effect.SetParent(_iconMain.transform, false);
        _effect.gameObject.AddComponent<EffectOrderUtil>();
        _effect.gameObject.SetLayerToChildren(12);
        _effect.gameObject.SetActive(false);
        _txtAtkPos.color = DEFAULT_INVISIBLE_COLOR;
        _imgAtkPos.color = DEFAULT_INVISIBLE_COLOR2;
        _isClick = false;

        _iconMain.transform.localScale = Vector3.one;
        // This handler reads _fleetInfo, so SetInfo must have run before the first click.
        _btnMain.onClick.AddListener(() =>
        {
            if (_fleetInfo.b_status == 2)//被俘虏的对手部队
            {
                _BHB_MainMod.Inst.RescueFleet(_fleetInfo.team_id, _fleetInfo.pos, _fleetInfo.rescue_time);
            }
            else
            {
                _BHB_MainMod.Inst.ClickFleet(_fleetInfo.team_id, _fleetInfo.pos);
                RefreshAttackPosition();
            }
        });

        // The timer is bound to the marker's GameObject, with a 0.3 argument and RefreshTimeText
        // as its callback.
        _timer = ZensaDexObjectTimer.StartNew(ui.gameObject, 0.3f, RefreshTimeText);
    }

    public void Clean()
    {
        HideClick();
        UI.gameObject.SetActive(false);
    }

    public void SetPosition(Transform anchor)
    {
        UI.transform.SetParent(anchor, false);
    }
    void RefreshAttackPosition()//刷新攻打顺位
    {        
        // Only positions below 4 are queried; any other position keeps the last stored
        // _attackPosition.
        if (_fleetInfo.pos < 4)
        {
            Rpc.Send<int>("getFleetPosition", Json.ToJsonString(_fleetInfo.team_id, _fleetInfo.pos), (data) => {
                _attackPosition = data;
                // The reply may arrive after HideClick; the value is still stored, but no tag is
                // shown.
                if (_isClick)
                {
                    ShowAtkPos();
                }
            });
        }
    }

    void ShowAtkPos()//显示攻打顺位
    {
        // A reply of 0 or less shows nothing.
        if (_attackPosition > 0)
        {
            _imgAtkPos.gameObject.SetActive(true);
            _txtAtkPos.text = string.Format(Lang.Get("第{0}位"), _attackPosition);
            // The colour is reset to alpha 0 before fading, so a new show restarts rather than
            // continuing a fade already in progress.
            _txtAtkPos.transform.DOKill();
            _txtAtkPos.color = DEFAULT_INVISIBLE_COLOR;
            // Fade in over 0.5 s, stay at 1 for 1 s (fading 1 to 1), then fade out over 0.5 s:
            // about 2 s in all; the image below runs the same sequence.
            _txtAtkPos.DOFade(1, 0.5f).OnComplete(() =>
            {
                _txtAtkPos.DOFade(1, 1f).OnComplete(() =>
                {
                    _txtAtkPos.DOFade(0, 0.5f).OnComplete(() =>
                    {
                    });
                });
            });

            _imgAtkPos.transform.DOKill();
            _imgAtkPos.color = DEFAULT_INVISIBLE_COLOR2;
            _imgAtkPos.DOFade(1, 0.5f).OnComplete(() =>
            {
                _imgAtkPos.DOFade(1, 1f).OnComplete(() =>
                {
                    _imgAtkPos.DOFade(0, 0.5f).OnComplete(() =>
                    {
                    });
                });
            });
        }
    }

    public void SetInfo(P_BHB_Fleet info)
    {
        // New info hides any attack-order tag left from earlier and resets it to invisible.
        _imgAtkPos.gameObject.SetActive(false);
        _txtAtkPos.transform.DOKill();
        _imgAtkPos.transform.DOKill();
        _txtAtkPos.color = DEFAULT_INVISIBLE_COLOR;
        _imgAtkPos.color = DEFAULT_INVISIBLE_COLOR2;
        _fleetInfo = info;
        RefreshUI();
        UI.gameObject.SetActive(true);
    }

    public int GetID()
    {
        return _fleetInfo.team_id;
    }

    public int GetPos()
    {
        return _fleetInfo.pos;
    }

    public void SetPosX(float x)
    {
        // Only x is changed; y and z keep what the anchor placement gave.
        Vector3 v = UI.transform.localPosition;
        v.x = x;
        UI.transform.localPosition = v;
    }

    public void ShowClick()
    {
        _isClick = true;
        _iconMain.transform.localScale = _localScale_click;

        RefreshEffectVisible();
    }
    public void HideClick()
    {
        _isClick = false;
        _iconMain.transform.localScale = Vector3.one;
        RefreshEffectVisible();
    }
    void RefreshEffectVisible()
    {
        _effect.gameObject.SetActive(_isClick);
    }

    void RefreshStatusText()
    {
        // Values outside 0 to 4 fall through to the default label.
        switch (_fleetInfo.b_status)
        {
            case 0:
                _txtStatus.text = Lang.Get("准备就绪");
                break;
            case 1:
                _txtStatus.text = Lang.Get("等待");
                break;
            case 2:
                _txtStatus.text = Lang.Get("等待救援...");
                break;
            case 3:
                _txtStatus.text = Lang.Get("突击");
                break;
            case 4:
                _txtStatus.text = Lang.Get("再战");
                break;
            default:
                _txtStatus.text = Lang.Get("待命");
                break;
        }

    }
    void RefreshUI()
    {
        // The sprite name is "fleet" plus the team's sequence number, e.g. team_seq 2 gives
        // "fleet2".
        _iconMain.sprite = _BHB_MainMod.GetSprite("fleet" + Singleton<ShipYardInfo>.Instance.GetTeamInfoByTeamId(_fleetInfo.team_id).team_seq.ToString());
        _txtNum.text = _fleetInfo.soldier.ToString();
        RefreshStatusText();
        // Called after the soldier count is written, so for status 2 the countdown replaces the
        // count.
        RefreshTimeText();
    }
    public void RefreshTimeText()
    {
        // Every timer tick calls this method, but it only changes the text for status 2 fleets,
        // using retreat_ts.
        if (_fleetInfo.b_status == 2)
        {
            _txtNum.text = WorldUtils.getLastTime(_fleetInfo.retreat_ts);
        }
    }

}
