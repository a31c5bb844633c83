/*
 * Builds the dialog for declaring an attack on a world target: choosing a single or multiple
 * attack scale, one of two war types for that scale, and the cost to pay, then handing the result
 * to the fleet action dialog. OnShow sets the target, sometimes fetches a jammer count from the
 * server first, and DoShow collects reach times from the main base, moons and an event copy base
 * into _baseReachList. InitScaleAndTime and ChangeAttackScale then refresh labels and call
 * SetTarget. SetTarget runs GetActionTimeEnable for each base, turns the attack button on or off
 * and fills the shared _actionParams. The attack button passes _actionParams on and closes the
 * dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handlers wired in InitRef read _targetInfo and _baseReachList, so they expect DoShow to have
/// filled those fields first.
/// </summary>
public class _D_CreateAttackPlayer : Dialog
{
    /// <summary>
    /// Values double as indexes into _attackTypeBanner and as keys of _attackTypeNode: Single is
    /// panel 0 and Multiple is panel 1.
    /// </summary>
    private enum AttackScale
    {
        Single, Multiple
    }

    /// <summary>
    /// UI references for one scale's panel: a cost line, two selectable war-type options and, on
    /// the single panel only, a travel time label.
    /// </summary>
    private class AttackTypePanel
    {
        public GameObject panel;
        public Text textCost;
        public Text textTyep1;
        public Text textTyep2;
        public Text textTime;
        public Button costButton;
        public Button selectButtonType1;
        public Button selectButtonType2;
        public Image imageType1;
        public Image imageType2;
    }

    private Text _textTitle;
    private Text _txtTarget;
    private Text _txtPosition;
    private Text _txtTime;
    private P_WorldUnitInfo _targetInfo;
    private AttackScale _currentScaleType;
    private Button _singleInactivationButton;
    private Button _singleActivationButton;
    private Button _multipleInactivationButton;
    private Button _multipleActivationButton;

    /// <summary>
    /// Holds two panels, one per AttackScale, built in InitRef from the objects Inf_01 and Inf_02.
    /// </summary>
    private AttackTypePanel[] _attackTypeBanner;
    /// <summary>
    /// For each scale, the war type at index 0 backs option 1 and the one at index 1 backs option
    /// 2; every scale change resets the selection to index 0.
    /// </summary>
    private static readonly Dictionary<AttackScale, List<PlayerWarType>> _attackTypeNode = new Dictionary<AttackScale, List<PlayerWarType>>()
{
{ AttackScale.Single, new List<PlayerWarType>(){ PlayerWarType.Blitz,PlayerWarType.NewBlitz} },
{ AttackScale.Multiple,new List<PlayerWarType>(){PlayerWarType.Assault,PlayerWarType.Crusade} }
};

    /// <summary>
    /// Selected war type; it drives the cost, the reach checks and the contents of _actionParams.
    /// </summary>
    private PlayerWarType _currentSailingType;

    private Button _attackButton;

    private bool _enableAttack;

    /// <summary>
    /// Recomputed by SetTypeCostAf before each use; 0 makes the attack free.
    /// </summary>
    private int _type_CostAF; //type航行力消耗

    /// <summary>
    /// SetTypeCostAf indexes this array by the PlayerWarType value minus one, so the four entries
    /// follow that enum's order.
    /// </summary>
    private static int[] _type_CostAF_default = { 5, 10, 20, 5 };//type航行力消耗

    //type飞行时间延长
    public static Dictionary<PlayerWarType, int> _type_DeltaReachTime = new Dictionary<PlayerWarType, int>
    {
{ PlayerWarType.Blitz, 0 },
{ PlayerWarType.Assault, 300 },
{ PlayerWarType.Crusade, 600 },
{ PlayerWarType.NewBlitz, 0},
};

    /// <summary>
    /// Shared result that SetTarget overwrites on every refresh and SetActionType hands to the
    /// fleet action dialog.
    /// </summary>
    private ActionTypeParams _actionParams = new ActionTypeParams();

    private Sprite _selectSprite;
    private Sprite _unselectSprite;
    private Color _selectColor;
    private Color _unselectColor;

    /// <summary>
    /// Reach time in seconds from each base that may join, with the jammer delay included; DoShow
    /// rebuilds it, and SetTarget and GetMultipleTime read it.
    /// </summary>
    private Dictionary<BaseType, int> _baseReachList = new Dictionary<BaseType, int>();

    /// <summary>
    /// Position of the base with the shortest raw reach time, found in DoShow.
    /// </summary>
    private int _nearestBasePos;
    /// <summary>
    /// Shortest raw reach time, without the jammer delay; it is passed as the basic time into
    /// SetTarget.
    /// </summary>
    private int reachTime;
    /// <summary>
    /// Number of jammers around the target; each one adds 60 seconds to every base's reach time.
    /// </summary>
    private int jammerCount;

    /// <summary>
    /// Looks up widgets and wires the handlers once; the handlers depend on state that OnShow and
    /// DoShow set later.
    /// </summary>
    protected override void InitRef()
    {
        _textTitle = cuh.Get<Text>("Text_Title");
        _txtTarget = cuh.Get<Text>("_txtTarget");
        _txtPosition = cuh.Get<Text>("_txtPosition");
        _txtTime = cuh.Get<Text>("_txtTime");
        _selectSprite = JDResources.Load<Sprite>("Button/btn_217");
        _unselectSprite = JDResources.Load<Sprite>("Button/btn_216");
        _selectColor = new Color(1, 1, 1, 1);
        _unselectColor = new Color(0, 0.6f, 0.8f, 1);

        _attackButton = cuh.Get<Button>("newAttackButton");

        // Each scale has two buttons, one shown while that scale is active and one while it is
        // not; the handlers swap which of the four is visible.
        _singleInactivationButton = transform.Find<Button>("_battleTypeMod_03_new/Main/Banner/Button_01_02");
        _singleActivationButton = transform.Find<Button>("_battleTypeMod_03_new/Main/Banner/Button_01_01");
        _multipleInactivationButton = transform.Find<Button>("_battleTypeMod_03_new/Main/Banner/Button_02_02");
        _multipleActivationButton = transform.Find<Button>("_battleTypeMod_03_new/Main/Banner/Button_02_01");

        // Acts only when Single is current; switching resets the war type to index 0 of the
        // Multiple list and refreshes the panels.
        _multipleInactivationButton.onClick.AddListener(() =>
        {
            if (_currentScaleType == AttackScale.Single)
            {
                _multipleActivationButton.gameObject.SetActive(true);
                _multipleInactivationButton.gameObject.SetActive(false);
                _singleActivationButton.gameObject.SetActive(false);
                _singleInactivationButton.gameObject.SetActive(true);
                _currentScaleType = AttackScale.Multiple;
                _currentSailingType = _attackTypeNode[_currentScaleType][0];
                ChangeAttackScale();
            }
        });
        _singleInactivationButton.onClick.AddListener(() =>
        {
            // Ruins and star gate targets refuse single attacks, so the click shows a message and
            // leaves the scale unchanged.
            if (_targetInfo.GetPlanetType() == PlanetType.CircularRuins || _targetInfo.GetPlanetType() == PlanetType.Act2108StarGate)
            {
                MessageManager.Show(Lang.Get("{0}不允许单人进攻", _targetInfo.planet_name2));
                return;
            }
            _multipleActivationButton.gameObject.SetActive(false);
            _multipleInactivationButton.gameObject.SetActive(true);
            _singleActivationButton.gameObject.SetActive(true);
            _singleInactivationButton.gameObject.SetActive(false);
            _currentScaleType = AttackScale.Single;
            _currentSailingType = _attackTypeNode[_currentScaleType][0];
            ChangeAttackScale();
        });

        // Two panels are created, because _attackTypeNode has two scales.
        _attackTypeBanner = new AttackTypePanel[_attackTypeNode.Count];
        for (var i = 0; i < _attackTypeBanner.Length; i++)
        {
            var typePanel = new AttackTypePanel();
            typePanel.panel = transform.Find("_battleTypeMod_03_new/Main/Inf_0" + (i + 1)).gameObject;
            typePanel.textCost = transform.Find<Text>("_battleTypeMod_03_new/Main/Inf_0" + (i + 1) + "/01/costText");
            typePanel.costButton = transform.Find<Button>("_battleTypeMod_03_new/Main/Inf_0" + (i + 1) + "/01/Icon");
            typePanel.textTyep1 = transform.Find<Text>("_battleTypeMod_03_new/Main/Inf_0" + (i + 1) + "/02/Text");
            typePanel.selectButtonType1 = transform.Find<Button>("_battleTypeMod_03_new/Main/Inf_0" + (i + 1) + "/02");
            typePanel.textTyep2 = transform.Find<Text>("_battleTypeMod_03_new/Main/Inf_0" + (i + 1) + "/03/Text");
            typePanel.selectButtonType2 = transform.Find<Button>("_battleTypeMod_03_new/Main/Inf_0" + (i + 1) + "/03");
            // Only the single panel gets a time label; SetTarget writes textTime only in Single
            // scale, so the unassigned field on the other panel is never read.
            if (i == 0)
            {
                typePanel.textTime = transform.Find<Text>("_battleTypeMod_03_new/Main/Inf_0" + (i + 1) + "/04/Text");
            }
            typePanel.imageType1 = transform.Find<Image>("_battleTypeMod_03_new/Main/Inf_0" + (i + 1) + "/02/Button");
            typePanel.imageType2 = transform.Find<Image>("_battleTypeMod_03_new/Main/Inf_0" + (i + 1) + "/03/Button");

            // The item tip shows how many items are needed: the cost divided by 5, rounded up, so
            // a cost of 12 gives 3.
            typePanel.costButton.onClick.AddListener(() =>
            {
                DialogManager.Show<_D_ItemTip>().OnShow(10034, Mathf.CeilToInt(_type_CostAF / 5f), typePanel.costButton.transform.position, true);
            });

            // The lambda captures this iteration's typePanel, so each panel's buttons restyle
            // their own images. Option 1 picks index 0 of the current scale and recomputes
            // everything through SetTarget.
            typePanel.selectButtonType1.onClick.AddListener(() =>
            {
                typePanel.imageType1.sprite = _selectSprite;
                typePanel.imageType2.sprite = _unselectSprite;
                typePanel.textTyep1.color = _selectColor;
                typePanel.textTyep2.color = _unselectColor;
                _currentSailingType = _attackTypeNode[_currentScaleType][0];
                SetTarget(_targetInfo, reachTime);
            });

            // Option 2 picks index 1 of the current scale's list, for example NewBlitz in Single
            // or Crusade in Multiple.
            typePanel.selectButtonType2.onClick.AddListener(() =>
            {
                typePanel.imageType1.sprite = _unselectSprite;
                typePanel.imageType2.sprite = _selectSprite;
                typePanel.textTyep1.color = _unselectColor;
                typePanel.textTyep2.color = _selectColor;
                _currentSailingType = _attackTypeNode[_currentScaleType][1];
                SetTarget(_targetInfo, reachTime);
            });
            _attackTypeBanner[i] = typePanel;
        }

        _attackTypeBanner[0].textTyep1.text = Lang.Get("击飞、掠夺");
        _attackTypeBanner[0].textTyep2.text = Lang.Get("不掠夺、不击飞");


        _attackButton.onClick.AddListener(ChoseActionType);
        // While the dialog is open, a world buff update recomputes labels, option visibility and
        // _actionParams; a hidden dialog skips the work.
        EventCenter.Instance.WorldBuffUpdate.AddListener(() =>
        {
            if (gameObject.activeSelf)
            {
                RefreshButtonText();
                RefreshSingleButtonShow();
                RefreshMultipleButtonShow();
                SetTarget(_targetInfo, reachTime);
            }
        });

    }

    private bool StartNightProtection()
    {
        return false;
    }

    /// <summary>
    /// Resets to Single with its first war type. Ruins and star gate targets instead start in
    /// Multiple, because single attacks are refused there. The Multiple button caption also depends
    /// on the kind of target.
    /// </summary>
    private void InitScaleAndTime()
    {
        _currentScaleType = AttackScale.Single;
        _currentSailingType = _attackTypeNode[_currentScaleType][0];
        _multipleActivationButton.gameObject.SetActive(false);
        _multipleInactivationButton.gameObject.SetActive(true);
        _singleActivationButton.gameObject.SetActive(true);
        _singleInactivationButton.gameObject.SetActive(false);
        if (_targetInfo.GetPlanetType() == PlanetType.CircularRuins || _targetInfo.GetPlanetType() == PlanetType.Act2108StarGate)
        {
            _currentScaleType = AttackScale.Multiple;
            _currentSailingType = _attackTypeNode[_currentScaleType][0];
            _multipleActivationButton.gameObject.SetActive(true);
            _multipleInactivationButton.gameObject.SetActive(false);
            _singleActivationButton.gameObject.SetActive(false);
            _singleInactivationButton.gameObject.SetActive(true);
            _multipleActivationButton.transform.Find<JDText>("Text").text = Lang.Get("集结宣战");
            _multipleInactivationButton.transform.Find<JDText>("Text").text = Lang.Get("集结宣战");
        }
        else
        {
            _multipleActivationButton.transform.Find<JDText>("Text").text = Lang.Get("联合进攻");
            _multipleInactivationButton.transform.Find<JDText>("Text").text = Lang.Get("联合进攻");
        }
        // ChangeAttackScale has to follow, so the panels and _actionParams match the scale chosen
        // above.
        ChangeAttackScale();
    }

    /// <summary>
    /// Marks option 1 as selected, shows only the current scale's panel and then refreshes the
    /// texts, option visibility and cost.
    /// </summary>
    private void ChangeAttackScale()
    {
        _attackTypeBanner[(int)_currentScaleType].imageType1.sprite = _selectSprite;
        _attackTypeBanner[(int)_currentScaleType].imageType2.sprite = _unselectSprite;
        _attackTypeBanner[(int)_currentScaleType].textTyep1.color = _selectColor;
        _attackTypeBanner[(int)_currentScaleType].textTyep2.color = _unselectColor;
        for (var i = 0; i < _attackTypeBanner.Length; i++)
        {
            _attackTypeBanner[i].panel.SetActive(i == (int)_currentScaleType);
        }
        RefreshButtonText();
        RefreshSingleButtonShow();
        RefreshMultipleButtonShow();
        // Runs last: GetMultipleTime also toggles the attack button, and this call sets its final
        // state for the selected war type.
        SetTarget(_targetInfo, reachTime);
    }

    /// <summary>
    /// In Multiple scale the options show the gathering time for each war type; in Single scale
    /// they show descriptive text.
    /// </summary>
    private void RefreshButtonText()
    {
        if (_currentScaleType == AttackScale.Multiple)
        {
            _attackTypeBanner[1].textTyep1.text = GetMultipleTime(_attackTypeNode[_currentScaleType][0]);
            _attackTypeBanner[1].textTyep2.text = GetMultipleTime(_attackTypeNode[_currentScaleType][1]);
        }
        else
        {
            _attackTypeBanner[0].textTyep1.text = GetSingleText(_attackTypeNode[_currentScaleType][0]);
            _attackTypeBanner[0].textTyep2.text = GetSingleText(_attackTypeNode[_currentScaleType][1]);
        }
    }

    /// <summary>
    /// Besides returning text, it sets _enableAttack and the attack button for the given war type
    /// across all bases. minLenght is the shortest total time of any base, whether enabled or not.
    /// Example: bases at 250 and 700 seconds under Assault give totals of 550 and 700, so the text
    /// shows 550.
    /// </summary>
    private string GetMultipleTime(PlayerWarType scaleType)
    {
        string text = "";

        _enableAttack = false;
        var timelenght = -1;
        var minLenght = -1;
        foreach (var item in _baseReachList)
        {
            var enableSettings = GetActionTimeEnable(scaleType, item.Value);
            _enableAttack = _enableAttack || enableSettings.enable;
            // -1 marks "no value yet", so the first base seeds the minimum.
            if (minLenght < 0)
            {
                minLenght = enableSettings.totalTime;
            }
            minLenght = Mathf.Min(minLenght, enableSettings.totalTime);
            if (enableSettings.enable)
            {
                if (timelenght < 0)
                {
                    timelenght = enableSettings.totalTime;
                }
                timelenght = Mathf.Min(timelenght, enableSettings.totalTime);
            }
        }

        _attackButton.gameObject.SetActive(_enableAttack);

        // An empty _baseReachList leaves minLenght at -1, which shows the too-far text.
        if (minLenght >= 0)
        {
            var isNight = StartNightProtection();
            SetTypeCostAf();
            if (isNight)
            {
                string nightText = "";
                if ((int)Uinfo.Instance.Bag.GetItemCount(10034) * 5 >= _type_CostAF)
                {
                    nightText = string.Format(Lang.Get("{0}*2"), Cfg.Item.GetItemName(10034));
                }
                else
                {
                    nightText = string.Format(Lang.Get("{0}*10"), Lang.Get("行动力"));
                }
                text = Lang.Get("集结时间:{0}({1})", WorldUtils.CountTime(minLenght), nightText);
            }
            else
            {
                text = Lang.Get("集结时间:{0}", WorldUtils.CountTime(minLenght));
            }
        }
        else
        {
            text = Lang.Get("距离过远");
        }

        return text;
    }

    /// <summary>
    /// SetTypeCostAf here prices _currentSailingType, not the scaleType argument. For NewBlitz,
    /// ruins and star gate targets get the same label that GetAttackTypeName gives NewBlitz.
    /// </summary>
    private string GetSingleText(PlayerWarType scaleType)
    {
        var isNight = StartNightProtection();
        SetTypeCostAf();
        string text = "";
        switch (scaleType)
        {
            case PlayerWarType.Blitz:
                if (isNight)
                {
                    string nightText = "";
                    if ((int)Uinfo.Instance.Bag.GetItemCount(10034) * 5 >= _type_CostAF)
                    {
                        nightText = string.Format(Lang.Get("{0}*2"), Cfg.Item.GetItemName(10034));
                    }
                    else
                    {
                        nightText = string.Format(Lang.Get("{0}*10"), Lang.Get("行动力"));
                    }
                    text = Lang.Get("击飞、掠夺({0})", nightText);
                }
                else
                {
                    text = Lang.Get("击飞、掠夺");
                }

                break;
            case PlayerWarType.NewBlitz:
                if (_targetInfo.GetPlanetType() == PlanetType.CircularRuins || _targetInfo.GetPlanetType() == PlanetType.Act2108StarGate)
                {
                    text = Lang.Get("前哨战");
                }
                else
                {
                    text = Lang.Get("不击飞、不掠夺");
                }
                break;
        }

        return text;
    }

    /// <summary>
    /// In Single scale, if option 2 is visible, it is hidden and option 1 (index 0) is forced as
    /// the selection. Nothing in this class shows panel 0's option 2 again.
    /// </summary>
    private void RefreshSingleButtonShow()
    {
        if (_currentScaleType != AttackScale.Single)
        {
            return;
        }
        StartNightProtection();
        if (_attackTypeBanner[0].selectButtonType2.gameObject.activeSelf)
        {
            _currentSailingType = _attackTypeNode[_currentScaleType][0];
            _attackTypeBanner[0].imageType1.sprite = _selectSprite;
            _attackTypeBanner[0].textTyep1.color = _selectColor;

            _attackTypeBanner[0].imageType2.sprite = _unselectSprite;
            _attackTypeBanner[0].textTyep2.color = _unselectColor;
            _attackTypeBanner[0].selectButtonType2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Makes sure the Multiple panel offers both war types.
    /// </summary>
    private void RefreshMultipleButtonShow()
    {
        if (_currentScaleType != AttackScale.Multiple)
        {
            return;
        }
        if (!_attackTypeBanner[1].selectButtonType2.gameObject.activeSelf)
        {
            _attackTypeBanner[1].selectButtonType2.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Evaluates _currentSailingType for every base in _baseReachList. The attack is enabled if any
    /// base passes GetActionTimeEnable. The shown time is the shortest total over all bases, while
    /// _actionParams.time is the shortest total among enabled bases, or -1. Example: Blitz with
    /// bases at 250 and 400 seconds enables only the first, giving time 250.
    /// </summary>
    public void SetTarget(P_WorldUnitInfo targetInfo, int basicReachTime)
    {
        var basic_ReachTime = basicReachTime;
        _enableAttack = false;
        var timelenght = -1;
        var minLenght = -1;
        foreach (var item in _baseReachList)
        {
            var enableSettings = GetActionTimeEnable(_currentSailingType, item.Value);
            _enableAttack = _enableAttack || enableSettings.enable;
            if (minLenght < 0)
            {
                minLenght = enableSettings.totalTime;
            }
            minLenght = Mathf.Min(minLenght, enableSettings.totalTime);
            if (enableSettings.enable)
            {
                if (timelenght < 0)
                {
                    timelenght = enableSettings.totalTime;
                }
                timelenght = Mathf.Min(timelenght, enableSettings.totalTime);
            }
        }

        _attackButton.gameObject.SetActive(_enableAttack);

        var text = "";
        if (minLenght >= 0)
        {
            text = Lang.Get("行军时间{0}", WorldUtils.CountTime(minLenght));
        }
        else
        {
            text = Lang.Get("距离过远");
        }

        // Only the single panel has a time label.
        if (_currentScaleType == AttackScale.Single)
        {
            _attackTypeBanner[(int)_currentScaleType].textTime.text = text;
        }

        _actionParams.name = GetAttackTypeName(_currentSailingType);
        _actionParams.type = _currentSailingType;
        _actionParams.time = timelenght;

        // A new P_Item is created on each call; the cost cases below fill in its id and count.
        _actionParams.cost = new P_Item();
        _actionParams.basicTime = basic_ReachTime;
        _actionParams.scaleTypeName = GetAttackScaleName(_currentScaleType);

        // Each item covers 5 cost points: with a cost of 10 and 3 items, 15 ≥ 10, so 2 items are
        // charged.
        var hasBrick = (int)Uinfo.Instance.Bag.GetItemCount(10034);

        SetTypeCostAf();

        // A free attack hides the cost button, records count 0 under id 13 and returns before the
        // item check.
        if (_type_CostAF == 0)
        {
            _attackTypeBanner[(int)_currentScaleType].costButton.gameObject.SetActive(false);
            _attackTypeBanner[(int)_currentScaleType].textCost.text = Lang.Get("无消耗航行");
            _actionParams.cost.id = 13;
            _actionParams.cost.count = 0;
            return;
        }

        // Items can pay only when the target is not a ruin or star gate. In those places, or when
        // items fall short, the raw cost is recorded under id 13.
        if (hasBrick * 5 >= _type_CostAF && _targetInfo.GetPlanetType() != PlanetType.Act2108StarGate
            && _targetInfo.GetPlanetType() != PlanetType.CircularRuins)
        {
            _actionParams.cost.id = 10034;
            _actionParams.cost.count = Mathf.CeilToInt(_type_CostAF / 5f);
            _attackTypeBanner[(int)_currentScaleType].costButton.gameObject.SetActive(true);
            _attackTypeBanner[(int)_currentScaleType].textCost.text = string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(10034), _actionParams.cost.count);
        }
        else
        {
            _actionParams.cost.id = 13;
            _actionParams.cost.count = _type_CostAF;
            _attackTypeBanner[(int)_currentScaleType].textCost.text = string.Format(Lang.Get("{0}x{1}"), Lang.Get("消耗行动力"), _actionParams.cost.count.ToString());
            _attackTypeBanner[(int)_currentScaleType].costButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Display name stored in _actionParams; any type not listed gives an empty string.
    /// </summary>
    private string GetAttackTypeName(PlayerWarType type)
    {
        var name = "";
        switch (type)
        {
            case PlayerWarType.Blitz:
                name = Lang.Get("闪电战");
                break;
            case PlayerWarType.Assault:
                name = Lang.Get("突袭战");
                break;
            case PlayerWarType.Crusade:
                name = Lang.Get("远征战");
                break;
            case PlayerWarType.NewBlitz:
                name = Lang.Get("前哨战");
                break;
        }

        return name;
    }

    /// <summary>
    /// For ruins and star gate targets, only Blitz costs its default and every other type is free.
    /// Elsewhere the cost is the default minus the chief's reduction, floored at 0: 10 minus 3
    /// gives 7, and 10 minus 12 gives 0.
    /// </summary>
    private void SetTypeCostAf()
    {
        var isNight = StartNightProtection();
        var attackIndex = (int)_currentSailingType - 1;
        if (_targetInfo.GetPlanetType() == PlanetType.CircularRuins || _targetInfo.GetPlanetType() == PlanetType.Act2108StarGate)
        {
            _type_CostAF = _currentSailingType == PlayerWarType.Blitz ? _type_CostAF_default[attackIndex] : 0;
        }
        else
        {
            if (isNight && _currentSailingType != PlayerWarType.NewBlitz)
            {
                _type_CostAF = Mathf.Max(0, _type_CostAF_default[attackIndex] - Cfg.ChiefRights.GetBaseWarAFbuf(Uinfo.Instance.Player.Info.uchief));
                _type_CostAF += 10;
            }
            else
            {
                _type_CostAF = Mathf.Max(0, _type_CostAF_default[attackIndex] - Cfg.ChiefRights.GetBaseWarAFbuf(Uinfo.Instance.Player.Info.uchief));
            }
        }
    }

    /// <summary>
    /// Static rule per war type, applied to a base's reach time in seconds (jammer delay already
    /// added by DoShow). Each case can disable the type or pad its total time with the extra time
    /// from _type_DeltaReachTime.
    /// </summary>
    public static P_ActionTimeEnable GetActionTimeEnable(PlayerWarType type, int _basic_ReachTime)
    {
        var info = new P_ActionTimeEnable();
        info.actionType = type;
        info.basicTime = _basic_ReachTime;
        // Defaults: the total equals the basic time and the type is enabled; the cases below
        // adjust these.
        info.totalTime = info.basicTime;
        info.enable = true;
        switch (info.actionType)//行动
        {
            case PlayerWarType.NewBlitz:
                info.enable = true;
                break;
            // Blitz is allowed only up to 300 seconds, with no padding.
            case PlayerWarType.Blitz:
                if (_basic_ReachTime > 300)
                {
                    info.enable = false;
                }
                else
                {
                    info.enable = true;
                }
                break;
            // Assault is allowed up to 600 seconds; times of 300 or less are padded by 300, so 200
            // becomes 500.
            case PlayerWarType.Assault:
                if (_basic_ReachTime > 600)
                {
                    info.enable = false;
                }
                else if (_basic_ReachTime > 300)
                {
                    info.enable = true;
                }
                else//小于300秒
                {
                    info.enable = true;
                    info.totalTime = _basic_ReachTime + _type_DeltaReachTime[PlayerWarType.Assault];
                }
                break;
            // Crusade is always allowed. Times up to 300 are padded by 600, so 200 becomes 800.
            // Times from 301 to 600 get the Assault padding of 300, so 400 becomes 700, and longer
            // times stay as they are.
            case PlayerWarType.Crusade:
                if (_basic_ReachTime > 600)
                {
                    info.enable = true;
                }
                else if (_basic_ReachTime > 300)
                {
                    info.enable = true;
                    info.totalTime = _basic_ReachTime + _type_DeltaReachTime[PlayerWarType.Assault];
                }
                else
                {
                    info.enable = true;
                    info.totalTime = _basic_ReachTime + _type_DeltaReachTime[PlayerWarType.Crusade];
                }
                break;

        }

        return info;
    }

    /// <summary>
    /// Display name of the scale, stored in _actionParams.
    /// </summary>
    private string GetAttackScaleName(AttackScale scale)
    {
        var name = "";
        switch (scale)
        {
            case AttackScale.Single:
                name = Lang.Get("单人攻击");
                break;
            case AttackScale.Multiple:
                name = Lang.Get("合作攻击");
                break;
        }

        return name;
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
    }

    /// <summary>
    /// Entry point: sets the target and title and resets jammerCount. Depending on the target type
    /// it fetches the jammer count before DoShow, shows directly, or closes.
    /// </summary>
    public void OnShow(P_WorldUnitInfo targetInfo)
    {
        _targetInfo = targetInfo;

        this._textTitle.text = _targetInfo.GetPlanetType() == PlanetType.CircularRuins || _targetInfo.GetPlanetType() == PlanetType.Act2108StarGate
            ? _targetInfo.planet_name2 : Lang.Get("基地战（对玩家）");
        _txtTarget.text = targetInfo.GetPlanetLvName();
        _txtPosition.text = string.Format(Lang.Get("坐标:{0}"), WorldPositionCul.PlanetId_to_WorldPos_String(_targetInfo.planet_id));
        // Reset so that target types which skip the query add no jammer delay.
        jammerCount = 0;
        switch (targetInfo.GetPlanetType())
        {
            case PlanetType.Asteroid:
            case PlanetType.DeadStar:
            case PlanetType.Moon:
                {
                    // Touch is blocked while waiting; DoShow runs only in the reply callback, so
                    // the dialog fills after the jammer count arrives.
                    Rpc.SendWithTouchBlocking<P_getTargetAroundJammer>("getTargetAroundJammer",
                        Json.ToJsonString(_targetInfo.planet_id), (dataResult) =>
                        {
                            jammerCount = dataResult.count;
                            DoShow();
                        });
                }
                break;
            case PlanetType.Player:
            case PlanetType.Act2108StarGate:
            case PlanetType.CircularRuins:
            case PlanetType.Act2108CopyBase:
                DoShow();
                break;
            default:
                // Other target types are not handled by this dialog, so it closes.
                Close();
                break;
        }



    }

    /// <summary>
    /// Builds _baseReachList from the main base, each moon that passes the range check and, inside
    /// the event area, the copy base, each with 60 seconds per jammer added. It tracks the nearest
    /// base by raw time, sets the label listing the bases that can join, then sets up the scale and
    /// shows the dialog.
    /// </summary>
    public void DoShow()
    {
        _nearestBasePos = Uinfo.Instance.Player.Info.castle_id;
        reachTime = WorldUtils.Inst.GetReachTimeFromBaseToBase(_nearestBasePos, _targetInfo.planet_id, _targetInfo.GetPlanetType(), PlayerWarType.Undefine);
        var areaRec = WorldPositionCul.GetAreaIndex(_targetInfo.planet_id);
        var sameArea = areaRec == WorldPosition.GetPlayerAreaIndex();
        int tempTime;
        string resultText = null;
        _baseReachList.Clear();
        var allBaseInRange = true;
        // Ruins and star gate targets use a separate fleet action type for the range check.
        var actionType = (_targetInfo.GetPlanetType() == PlanetType.CircularRuins || _targetInfo.GetPlanetType() == PlanetType.Act2108StarGate) ?
            FLEET_ACTION_TYPE.CIRCLE_RUINS : FLEET_ACTION_TYPE.CREATE_PLAYERATTACK;
        if (WorldUtils.Inst.CheckFleetCrossArea(BaseType.MainBase, actionType, _targetInfo.planet_id, sameArea, sameArea, Singleton<PlayerInfo>.Instance.Info.castle_id))
        {
            // Dictionary.Add throws on a repeated key, so each base type can enter the list only
            // once.
            _baseReachList.Add(BaseType.MainBase, reachTime + jammerCount * 60);
            resultText = GameText.GetBaseName(BaseType.MainBase);
        }
        else
        {
            allBaseInRange = false;
        }
        foreach (var item in Uinfo.Instance.Moon.MoonList)
        {
            // Entries with a position of 0 or less are skipped and do not clear allBaseInRange.
            if (item.Value > 0)
            {
                if (WorldUtils.Inst.CheckFleetCrossArea(item.Key, actionType, _targetInfo.planet_id, sameArea, areaRec == WorldPositionCul.GetAreaIndex(item.Value), 0))
                {
                    tempTime = WorldUtils.Inst.GetReachTimeFromBaseToBase(item.Value, _targetInfo.planet_id, _targetInfo.GetPlanetType(), PlayerWarType.Undefine);
                    _baseReachList.Add(item.Key, tempTime + jammerCount * 60);
                    if (resultText == null)
                    {
                        resultText = GameText.GetBaseName(item.Key);
                    }
                    else
                    {
                        resultText = string.Format("{0},{1}", resultText, GameText.GetBaseName(item.Key));
                    }
                    // The nearest base is found by raw time; the jammer delay is the same for
                    // every base, so it cannot change which base is nearest.
                    if (tempTime < reachTime)
                    {
                        reachTime = tempTime;
                        _nearestBasePos = item.Value;
                    }
                }
                else
                {
                    allBaseInRange = false;
                }
            }
        }

        // The event copy base joins without a range check, replaces the listed names with its own,
        // and does not change reachTime.
        if (_targetInfo.IsIn2108Area())
        {
            var copyBase = ActInfo_2108.Instance.BaseInfo.castle_id;
            tempTime = WorldUtils.Inst.GetReachTimeFromBaseToBase(copyBase, _targetInfo.planet_id, _targetInfo.GetPlanetType(), PlayerWarType.Undefine);
            _baseReachList.Add(BaseType.CopyBase, tempTime + jammerCount * 60);
            resultText = GameText.GetBaseName(BaseType.CopyBase);
        }
        // The all-bases label applies only when no range check failed; otherwise the label lists
        // the gathered names, or says out of range when there are none.
        if (allBaseInRange)
        {
            _txtTime.text = Lang.Get("全部基地可参战");
        }
        else if (!string.IsNullOrEmpty(resultText))
        {
            _txtTime.text = string.Format(Lang.Get("{0}可参战"), resultText);
        }
        else
        {
            _txtTime.text = Lang.Get("不在宣战范围内");
        }

        // InitScaleAndTime needs _targetInfo and _baseReachList, so it runs after both are set.
        InitScaleAndTime();
        cuh.gameObject.SetActive(true);
    }

    /// <summary>
    /// Attack button handler: passes _actionParams to the fleet action dialog, then closes this
    /// one.
    /// </summary>
    public void ChoseActionType()
    {
        SetActionType();
        Close();
    }

    private void SetActionType()
    {
        // Star gate targets open a different flow of the same fleet action dialog.
        if (_targetInfo.GetPlanetType() == PlanetType.Act2108StarGate)
        {
            DialogManager.Show<_D_FleetAction_base>().OnShowAttackStarGate(_targetInfo, _actionParams);
        }
        else
        {
            DialogManager.Show<_D_FleetAction_base>().OnShowCreatePlayerWar(_targetInfo, _actionParams);
        }
    }
}

/// <summary>
/// Values chosen in this dialog for the fleet action: display names, war type, cost, the shortest
/// enabled total time and the basic reach time.
/// </summary>
public class ActionTypeParams
{
    public string name;
    public PlayerWarType type;
    public string scaleTypeName;
    public P_Item cost;
    public int time;
    public int basicTime;

    /// <summary>
    /// Reach-time limit per war type, matching the 300 and 600 second cutoffs in
    /// GetActionTimeEnable; types with no cutoff give 0.
    /// </summary>
    public int GetMaxTypeTime
    {
        get
        {
            switch (type)
            {
                case PlayerWarType.Blitz:
                    return 300;
                case PlayerWarType.NewBlitz:
                    return 0;
                case PlayerWarType.Assault:
                    return 600;
                case PlayerWarType.Crusade:
                    return 0;
                default:
                    return 0;
            }
        }
    }
}

/// <summary>
/// Result of GetActionTimeEnable for one base: the reach time before and after padding, and whether
/// the war type is allowed.
/// </summary>
public class P_ActionTimeEnable
{
    public int basicTime;
    public int totalTime;
    public PlayerWarType actionType;
    public bool enable;
}

/// <summary>
/// Reply to the jammer query; OnShow copies count into jammerCount.
/// </summary>
internal class P_getTargetAroundJammer
{
    public int count;
}
