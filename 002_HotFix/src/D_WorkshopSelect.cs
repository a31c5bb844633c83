/*
 * Runs the dialog where the player picks how to start a workshop production job, with a material
 * tab and a combat crystal tab. OnShow passes the produce record and mode to both panels, shows
 * the second tab only when an unlock check and a building level check pass, and then always
 * returns to the first tab. The material panel picks a team type from 3 to 6, either from a saved
 * per-user value or from the building level. It lists owned graph items of the matching quality in
 * six fixed slots and shows cost and time. On produce it sends the chosen graph to the produce
 * team object, stores the team type and closes the dialog. _teamType, _qua, _graphBags, _graph and
 * _choosePos must stay in step, and SetButtonImg recomputes them together.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

//打制新武器对话框
public class _D_WorkshopSelect : Dialog
{
    /// <summary>
    /// The two tab panels under Main/Mid_01 and Main/Mid_02, attached as behaviours in InitRef.
    /// </summary>
    _WorkShopMatSelect _normalSelect;
    _WorkShopCombatCrystalSelect _combatSelect;
    Button _closeBtn;
    Button[] _tabBtns;
    /// <summary>
    /// Captured from the buttons at creation: index 0 holds the first button's starting look and is
    /// used as the selected look, index 1 as the unselected look.
    /// </summary>
    Sprite[] _spTabBtn;
    Text[] _textTabBtns;
    Color[] _colorTabBtnText;
    GameObject _objLockBtnTips;
    P_ProduceItem _info;
    WorkshopProduceType _type;
    int _tabIndex = 0;//选项卡意思，0代表材料头盔护甲那块，1代表战斗水晶
    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _closeBtn.onClick.AddListener(Close);

        // Each tab has its own lambda with a fixed index, so a click on either button goes through
        // OnSwitchTab.
        _tabBtns[0].onClick.AddListener(() =>
        {
            OnSwitchTab(0);
        });

        _tabBtns[1].onClick.AddListener(() =>
        {
            OnSwitchTab(1);
        });
    }

    //type代表是生产还是重置
    public void OnShow(P_ProduceItem info, WorkshopProduceType type = WorkshopProduceType.Produce)
    {
        _info = info;
        _type = type;

        //初始化生产武器的界面
        _normalSelect.OnShow(info, type);

        // The combat tab needs both checks. For example, if TimeCrystalUnlockLv is 5 and building
        // 28 is at level 4, the tab is hidden and the lock tips are shown. The combat panel is
        // only given info when the tab is available.
        if (Cfg.IconOpen.IsUnlock(48) &&
           Cfg.Mat.TimeCrystalUnlockLv <= Singleton<BuildingInfo>.Instance.GetBuildingLv(28))
        {
            _tabBtns[1].interactable = true;
            _tabBtns[1].gameObject.SetActive(true);
            _objLockBtnTips.SetActive(false);
            //初始化生产战斗水晶的界面
            _combatSelect.OnShow(info, type);
        }
        else
        {
            _tabBtns[1].interactable = false;
            _tabBtns[1].gameObject.SetActive(false);
            _objLockBtnTips.SetActive(true);
        }

        // Every show starts on tab 0. This also deactivates the combat panel, whatever tab was
        // open last time.
        OnSwitchTab(0);
    }

    protected override void InitRef()
    {
        // Both panels find their own children relative to these objects, so the paths must match
        // the prefab.
        _normalSelect = transform.Find("Main/Mid_01").gameObject.AddBehaviour<_WorkShopMatSelect>();
        _combatSelect = transform.Find("Main/Mid_02").gameObject.AddBehaviour<_WorkShopCombatCrystalSelect>();
        _closeBtn = transform.Find<Button>("Main/CloseBtn");
        _tabBtns = new Button[2];
        _tabBtns[0] = transform.Find<Button>("Main/Menu1/Button1");
        _tabBtns[1] = transform.Find<Button>("Main/Menu1/Button2");

        _spTabBtn = new Sprite[2];
        _spTabBtn[0] = _tabBtns[0].image.sprite;
        _spTabBtn[1] = _tabBtns[1].image.sprite;

        _textTabBtns = new Text[2];
        _textTabBtns[0] = _tabBtns[0].transform.Find<Text>("Text");
        _textTabBtns[1] = _tabBtns[1].transform.Find<Text>("Text");

        _colorTabBtnText = new Color[2];
        _colorTabBtnText[0] = _textTabBtns[0].color;
        _colorTabBtnText[1] = _textTabBtns[1].color;
        _objLockBtnTips = transform.Find<GameObject>("Main/Menu1/Button2_Tips");
    }

    /// <summary>
    /// Trace for tabIndex 1: button 0 gets sprite[1] and text color[1], button 1 gets sprite[0] and
    /// color[0], the material panel hides and the combat panel shows. Any value other than 0 or 1
    /// hides both panels and gives both buttons the unselected look.
    /// </summary>
    void OnSwitchTab(int tabIndex)
    {
        _tabIndex = tabIndex;
        _tabBtns[0].image.sprite = _spTabBtn[_tabIndex == 0 ? 0 : 1];
        _tabBtns[1].image.sprite = _spTabBtn[_tabIndex == 1 ? 0 : 1];
        _textTabBtns[0].color = _colorTabBtnText[_tabIndex == 0 ? 0 : 1];
        _textTabBtns[1].color = _colorTabBtnText[_tabIndex == 1 ? 0 : 1];

        _normalSelect.gameObject.SetActive(_tabIndex == 0);
        _combatSelect.gameObject.SetActive(_tabIndex == 1);
    }
}

//材料生产模块
class _WorkShopMatSelect : JDBehaviour
{
    //材料生产按钮
    private Button _btnProduce;
    //生产消耗描述
    private Text _txtColor;
    //生产所需图纸描述
    private Text _txtDrawing;
    //生产时间描述
    private Text _txtTime;
    //所需晶石描述
    private Text _txtCry;
    //所需金属描述
    private Text _txtMat;
    //所有颜色材料的按钮
    private Button[] _btnColors;
    //材料类型左按钮
    private Button _btnLeft;
    //材料类型右按钮
    private Button _btnRight;
    //所有已拥有的该种材料图纸列表
    private List<P_ItemInBag> _graphBags;
    //生产所选择的材料图纸
    private P_ItemInBag _graph;
    //等级对应的材料类型
    private int _teamType;
    //当前选择的材料类型
    private int _choosePos;
    //当前Bag中的已拥有的图纸颜色（编号）
    private int _qua;
    //移动容器
    private RectTransform _content;
    //升级生产战队的信息
    private P_ProduceItem _info;
    //战队信息
    private MatProduceInfo _produceInfo;
    //图纸列表父物体
    private GameObject _objIcons;
    //无图纸时的提示页
    private GameObject _objFreePage;
    //无图纸时的提示文字
    private Text _txtFreepage;
    //已选择选中框可见性
    private GameObject[] _imgSelects;
    //材料图纸的Icons
    private Image[] _imgIcons;
    //材料图纸拥有数
    private Text[] _txtCounts;
    //材料图纸已选择按钮
    private Button[] _btnSelect;
    //材料图纸未选择按钮
    private Button[] _btnCancel;
    //材料图纸Icon
    private Button[] _btnImgCancel;
    //按钮可用图片
    private Sprite _imgBtnA;
    //按钮禁用图片
    private Sprite _imgBtnB;
    //左移按钮可用图片
    private Sprite _imgLeftA;
    //左移按钮禁用图片
    private Sprite _imgLeftB;
    //右移按钮可用图片
    private Sprite _imgRightA;
    //右移按钮禁用图片
    private Sprite _imgRightB;
    //图片宽度
    int _cardWeight = 154;

    //升级模式（生产、重置）
    private WorkshopProduceType _type;

    /// <summary>
    /// Looks up the UI and wires the buttons once, then listens to two events. Item changes rebuild
    /// the whole panel through OnShow with the last info and type. Resource changes only redraw the
    /// cost and time text.
    /// </summary>
    public override void Awake()
    {
        InitRef();
        InitButton();
        EventCenter.Instance.UpdatePlayerItem.AddListener(()=>
        {
            OnShow(_info, _type);
        });
        EventCenter.Instance.UpdateResInfo.AddListener(() =>
        {
            RefreshInfo();
        });
    }

    public void OnShow(P_ProduceItem info, WorkshopProduceType type = WorkshopProduceType.Produce)
    {
        _info = info;
        _type = type;
        // Fetched with "as", so this is null if building 28's team is not a MatProduceInfo.
        _produceInfo = Singleton<ProduceManager>.Instance.GetProduceTeam(28) as MatProduceInfo;
        //初始的队伍颜色由建筑等级觉得
        int level = Singleton<BuildingInfo>.Instance.GetBuildingLv(28);

        // The number of color buttons shown equals the building level. Level 2 shows green and
        // yellow; level 4 or higher shows all four.
        for (int i = 0; i < _btnColors.Length; i++)
        {
            _btnColors[i].gameObject.SetActive(i < level);
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh user falls back to the
        // level-based team type. Only stored values of 3 or more are used, matching the 3 to 6
        // range that the color buttons write.
        int teamTypeMemory = PlayerPrefs.GetInt(User.Uid + "produceMatLevel");
        _teamType = teamTypeMemory >= 3 ? teamTypeMemory : Cfg.Mat.GetTeamTypeByNeedLv(level);

        // SetButtonImg below recomputes _qua and _graphBags as well, then fills the slots and
        // refreshes the text.
        _qua = Cfg.Mat.GetGraphQua(_teamType);
        _graphBags = Singleton<BagInfo>.Instance.GetAllKindsGraph(_qua);
        SetButtonImg();
        InitData();
        if (_graphBags.Count > 0)
        {
            SelectDefault();
        }

        // Team type 6 is the last color button, so the row is shifted one card left to reveal it.
        // Any other type brings the row back to its start.
        if (_teamType == 6)
        {
            LeftArrowClick();
        }
        else
        {
            RightArrowClick();
        }

        SetArrowButtons();
    }

    /// <summary>
    /// Time is the configured time times the buff multiplier, e.g. 600 × 0.8 = 480. When the record
    /// is busy, its remaining time replaces this line.
    /// </summary>
    void RefreshInfo()
    {
        float buffReduce = Singleton<BuffInfo>.Instance.GetWorkShopReduce();
        float produceTime = Cfg.Mat.GetMatProduceTime(_teamType) * buffReduce;
        _txtTime.text = string.Format(Lang.Get("生产时间 {0}"), GLobal.TimeFormat(produceTime));
        if (_info != null && _info.used == ProduceState.Busy)
        {
            _txtTime.text = string.Format(Lang.Get("等待开始生产时间 {0}"), GLobal.TimeFormat(_info.left_time));
        }
        long[] userRes = { Singleton<ResInfo>.Instance.TotalCrystal, Singleton<ResInfo>.Instance.TotalMetal };
        P_Item[] needNums = Cfg.Mat.GetProductNeed(_teamType);

        // The first template is used whenever the need exceeds what is owned, for either resource.
        // For example, owning 300 crystal against a need of 500 shows "300/500" with the owned
        // part in red.
        string needCry = Lang.Get("<Color=#FF0000FF>{0}</Color>/{1}");
        string needMat = Lang.Get("<Color=#00ff00ff>{0}</Color>/{1}");
        _txtCry.text = string.Format(needNums[0].count > userRes[0] ? needCry : needMat, GLobal.NumFormat(userRes[0]),
            GLobal.NumFormat(needNums[0].count));
        _txtMat.text = string.Format(needNums[1].count > userRes[1] ? needCry : needMat, GLobal.NumFormat(userRes[1]),
            GLobal.NumFormat((needNums[1].count)));


        // The material label is indexed one step above _qua, while the drawing line uses _qua
        // itself and always asks for one graph.
        _txtColor.text = string.Format(Lang.Get("{0}材料生产消耗："), Constans.MatColorName[_qua + 1]);
        _txtColor.color = _ColorConfig.GetQuaColor(_qua + 1) ;
        _txtDrawing.text = string.Format(Lang.Get("{0}x{1}"), Constans.GraphColorName[_qua], 1);
        _txtDrawing.color = _ColorConfig.GetQuaColor(_qua);

        // SetListener replaces the produce handler on each refresh. The closure reads _graph,
        // _teamType, _info and _type at click time, and it needs _info to be set. Produce and
        // ResetProduce go through AddProduceTeam and reopen the workshop with -1. Any other type
        // goes through AddPreProduceTeam and redraws the workshop's _tab4 for building 28. Both
        // callbacks store the team type and close this dialog.
        _btnProduce.onClick.SetListener(() =>
        {
            Game.Instance.AudioManager.PlaySound(AudioType.Sound, 8, 1, 0, 0, 1);
            if (_type == WorkshopProduceType.ResetProduce ||
                    _type == WorkshopProduceType.Produce)
            {
                _produceInfo.AddProduceTeam(_graph, _teamType, _info.id, _type, () =>
                {
                    PlayerPrefs.SetInt(User.Uid + "produceMatLevel", _teamType);
                    var workShp = DialogManager.GetInstanceOfDialog<_D_Workshop>();

                    if (workShp != null)
                        workShp.OnShow(-1);
                    DialogManager.CloseDialog<_D_WorkshopSelect>();
                });
                return;
            }
            _produceInfo.AddPreProduceTeam(_graph, _teamType, _info.id, _type, () =>
            {
                PlayerPrefs.SetInt(User.Uid + "produceMatLevel", _teamType);
                var workShp = DialogManager.GetInstanceOfDialog<_D_Workshop>();
                if (workShp != null)
                    workShp._tab4.OnShow(28, false);
                DialogManager.CloseDialog<_D_WorkshopSelect>();
            });
        });
    }

    /// <summary>
    /// The four color buttons map to team types 3, 4, 5 and 6. SetButtonImg turns this back into a
    /// button index by subtracting 3.
    /// </summary>
    void InitButton()
    {
        _btnColors[0].onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.Sound, 110, 1, 0, 0, 1);
            _teamType = 3;
            SetButtonImg();
        });

        _btnColors[1].onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.Sound, 110, 1, 0, 0, 1);
            _teamType = 4;
            SetButtonImg();
        });

        _btnColors[2].onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.Sound, 110, 1, 0, 0, 1);
            _teamType = 5;
            SetButtonImg();
        });

        _btnColors[3].onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.Sound, 110, 1, 0, 0, 1);
            _teamType = 6;
            SetButtonImg();
        });

        //点击未选中的图纸
        _btnCancel[0].onClick.SetListener(() => { SetChooseButton(0); });
        _btnCancel[1].onClick.SetListener(() => { SetChooseButton(1); });
        _btnCancel[2].onClick.SetListener(() => { SetChooseButton(2); });
        _btnCancel[3].onClick.SetListener(() => { SetChooseButton(3); });
        _btnCancel[4].onClick.SetListener(() => { SetChooseButton(4); });
        _btnCancel[5].onClick.SetListener(() => { SetChooseButton(5); });

        _btnImgCancel[0].onClick.SetListener(() => { SetChooseButton(0); });
        _btnImgCancel[1].onClick.SetListener(() => { SetChooseButton(1); });
        _btnImgCancel[2].onClick.SetListener(() => { SetChooseButton(2); });
        _btnImgCancel[3].onClick.SetListener(() => { SetChooseButton(3); });
        _btnImgCancel[4].onClick.SetListener(() => { SetChooseButton(4); });
        _btnImgCancel[5].onClick.SetListener(() => { SetChooseButton(5); });
    }

    //设置按钮转台
    void SetButtonImg()
    {
        // The button at index _teamType - 3 gets the _imgBtnB sprite and the others get _imgBtnA.
        // For example, team type 5 marks the red button.
        for (int i = 0; i < _btnColors.Length; i++)
        {
            _btnColors[i].gameObject.GetComponent<Image>().sprite = i == _teamType - 3 ? _imgBtnB : _imgBtnA;
        }

        // Changing color reloads the owned graphs of the new quality. With none, the icon row and
        // produce button are hidden and the empty page is shown, so a job cannot start without a
        // graph.
        _qua = Cfg.Mat.GetGraphQua(_teamType);
        _graphBags = Singleton<BagInfo>.Instance.GetAllKindsGraph(_qua);
        bool haveGraph = _graphBags.Count > 0;
        _objIcons.SetActive(haveGraph);

        _objFreePage.SetActive(!haveGraph);
        _txtFreepage.text = haveGraph ? "" : string.Format(Lang.Get("当前无可消耗的{0}图纸"), Constans.MatColorName[_qua]);

        _btnProduce.gameObject.SetActive(haveGraph);

        InitData();
        RefreshInfo();
        if (_graphBags.Count > 0) SelectDefault();
    }

    //切换选择中
    void SetChooseButton(int index)
    {
        // A new index moves the selection and marks only the filled slots. A repeat click on the
        // same slot skips this but still refreshes.
        if (_choosePos != index)
        {
            _graph = _graphBags[index];
            _choosePos = index;
            for (int i = 0; i < _graphBags.Count; i++)
            {
                _imgSelects[i].SetActive(i == index);
                _btnSelect[i].gameObject.SetActive(i == index);
                _btnCancel[i].gameObject.SetActive(i != index);
            }
        }
        //在同1个位置点击时也进行刷新，因为图纸个数会变化
        RefreshInfo();
    }

    void SetArrowButtons()
    {
        // At level 3 or lower, no more than three color buttons are visible, so both arrows are
        // disabled and shown with the disabled sprites. Listeners are only set in the other
        // branch.
        if (Singleton<BuildingInfo>.Instance.GetBuildingLv(28) <= 3)
        {
            _btnLeft.interactable = false;
            _btnRight.interactable = false;
            _btnLeft.gameObject.GetComponent<Image>().sprite = _imgLeftB;
            _btnRight.gameObject.GetComponent<Image>().sprite = _imgRightB;
        }
        else
        {
            _btnLeft.interactable = true;
            _btnRight.interactable = true;
            _btnLeft.gameObject.GetComponent<Image>().sprite = _imgLeftA;
            _btnRight.gameObject.GetComponent<Image>().sprite = _imgRightA;

            // The left button runs RightArrowClick, which returns the row to x = 0. The right
            // button runs LeftArrowClick, which shifts the row one card to the left.
            _btnLeft.onClick.SetListener(RightArrowClick);
            _btnRight.onClick.SetListener(LeftArrowClick);
        }
    }

    //初始化图纸
    void InitData()
    {
        // There are always six slots, so entries past the sixth are not shown. Every selection
        // mark is cleared here, and SelectDefault sets one again when the list is not empty.
        for (int i = 0; i < 6 ; i++)
        {
            bool active = i < _graphBags.Count;
            _imgIcons[i].gameObject.SetActive(active);
            _txtCounts[i].gameObject.SetActive(active);
            _imgSelects[i].SetActive(false);
            _btnSelect[i].gameObject.SetActive(false);
            _btnCancel[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < _graphBags.Count; i++)
        {
            // Each filled slot shows the item icon and an "x" count, e.g. "x3".
            _imgIcons[i].sprite = Cfg.Item.GetItemIcon(_graphBags[i].itemid);
            _txtCounts[i].text = "x" + _graphBags[i].count;
        }
    }

    //选中第一个图纸为默认
    void SelectDefault()
    {
        // This reads _graphBags[0], so callers only run it when the list is not empty. It resets
        // the choice to the first slot.
        _imgSelects[0].SetActive(true);
        _btnSelect[0].gameObject.SetActive(true);
        _btnCancel[0].gameObject.SetActive(false);

        for (int i = 1; i < _graphBags.Count; i++)
        {
            _imgSelects[i].SetActive(false);
            _btnSelect[i].gameObject.SetActive(false);
            _btnCancel[i].gameObject.SetActive(true);
        }
        _choosePos = 0;
        _graph = _graphBags[_choosePos];
    }

    private void LeftArrowClick()
    {
        // Trace with card width 154: from x = 0 the check is -154 < 154, so the target is -154.
        // From x = -154 the check is 0 < 154, so the target stays -154. The row therefore moves at
        // most one card left.
        int value = -_cardWeight;
        var curValue = (-_content.localPosition.x - _cardWeight) < -value ? value : ((int)_content.localPosition.x + _cardWeight);
        _content.DOLocalMoveX(curValue, 0.3f);
    }

    private void RightArrowClick()
    {
        int value = 0;
        // From x = -154 the check is 308 > 0, so the target is 0. The same holds from x = 0, so
        // this always tweens back to the start over 0.3 seconds.
        var curValue = (-_content.localPosition.x + _cardWeight) > value ? value : ((int)_content.localPosition.x - _cardWeight);
        _content.DOLocalMoveX(curValue, 0.3f);
    }

    /// <summary>
    /// All lookups use fixed paths under this panel. The icon image and its click target are the
    /// same ImageIcon object, so hiding the icon also removes its click.
    /// </summary>
    protected void InitRef()
    {
        _btnProduce = transform.Find<Button>("Button");
        _txtColor = transform.Find<Text>("Text/TextColor");
        _txtDrawing = transform.Find<Text>("Text/TextDrawing");
        _txtTime = transform.Find<Text>("Text/TextTime");
        _txtCry = transform.Find<Text>("Text/TextCry");
        _txtMat = transform.Find<Text>("Text/TextMat");
        _btnColors = new Button[4];
        _btnColors[0] = transform.Find<Button>("Menu/Scroll View/Viewport/Content/ButtonGreen");
        _btnColors[1] = transform.Find<Button>("Menu/Scroll View/Viewport/Content/ButtonYellow");
        _btnColors[2] = transform.Find<Button>("Menu/Scroll View/Viewport/Content/ButtonRed");
        _btnColors[3] = transform.Find<Button>("Menu/Scroll View/Viewport/Content/ButtonPurple");
        _btnLeft = transform.Find<Button>("Menu/ButtonLeft");
        _btnRight = transform.Find<Button>("Menu/ButtonRight");
        _content = transform.Find<RectTransform>("Menu/Scroll View/Viewport/Content");

        _imgSelects = new GameObject[6];
        _imgSelects[0] = transform.Find("Icon/01/ImageSelect").gameObject;
        _imgSelects[1] = transform.Find("Icon/02/ImageSelect").gameObject;
        _imgSelects[2] = transform.Find("Icon/03/ImageSelect").gameObject;
        _imgSelects[3] = transform.Find("Icon/04/ImageSelect").gameObject;
        _imgSelects[4] = transform.Find("Icon/05/ImageSelect").gameObject;
        _imgSelects[5] = transform.Find("Icon/06/ImageSelect").gameObject;

        _imgIcons = new Image[6];
        _imgIcons[0] = transform.Find<Image>("Icon/01/ImageIcon");
        _imgIcons[1] = transform.Find<Image>("Icon/02/ImageIcon");
        _imgIcons[2] = transform.Find<Image>("Icon/03/ImageIcon");
        _imgIcons[3] = transform.Find<Image>("Icon/04/ImageIcon");
        _imgIcons[4] = transform.Find<Image>("Icon/05/ImageIcon");
        _imgIcons[5] = transform.Find<Image>("Icon/06/ImageIcon");

        _txtCounts = new Text[6];
        _txtCounts[0] = transform.Find<Text>("Icon/01/Text");
        _txtCounts[1] = transform.Find<Text>("Icon/02/Text");
        _txtCounts[2] = transform.Find<Text>("Icon/03/Text");
        _txtCounts[3] = transform.Find<Text>("Icon/04/Text");
        _txtCounts[4] = transform.Find<Text>("Icon/05/Text");
        _txtCounts[5] = transform.Find<Text>("Icon/06/Text");

        _btnSelect = new Button[6];
        _btnSelect[0] = transform.Find<Button>("Icon/01/ButtonA");
        _btnSelect[1] = transform.Find<Button>("Icon/02/ButtonA");
        _btnSelect[2] = transform.Find<Button>("Icon/03/ButtonA");
        _btnSelect[3] = transform.Find<Button>("Icon/04/ButtonA");
        _btnSelect[4] = transform.Find<Button>("Icon/05/ButtonA");
        _btnSelect[5] = transform.Find<Button>("Icon/06/ButtonA");

        _btnCancel = new Button[6];
        _btnCancel[0] = transform.Find<Button>("Icon/01/ButtonB");
        _btnCancel[1] = transform.Find<Button>("Icon/02/ButtonB");
        _btnCancel[2] = transform.Find<Button>("Icon/03/ButtonB");
        _btnCancel[3] = transform.Find<Button>("Icon/04/ButtonB");
        _btnCancel[4] = transform.Find<Button>("Icon/05/ButtonB");
        _btnCancel[5] = transform.Find<Button>("Icon/06/ButtonB");

        _btnImgCancel = new Button[6];
        _btnImgCancel[0] = transform.Find<Button>("Icon/01/ImageIcon");
        _btnImgCancel[1] = transform.Find<Button>("Icon/02/ImageIcon");
        _btnImgCancel[2] = transform.Find<Button>("Icon/03/ImageIcon");
        _btnImgCancel[3] = transform.Find<Button>("Icon/04/ImageIcon");
        _btnImgCancel[4] = transform.Find<Button>("Icon/05/ImageIcon");
        _btnImgCancel[5] = transform.Find<Button>("Icon/06/ImageIcon");

        _objIcons = transform.Find("Icon").gameObject;
        _objFreePage = transform.Find("Free_page").gameObject;
        _txtFreepage = transform.Find<Text>("Free_page/Text");

        // The A and B sprites are loaded once here and swapped by SetButtonImg and
        // SetArrowButtons.
        _imgBtnA = JDResources.Load<Sprite>("Image/btn_192");
        _imgBtnB = JDResources.Load<Sprite>("Image/btn_193");
        _imgLeftA = JDResources.Load<Sprite>("Button/btn_257");
        _imgLeftB = JDResources.Load<Sprite>("Button/btn_258");
        _imgRightA = JDResources.Load<Sprite>("Button/btn_255");
        _imgRightB = JDResources.Load<Sprite>("Button/btn_256");
    }
}
