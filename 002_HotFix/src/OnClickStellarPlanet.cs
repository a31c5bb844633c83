/*
 * A popup of up to three buttons for a clicked stellar point or focus planet. Awake finds the
 * child controls and wires the three click handlers. Each handler first requires league membership
 * and then reads _stellarPoint, so OnClick must run before any button is used. OnClick stores the
 * point, shows the donate button only when a defense barracks is set there, writes the coordinate
 * label and then calls SetBtnPos. SetBtnPos arranges the visible buttons in the preset layout that
 * matches how many are shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OnClickStellarPlanet : JDBehaviour
    {
        public override void Awake()
        {
            base.Awake();
            _txtPos = transform.Find<Text>("Text/Image/Text_Pos", true);
            _detail = transform.Find<Button>("Content/Btn_detail", true);
            _btnDonate = transform.Find<Button>("Content/Btn_donate", true);
            _sendTeam = transform.Find<Button>("Content/Btn_sendTeam", true);
            _content = transform.Find("Content");
            _detail.onClick.AddListener(() =>
            {
                if (!Singleton<LeagueInfo>.Instance.IsInLeague())
                {
                    Alert.Ok(Lang.Get("加入联盟后才能参与黑洞争夺战"));
                    return;
                }
                // Only the two planet types open a panel; for any other type the click does
                // nothing after the league check.
                PlanetType type = _stellarPoint.GetPlanetType();
                if (type == PlanetType.StellarPoint)
                {
                    DialogManager.Show<_D_StellarPanel>().OnShow(_stellarPoint);
                }
                else if (type == PlanetType.FocusPlanet)
                {
                    DialogManager.Show<_D_StellarStarPanel>().OnShow(_stellarPoint);
                }
            });
            _btnDonate.onClick.AddListener(() =>
            {

                if (!Singleton<LeagueInfo>.Instance.IsInLeague())
                {
                    Alert.Ok(Lang.Get("加入联盟后才能参与黑洞争夺战"));
                    return;
                }
                // Donating is allowed only when one of the player's fleets sits in the same world
                // area as this point.
                var dic = Singleton<PlanetContendBattle>.Instance.FleetDic;
                var area = WorldPositionCul.GetAreaIndex(_stellarPoint.planet_id);
                bool isHasTeam = false;
                foreach (var item in dic)
                {
                    var id = item.Key;
                    // FleetDic keys of 3 or less are base types, so they are turned into that
                    // moon's planet id before the area lookup; larger keys are already planet ids.
                    // For example, key 2 becomes GetMoonPlanetID((BaseType)2).
                    id = id <= 3 ? Singleton<MoonsInSpace>.Instance.GetMoonPlanetID((BaseType)id) : id;
                    var a2 = WorldPositionCul.GetAreaIndex(id);
                    if (a2 == area)
                    {
                        isHasTeam = true;
                        break;
                    }
                }
                if (isHasTeam)
                {
                    DialogManager.Show<_D_Top_StellarDonateSoldier>().OnShow(_stellarPoint.planet_id);
                }
                else
                {
                    Alert.Ok(Lang.Get("请前往中心宇宙参与黑洞争夺战"));
                }

            });
            _sendTeam.onClick.AddListener(() =>
            {
                if (!Singleton<LeagueInfo>.Instance.IsInLeague())
                {
                    Alert.Ok(Lang.Get("加入联盟后才能参与黑洞争夺战"));
                    return;
                }
                PlanetType type = _stellarPoint.GetPlanetType();
                // A protected focus planet blocks every action, including defending it with the
                // player's own league.
                if (type == PlanetType.FocusPlanet && _stellarPoint.longProtectTime > TimeManager.ServerTimestamp)
                {
                    MessageManager.Show(Lang.Get("{0}处于保护中，不可操作", _stellarPoint.planet_name2));
                    return;
                }
                // If the league already holds the point, the player reinforces it. A stellar point
                // opens the fleet panel, and a focus planet opens the action dialog with the
                // DEFEND command.
                if (_stellarPoint.league_id == Singleton<LeagueInfo>.Instance.Info.id)
                {
                    if (type == PlanetType.StellarPoint)
                    {
                        DialogManager.Show<_D_Top_StellarFleet>().OnShow(_stellarPoint);
                    }
                    else if (type == PlanetType.FocusPlanet)
                    {
                        DialogManager.Show<_D_FleetAction_PlanetContend>().OnShow(_stellarPoint, ContendFleetCommand.DEFEND);
                    }
                }
                else
                {
                    // For focus planets this condition was already tested above, so here it only
                    // newly stops attacks on protected stellar points.
                    if (_stellarPoint.longProtectTime > TimeManager.ServerTimestamp)
                    {
                        MessageManager.Show(Lang.Get("{0}处于保护中，不可进攻", _stellarPoint.planet_name2));
                        return;
                    }
                    DialogManager.Show<_D_FleetAction_PlanetContend>().OnShow(_stellarPoint, ContendFleetCommand.ATTACK);
                }
            });
        }

        private Text _txtPos;
        private Button _detail;
        private Button _btnDonate;
        private Button _sendTeam;
        private P_WorldUnitInfo _stellarPoint;
        private Transform _content;

        /// <summary>
        /// Indexed by visible-button count minus one. The static arrays are initialized before any
        /// instance, so the references are filled in when this list is built.
        /// </summary>
        private List<Vector2[]> _btnPosRefer = new List<Vector2[]>(3)
        {
            _oneBtnPos,
            _twoBtnPos,
            _threeBtnPos
        };
        /// <summary>
        /// Anchored positions relative to Content, listed in the order active children are
        /// assigned.
        /// </summary>
        private static Vector2[] _oneBtnPos =
        {
            new Vector2(0, -190),
        };
        private static Vector2[] _twoBtnPos =
        {
            new Vector2(-110, -150),
            new Vector2(110, -150)
        };
        private static Vector2[] _threeBtnPos =
        {
            new Vector2(-163, -66),
            new Vector2( 0, -190),
            new Vector2(163, -66),
        };

        public void OnClick(P_WorldUnitInfo stellarPoint)
        {
            // Activated before the buttons are shown or hidden, so the active-state checks in
            // SetBtnPos see the final layout.
            gameObject.SetActive(true);
            _stellarPoint = stellarPoint;
            // This must run before SetBtnPos, because hiding the donate button changes the
            // active-child count and the layout chosen.
            _btnDonate.gameObject.SetActive(Singleton<StellarBuildingInfo>.Instance.IsSetDefenseBarracks(stellarPoint.planet_id));
            _stellarPoint.GetPlanetType();

            // Rich-text colour tag: the label prefix is coloured and the coordinate string follows
            // uncoloured.
            _txtPos.text = string.Format("<color=#99FFFFFF>{0}</color>{1}",
                Lang.Get("坐标:"), WorldPositionCul.PlanetId_to_WorldPos_String(stellarPoint.planet_id));
            SetBtnPos();
        }

        private void SetBtnPos()
        {
            int count = 0;
            // Counts every active child of Content, not only the three buttons.
            for (int i = _content.childCount - 1; i >= 0; --i)
            {
                if (_content.GetChild(i).gameObject.activeSelf)
                {
                    ++count;
                }
            }
            var index = count - 1;
            // Zero visible children, or more than three, leaves the current positions untouched.
            if (index >= _btnPosRefer.Count || index < 0)
            {
                return;
            }

            var posList = _btnPosRefer[index];
            var item_index = 0;
            // Positions go to active children in sibling order. For example, with the donate
            // button hidden the count is 2, so the first active child gets (-110,-150) and the
            // second gets (110,-150).
            for (int i = 0; i < _content.childCount; ++i)
            {
                if (_content.GetChild(i).gameObject.activeSelf && item_index < posList.Length)
                {
                    _content.GetChild(i).GetComponent<RectTransform>().anchoredPosition = posList[item_index];
                    ++item_index;
                }
            }
        }

        public void HideUI()
        {
            // Only hides the popup; _stellarPoint keeps the last point until OnClick sets a new
            // one.
            gameObject.SetActive(false);
        }
    }
