/*
 * Fills a building level-up panel with what the next level changes. OnShow stores the position,
 * level and tip flag and looks up the building type. Type 6 goes to RefreshTech and every other
 * type to RefreshNormal. RefreshTech lists the techs unlocked at the next level, one per tech
 * subtype. RefreshNormal formats the current and next description templates with per-type config
 * values and splits each at '|' into up to three rows. Each row is shown only when its flag is
 * set, and NormalFuncItemCount reports how many rows were shown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _buildingLvUpFunc : JDBehaviour
{
    private GameObject _objTechFunc;
    private ListView _listNewTech;
    private GameObject _objNormalFunc;

    /// <summary>
    /// Four parallel arrays of three entries: index i of _objFunc, _textCurFunc, _textNextFunc and
    /// _objArrow all belong to the same row under Normal/BuildingFunc.
    /// </summary>
    private GameObject[] _objFunc;
    private JDText[] _textCurFunc;
    private JDText[] _textNextFunc;
    private GameObject[] _objArrow;

    private int _buildingPos;
    private int _buildingLv;
    private int _buildingType;
    /// <summary>
    /// True when the panel is shown from the tip. It replaces the tech list with the normal rows
    /// for type 6 and hides every next-level text.
    /// </summary>
    private bool _showInTip;

    /// <summary>
    /// Counts the rows that RefreshNormal made visible. It is reset only after the description
    /// strings are found to be non-empty.
    /// </summary>
    public int NormalFuncItemCount { get; private set; }

    public override void Awake()
    {
        _objTechFunc = transform.Find("Tech").gameObject;
        _objNormalFunc = transform.Find("Normal").gameObject;
        _objFunc = new[]
        {
            transform.Find("Normal/BuildingFunc/01").gameObject,
            transform.Find("Normal/BuildingFunc/02").gameObject,
            transform.Find("Normal/BuildingFunc/03").gameObject
        };

        _textCurFunc = new[]
        {
            _objFunc[0].transform.Find<JDText>("CurFunc", true),
            _objFunc[1].transform.Find<JDText>("CurFunc", true),
            _objFunc[2].transform.Find<JDText>("CurFunc", true)
        };

        _textNextFunc = new[]
        {
            _objFunc[0].transform.Find<JDText>("NextFunc", true),
            _objFunc[1].transform.Find<JDText>("NextFunc", true),
            _objFunc[2].transform.Find<JDText>("NextFunc", true)
        };

        // Every use below null-checks these entries before toggling them.
        _objArrow = new[]
        {
            _objFunc[0].transform.Find<GameObject>("Arrow", false),
            _objFunc[1].transform.Find<GameObject>("Arrow", false),
            _objFunc[2].transform.Find<GameObject>("Arrow", false)
        };

        _listNewTech = ListView.Create<_LvUpUnlockTechItem>(transform.Find("Tech/ScrollRect"));
    }

    public void OnShow(int buildingPos, int lv, bool showInTip = false)
    {
        _buildingPos = buildingPos;
        _buildingLv = lv;
        _showInTip = showInTip;
        _buildingType = Cfg.Building.GetBuildingTypeByPos(buildingPos);

        //科技升级
        if (_buildingType == 6)
        {
            RefreshTech();
        }
        else
        {
            RefreshNormal();
        }
    }

    private void RefreshTech()
    {
        // In a tip, type 6 hides rows 0 and 1 and leaves row 2's visibility and text as they were.
        if (_showInTip)
        {
            _objTechFunc.SetActive(false);
            _objNormalFunc.SetActive(true);

            _objFunc[0].SetActive(false);
            _objFunc[1].SetActive(false);
        }
        else
        {
            _objTechFunc.SetActive(true);
            _objNormalFunc.SetActive(false);
            // Asks for the techs unlocked by reaching the next level, not the current one.
            var newTechs = Cfg.Tech.GetUnlockTech(_buildingPos, _buildingLv + 1);
            _listNewTech.Clear();
            // Maps each tech subtype to the highest-level tech seen so far, and the later tech
            // wins a tie because of <=. Example: two techs of subtype 5 at levels 2 and then 3
            // leave only the level-3 id, so each subtype appears once in the list.
            var dict = new Dictionary<int, int>();
            for (var i = 0; i < newTechs.Count; i++)
            {
                var techId = newTechs[i];
                var subType = Cfg.Tech.GetTechType(techId);
                var lv = Cfg.Tech.GetTechLv(techId);
                if (dict.ContainsKey(subType))
                {
                    if (Cfg.Tech.GetTechLv(dict[subType]) <= lv)
                    {
                        dict[subType] = techId;
                    }
                }
                else
                {
                    dict.Add(subType, techId);
                }
            }

            var list = dict.Values.ToList();
            for (var i = 0; i < list.Count; i++)
            {
                _listNewTech.AddItem<_LvUpUnlockTechItem>().Refresh(list[i]);
            }

            // Scrolls the horizontal list back to its start, so a reused panel doesn't keep the
            // previous scroll offset.
            _listNewTech.ScrollRect.horizontalNormalizedPosition = 0;
        }
    }

    private void RefreshNormal()
    {
        _objTechFunc.SetActive(false);
        _objNormalFunc.SetActive(true);

        var nextLv = _buildingLv + 1;
        // At or above the maximum level there is no next level to compare with, so all three rows
        // are hidden and nothing else is updated.
        if (Cfg.Building.GetMaxBuildingLv(_buildingPos) <= _buildingLv)
        {
            _objFunc[0].SetActive(false);
            _objFunc[1].SetActive(false);
            _objFunc[2].SetActive(false);
            return;
        }

        // Row 0 shows by default. Each type below decides whether rows 1 and 2 appear, usually
        // only when the value differs between the two levels.
        var show1 = true;
        var show2 = false;
        var show3 = false;

        var place = Cfg.Building.GetBuildingPlaceByPos(_buildingPos);

        var curFunc = "";
        var nextFunc = "";
        switch (_buildingType)
        {
            case 10:
            {
                // All four values are 0 unless place is 0. Away from place 0, current and next are
                // therefore equal, and rows 1 and 2 stay hidden.
                var curFuncSpeed = place == 0 ? Cfg.BuildingFunc.GetSpeedUpHelpCount(_buildingLv) : 0;
                var nextFuncSpeed = place == 0 ? Cfg.BuildingFunc.GetSpeedUpHelpCount(nextLv) : 0;
                var curFuncShipOriginLv = place == 0 ? Cfg.BuildingFunc.GetShipOriginLv(_buildingLv) : 0;
                var nextFuncShipOriginLv = place == 0 ? Cfg.BuildingFunc.GetShipOriginLv(nextLv) : 0;
                curFunc = string.Format(Cfg.Building.GetBuildingDesc1(_buildingPos), _buildingLv, curFuncSpeed,
                    curFuncShipOriginLv);
                nextFunc = string.Format(Cfg.Building.GetBuildingDesc2(_buildingPos), nextLv, nextFuncSpeed,
                    nextFuncShipOriginLv);
                show2 = curFuncSpeed != nextFuncSpeed;
                show3 = curFuncShipOriginLv != nextFuncShipOriginLv;
            }
                break;
            case 8:
            {
                var curShipyard = Cfg.ShipYard.GetData2(_buildingLv);
                var nextShipyard = Cfg.ShipYard.GetData2(nextLv);
                var curMax = Cfg.ShipYard.GetShieldData(_buildingLv).shield_max;
                var nextMax = Cfg.ShipYard.GetShieldData(nextLv).shield_max;
                var curNum = 0;
                var nextNum = 0;
                // The thousands digit of the position picks the defense count field. Example:
                // position 2005 gives 2 and uses defense_units_num_2. Any other result, such as 0
                // or 4, uses defense_units_num.
                switch (_buildingPos / 1000)
                {
                    case 1:
                        curNum = curShipyard.defense_units_num_1;
                        nextNum = nextShipyard.defense_units_num_1;
                        break;
                    case 2:
                        curNum = curShipyard.defense_units_num_2;
                        nextNum = nextShipyard.defense_units_num_2;
                        break;
                    case 3:
                        curNum = curShipyard.defense_units_num_3;
                        nextNum = nextShipyard.defense_units_num_3;
                        break;
                    default:
                        curNum = curShipyard.defense_units_num;
                        nextNum = nextShipyard.defense_units_num;
                        break;
                }

                curFunc = string.Format(Cfg.Building.GetBuildingDesc1(_buildingPos), curMax, curNum);
                nextFunc = string.Format(Cfg.Building.GetBuildingDesc2(_buildingPos), nextMax, nextNum);
                // For this type, row 0 is hidden as well when the shield maximum doesn't change.
                show1 = curMax != nextMax;
                show2 = curNum != nextNum;
            }
                break;
            case 28:
            {
                curFunc = string.Format(Cfg.Building.GetBuildingDesc1(_buildingPos),
                    Constans.MatColorName[Cfg.Mat.GetTeamTypeByNeedLv(_buildingLv)]);
                nextFunc = string.Format(Cfg.Building.GetBuildingDesc2(_buildingPos),
                    Constans.MatColorName[Cfg.Mat.GetTeamTypeByNeedLv(nextLv)]);
            }
                break;
            case 21:
            case 22:
            case 23:
            {
                var curMax = Cfg.RobotFactory.GetRobotCap(_buildingLv, _buildingPos);
                var nextMax = Cfg.RobotFactory.GetRobotCap(nextLv, _buildingPos);
                var curNum = Cfg.RobotFactory.GetData(_buildingLv, _buildingPos).free_queue;
                var nextNum = Cfg.RobotFactory.GetData(nextLv, _buildingPos).free_queue;
                curFunc = string.Format(Cfg.Building.GetBuildingDesc1(_buildingPos), curMax, curNum);
                nextFunc = string.Format(Cfg.Building.GetBuildingDesc2(_buildingPos), nextMax, nextNum);
                // Row 1 appears only at place 0 and only when the next level adds free queues.
                show2 = place == 0 && nextNum > curNum;
            }
                break;
            case 30:
            {
                var curMax = Cfg.Warehouse.GetStorage(_buildingLv);
                var nextMax = Cfg.Warehouse.GetStorage(nextLv);
                var curNum = Cfg.Warehouse.GetFightNum(_buildingLv);
                var nextNum = Cfg.Warehouse.GetFightNum(nextLv);
                curFunc = string.Format(Cfg.Building.GetBuildingDesc1(_buildingPos), GLobal.NumFormat(curMax),
                    GLobal.NumFormat(curNum));
                nextFunc = string.Format(Cfg.Building.GetBuildingDesc2(_buildingPos), GLobal.NumFormat(nextMax),
                    GLobal.NumFormat(nextNum));
                // Row 1 is always shown for this type, even when storage and count don't change.
                show2 = true;
            }
                break;
            case 17:
            {
                // The config value is divided by 100 before it goes into the template.
                var curMax = Cfg.BuildingFunc.GetSpeedBuff(_buildingLv) / 100;
                var nextMax = Cfg.BuildingFunc.GetSpeedBuff(nextLv) / 100;
                var curShipDock = Cfg.ShipDock.GetData(_buildingLv, place);
                var nextShipDock = Cfg.ShipDock.GetData(nextLv, place);
                var curNum = curShipDock.training_room_num;
                var nextNum = nextShipDock.training_room_num;
                curFunc = string.Format(Cfg.Building.GetBuildingDesc1(_buildingPos), curMax, curNum);
                nextFunc = string.Format(Cfg.Building.GetBuildingDesc2(_buildingPos), nextMax, nextNum);
                show2 = nextNum > curNum;
            }
                break;
            case 1:
            {
                var curOutput = Cfg.ResBuilding.GetResOutput(ResType.Metal, _buildingLv);
                var nextOutput = Cfg.ResBuilding.GetResOutput(ResType.Metal, nextLv);
                curFunc = string.Format(Cfg.Building.GetBuildingDesc1(_buildingPos), curOutput,
                    GameText.GetResName(ResType.Metal));
                // The resource name goes only into the current-level template; the next-level
                // template gets the output alone.
                nextFunc = string.Format(Cfg.Building.GetBuildingDesc2(_buildingPos), nextOutput);
            }
                break;
            case 2:
            {
                var curOutput = Cfg.ResBuilding.GetResOutput(ResType.Crystal, _buildingLv);
                var nextOutput = Cfg.ResBuilding.GetResOutput(ResType.Crystal, nextLv);
                curFunc = string.Format(Cfg.Building.GetBuildingDesc1(_buildingPos), curOutput,
                    GameText.GetResName(ResType.Crystal));
                nextFunc = string.Format(Cfg.Building.GetBuildingDesc2(_buildingPos), nextOutput);
            }
                break;
            case 3:
            {
                var curOutput = Cfg.ResBuilding.GetResOutput(ResType.Energy, _buildingLv);
                var nextOutput = Cfg.ResBuilding.GetResOutput(ResType.Energy, nextLv);
                curFunc = string.Format(Cfg.Building.GetBuildingDesc1(_buildingPos), curOutput,
                    GameText.GetResName(ResType.Energy));
                nextFunc = string.Format(Cfg.Building.GetBuildingDesc2(_buildingPos), nextOutput);
            }
                break;
            case 50:
            {
                var curOutput = Cfg.BuildingFunc.GetCaptureNum(_buildingLv, place);
                var nextOutput = Cfg.BuildingFunc.GetCaptureNum(nextLv, place);
                curFunc = string.Format(Cfg.Building.GetBuildingDesc1(_buildingPos), curOutput);
                nextFunc = string.Format(Cfg.Building.GetBuildingDesc2(_buildingPos), nextOutput);
            }
                break;
            case 40:
            {
                var r1 = Cfg.BuildingFunc.GetMoonBuildingSpeedRate(_buildingLv) / 100;
                var r2 = Cfg.BuildingFunc.GetMoonBuildingSpeedRate(nextLv) / 100;
                curFunc = string.Format(Cfg.Building.GetBuildingDesc1(_buildingPos), r1);
                nextFunc = string.Format(Cfg.Building.GetBuildingDesc2(_buildingPos), r2);
            }
                break;
            case 26:
            {
                // Reads the building's actual current level from BuildingInfo instead of
                // _buildingLv. It shows only row 0 at level 1 and only row 1 at level 2, and it
                // uses the templates without formatting.
                var lv = Singleton<BuildingInfo>.Instance.GetBuildingLv(_buildingPos);
                show1 = lv == 1;
                show2 = lv == 2;
                curFunc = Cfg.Building.GetBuildingDesc1(_buildingPos);
                nextFunc = Cfg.Building.GetBuildingDesc2(_buildingPos);
            }
                break;
        }

        // Types not handled by the switch leave both strings empty and return here. The rows then
        // keep their earlier visibility and text, and NormalFuncItemCount keeps its old value.
        if (string.IsNullOrEmpty(curFunc) && string.IsNullOrEmpty(nextFunc))
            return;
        // A template can hold several rows separated by '|'. Segment i fills row i, and a missing
        // segment becomes empty text. Example: "A|B" puts A in row 0, B in row 1 and an empty
        // string in row 2.
        var funcs01 = curFunc.Split('|');
        var funcs02 = nextFunc.Split('|');
        _objFunc[0].SetActive(show1);
        _objFunc[1].SetActive(show2);
        _objFunc[2].SetActive(show3);
        NormalFuncItemCount = 0;
        if (show1)
        {
            _textCurFunc[0].text = funcs01[0];
            _textNextFunc[0].text = funcs02[0];
            var curTrans = _textCurFunc[0].rectTransform;
            var nextTrans = _textNextFunc[0].rectTransform;
            // Rebuilds both text layouts at once, so their sizes match the new text in this same
            // frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(curTrans);
            LayoutRebuilder.ForceRebuildLayoutImmediate(nextTrans);

            if (_objArrow[0] != null)
            {
                // The arrow shows only when there is a next-level value for it to point to.
                _objArrow[0].SetActive(!string.IsNullOrEmpty(_textNextFunc[0].text));
            }

            // In a tip only the current-level value is visible.
            _textNextFunc[0].gameObject.SetActive(!_showInTip);
            NormalFuncItemCount += 1;
        }

        if (show2)
        {
            _textCurFunc[1].text = funcs01.Length > 1 ? funcs01[1] : "";
            _textNextFunc[1].text = funcs02.Length > 1 ? funcs02[1] : "";
            var curTrans = _textCurFunc[1].rectTransform;
            var nextTrans = _textNextFunc[1].rectTransform;
            LayoutRebuilder.ForceRebuildLayoutImmediate(curTrans);
            LayoutRebuilder.ForceRebuildLayoutImmediate(nextTrans);

            if (_objArrow[1] != null)
            {
                _objArrow[1].SetActive(!string.IsNullOrEmpty(_textNextFunc[1].text));
            }

            _textNextFunc[1].gameObject.SetActive(!_showInTip);
            NormalFuncItemCount += 1;
        }

        if (show3)
        {
            _textCurFunc[2].text = funcs01.Length > 2 ? funcs01[2] : "";
            _textNextFunc[2].text = funcs02.Length > 2 ? funcs02[2] : "";
            var curTrans = _textCurFunc[2].rectTransform;
            var nextTrans = _textNextFunc[2].rectTransform;
            LayoutRebuilder.ForceRebuildLayoutImmediate(curTrans);
            LayoutRebuilder.ForceRebuildLayoutImmediate(nextTrans);

            if (_objArrow[2] != null)
            {
                _objArrow[2].SetActive(!string.IsNullOrEmpty(_textNextFunc[2].text));
            }

            _textNextFunc[2].gameObject.SetActive(!_showInTip);
            NormalFuncItemCount += 1;
        }
    }
}
