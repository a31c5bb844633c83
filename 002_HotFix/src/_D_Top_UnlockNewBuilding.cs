/*
 * Announces that a stage has unlocked a new building and offers to go there. OnShow stores the
 * building position and fills the tip, name, level-1 description and icon from building config.
 * The Go button closes the stages dialog, picks the scene that holds that position's base,
 * switches scene only when it differs from the current one, and then moves to the building.
 */
using System;
using UnityEngine.UI;

public class _D_Top_UnlockNewBuilding : Dialog
{
    private Text _textTip;
    private Text _textName;
    private Text _textDesc;
    private Image _imgBuilding;
    private Button _btnGo;

    /// <summary>
    /// Position given to OnShow; the Go listener reads it at click time, so it always reflects the
    /// latest OnShow.
    /// </summary>
    private int _buildingPos;

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Delay; }
    }

    protected override void InitRef()
    {
        _textTip = transform.Find<JDText>("Main/Bg/TextTip");
        _imgBuilding = transform.Find<Image>("Main/Main/Icon/Icon");
        _textDesc = transform.Find<JDText>("Main/Main/Text/TextDesc");
        _textName = transform.Find<JDText>("Main/Main/Name");
        _btnGo = transform.Find<Button>("Main/Button");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnGo.onClick.AddListener(() =>
        {
            DialogManager.CloseDialog<_D_Stages>();
            BaseType baseType = Cfg.Building.GetBaseTypeByPos(_buildingPos);
            string sceneName = string.Empty;
            // Each base type maps to one scene name; any other base type throws instead of moving,
            // so a new base type needs its own case here.
            switch (baseType)
            {
                case BaseType.MainBase:
                    sceneName = "City";
                    break;
                case BaseType.Moon1:
                    sceneName = "Asteroid";
                    break;
                case BaseType.Moon2:
                    sceneName = "Moon";
                    break;
                case BaseType.DeadStar:
                    sceneName = "DeadStar";
                    break;
                default:
                    throw new Exception("cannot find base type:" + baseType.ToString());
            }

            if (_GameSceneManager.Instance.CurrentScene.Name != sceneName)
            {
                _GameSceneManager.Instance.SwitchScene(sceneName);
            }
            _CityMoveHelper.Instance.MoveToTargetBuildingPos(_buildingPos);
        });
    }

    public void OnShow(int buildingPos)
    {
        _buildingPos = buildingPos;
        string buildingName = Cfg.Building.GetBuildingName(buildingPos);
        _textTip.text = Lang.Get("当前副本关卡解锁新建筑：{0}", buildingName);
        _textName.text = buildingName;
        _textDesc.text = Cfg.Building.GetBuildingDesc(buildingPos, 1);
        // The icon is looked up by building type, which is first derived from the position.
        _imgBuilding.sprite = Cfg.Building.GetBuildingIcon(Cfg.Building.GetBuildingTypeByPos(buildingPos));
    }

    public override bool SkipWhenCloseAll()
    {
        return true;
    }
}
