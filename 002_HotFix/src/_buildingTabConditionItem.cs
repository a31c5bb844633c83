/*
 * One row of a building upgrade condition list. It holds either a resource or item requirement set
 * by InitRes, or a commander level requirement set by InitPlayerLv. Each Init call overwrites the
 * public state, compares what is held with what is needed, colors the current value green or red,
 * and records IsEnough. A short resource row shows a get button that opens a speed-up resource
 * dialog for ids up to 3, or a jump confirm for item 14017. Resource rows refresh themselves on
 * resource or item updates while _D_Top_Building is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class _buildingTabConditionItem : ListItem
{
    private static readonly Color EnoughColor = new Color(0, 1, 0.2f);
    private static readonly Color PoorColor = new Color(1, 0, 0);

    private Image _imgHead;
    private Text _textName;
    private Text _textNeedCondition;
    private Text _textNowCondition;

    private Button _btnAddRes;

    private int _buildingPos;
    public int BuildingType { get; private set; }
    public int Place { get; private set; }
    public BuildingCondType CondType { get; private set; }

    /// <summary>
    /// Returns the stored position, with two exceptions: 24 resolves to the highest-level robot
    /// factory at Place, and any other nonzero position with BuildingType 3 or less resolves to the
    /// highest-level resource field of that type.
    /// </summary>
    public int BuildingPos
    {
        get
        {
            var building = _buildingPos;
            if (building == 0)
            {
                building = 0;
            }
            else if (building == 24)
            {
                building = Singleton<BuildingInfo>.Instance.GetMaxLvRobotFactory(Place);
            }
            else if (BuildingType <= 3)
            {
                building = Singleton<BuildingInfo>.Instance.GetMaxLvResField(BuildingType);
            }

            return building;
        }
        private set => _buildingPos = value;
    }

    public int ResId { get; private set; }
    public bool IsEnough { get; private set; }
    public int NeedResCount { get; private set; }
    public int NeedLv { get; private set; }

    public override void OnCreate()
    {
        _imgHead = transform.Find<Image>("Icon/Icon_01", true);
        _textName = transform.Find<JDText>("Text_01", true);
        _textNeedCondition = transform.Find<JDText>("Text_02", true);
        _textNowCondition = transform.Find<JDText>("Text_03", true);
        _btnAddRes = transform.Find<Button>("BtnGetRes", true);
        InitButtons();
        InitEvents();
    }

    private void InitEvents()
    {
        EventCenter.Instance.UpdateResInfo.AddListener(() =>
        {
            // Refreshes only while _D_Top_Building is open, and only rows set up by InitRes with a
            // nonzero ResId; level rows carry ResId 0 and are skipped.
            if (!DialogManager.IsDialogShown<_D_Top_Building>())
                return;
            if (ResId == 0)
                return;
            InitRes(ResId, NeedResCount);
        });
        EventCenter.Instance.UpdatePlayerItem.AddListener(() =>
        {
            if (!DialogManager.IsDialogShown<_D_Top_Building>())
                return;
            // Bag item updates matter only to the row for item 14017.
            if (ResId != 14017)
                return;
            InitRes(ResId, NeedResCount);
        });
    }

    private void InitButtons()
    {
        _btnAddRes.onClick.AddListener(() =>
        {
            // Ids up to 3 open the resource dialog with the missing amount. Ids other than 14017
            // above 3 do nothing on click.
            if (ResId <= 3)
            {
                DialogManager.Show<_D_SelectSpeedUp>().OnShowResource(ResId, NeedResCount, true, null);
            }
            else if (ResId == 14017)
            {
                var dlg = DialogManager.Show<_D_JumpConfirm>();
                dlg.OnShow(JumpType.ExpandModule, NeedResCount, null, BaseType.MainBase, "");
            }
        });
    }

    public void InitRes(int resId, int needCount)
    {
        CondType = BuildingCondType.Res;
        BuildingType = 0;
        BuildingPos = 0;
        NeedLv = 0;
        ResId = resId;
        NeedResCount = needCount;
        long nowCount;
        // Ids up to 3 are read as ResType resource counts; larger ids are counted as items in the
        // bag.
        if (resId <= 3)
        {
            nowCount = Singleton<ResInfo>.Instance.GetResNumWithWell((ResType) resId);
        }
        else
        {
            nowCount = Uinfo.Instance.Bag.GetItemCount(ResId);
        }

        _textName.text = Cfg.Item.GetItemName(resId);
        _imgHead.sprite = Cfg.Item.GetItemIcon(ResId);
        _textNeedCondition.text = GLobal.NumFormat(NeedResCount);
        _textNowCondition.text = GLobal.NumFormat(nowCount);

        // Holding exactly the needed amount counts as enough and hides the get button.
        if (nowCount >= NeedResCount)
        {
            IsEnough = true;
            _textNowCondition.color = EnoughColor;
            _btnAddRes.gameObject.SetActive(false);
        }
        else
        {
            IsEnough = false;
            _textNowCondition.color = PoorColor;
            _btnAddRes.gameObject.SetActive(true);
        }
    }

    public void InitPlayerLv(int buildingPos, int needLv)
    {
        CondType = BuildingCondType.Player;
        // Writes the backing field directly. Because Place is set to 0, a stored 24 later maps to
        // the robot factory at place 0 through the BuildingPos getter.
        _buildingPos = buildingPos;
        BuildingType = Cfg.Building.GetBuildingTypeByPos(buildingPos);
        Place = 0;
        ResId = 0;
        NeedLv = needLv;
        // Level rows never offer the get button.
        _btnAddRes.gameObject.SetActive(false);

        var nowLv = Singleton<PlayerInfo>.Instance.Info.ulevel;
        _imgHead.sprite = Cfg.Role.GetHeadIcon(Singleton<PlayerInfo>.Instance.Info.uphoto, 1);
        _textName.text = Lang.Get("指挥官等级");
        _textNeedCondition.text = Lang.Get("Lv.{0}", NeedLv);
        _textNowCondition.text = Lang.Get("Lv.{0}", nowLv);

        // A level equal to the required level counts as enough.
        if (nowLv >= NeedLv)
        {
            IsEnough = true;
            _textNowCondition.color = EnoughColor;
        }
        else
        {
            IsEnough = false;
            _textNowCondition.color = PoorColor;
        }
    }
}
