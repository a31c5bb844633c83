/*
 * Caches the player's fleet chips from the server, keeps an index of chips by team, and builds
 * rich-text descriptions of chip and team attributes. GetFleetChipInfo (or Refresh) fills
 * ChipInfoList, and it must run before anything else reads the list. AddListenAfterRefresh then
 * builds the team index and rebuilds it on every FleetChipUpdate broadcast. The equip, unequip,
 * conversion and reform callbacks patch the list and then broadcast FleetChipUpdate, while upgrade
 * and break-down reload the whole list. The three text builders share one StringBuilder and read
 * the team index, so the index must exist before a team lookup.
 */
using System.Collections.Generic;

public partial class FleetChipInfo:Singleton<FleetChipInfo>
{
    /// <summary>
    /// Maps team_id to the chips in that team and is refilled from ChipInfoList by
    /// RebuildChipIndex. It stays null until the first rebuild, so FindChipInfoByTeamId and the
    /// team branches of the text builders need RebuildChipIndex to have run first. Chips whose
    /// team_id is 0 (PutOnFleetChip sets this on a chip it displaces) get their own bucket under
    /// key 0.
    /// </summary>
    private Dictionary<int, List<P_FleetChipInfo>> _dicChipIndexOfTeamId;

    /// <summary>
    /// Null until the first getShipTeamChipInfo response arrives. After that, most RPC callbacks
    /// edit the list in place instead of replacing it.
    /// </summary>
    public List<P_FleetChipInfo> ChipInfoList
    {
        get; private set;
    }

    public const string GET_NEW_CHIP_TAG = "GET_NEW_CHIP_TAG";

    /// <summary>
    /// Reloads the whole chip list and then calls callback with no arguments, dropping the returned
    /// data.
    /// </summary>
    public void Refresh(System.Action callback)
    {
        GetFleetChipInfo(delegate(List<P_FleetChipInfo> data) {
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Must follow the first load, because RebuildChipIndex walks ChipInfoList at once and would
    /// throw while it is still null.
    /// </summary>
    public void AddListenAfterRefresh()
    {
        EventCenter.Instance.FleetChipUpdate.AddListener(RebuildChipIndex);
        RebuildChipIndex();
    }

    /// <summary>
    /// Regroups ChipInfoList by team_id, keeping list order inside each team. The lists hold the
    /// same chip objects as ChipInfoList, but a team_id changed in place only moves a chip to its
    /// new bucket after the next rebuild.
    /// </summary>
    public void RebuildChipIndex()
    {
        if (_dicChipIndexOfTeamId == null)
        {
            _dicChipIndexOfTeamId = new Dictionary<int, List<P_FleetChipInfo>>();
        }
        _dicChipIndexOfTeamId.Clear();
        for (int i = 0; i < ChipInfoList.Count; i++)
        {
            P_FleetChipInfo chipInfo = ChipInfoList[i];
            if (!_dicChipIndexOfTeamId.ContainsKey(chipInfo.team_id))
            {
                _dicChipIndexOfTeamId.Add(chipInfo.team_id, new List<P_FleetChipInfo>());
            }
            _dicChipIndexOfTeamId[chipInfo.team_id].Add(chipInfo);
        }
    }

    /// <summary>
    /// Level that every team chip must reach before the team's suit skill counts as active. The
    /// skill condition text also shows this number.
    /// </summary>
    private const int MaxChipLv = 15;

    /// <summary>
    /// Replaces ChipInfoList with the server's list and broadcasts FleetChipUpdate before calling
    /// callback. If the listener is registered, the team index is therefore already rebuilt when
    /// callback runs.
    /// </summary>
    public void GetFleetChipInfo(System.Action<List<P_FleetChipInfo>> callback)
    {

        // The request sends no parameters.
        Rpc.SendWithTouchBlocking<List<P_FleetChipInfo>>("getShipTeamChipInfo", null, delegate (List<P_FleetChipInfo> data)
        {
            ChipInfoList = data;
            EventCenter.Instance.FleetChipUpdate.Broadcast();
            if (callback != null)
            {
                callback(data);
            }
        });
    }

    /// <summary>
    /// The server's copy of chip id replaces the matching local entry. Any other chip already in
    /// the same team and slot is unequipped locally by setting its team_id to 0; its slot_id is
    /// left as it was. Example: chip 7 goes into team 2 slot 1 while chip 5 sits there, so chip 5
    /// gets team_id 0 and the entry for chip 7 becomes data.chip_info.
    /// </summary>
    public void PutOnFleetChip(int id, int teamId, int slot, System.Action callback)
    {
        var p = new
        {
            id = id,
            team_id = teamId,
            slot_id = slot
        };
        Rpc.SendWithTouchBlocking<P_ChangeChip>("putOnShipTeamChip", Json.ToJsonString(p), delegate (P_ChangeChip data)
        {
            for (int i = 0; i < ChipInfoList.Count; i++)
            {
                var chip = ChipInfoList[i];
                if (chip.id == id)
                {
                    ChipInfoList[i] = data.chip_info;
                }
                else if (chip.team_id == teamId && chip.slot_id == slot)
                {
                    chip.team_id = 0;
                }
            }
            // Ship stats are re-checked, and ShipAttributeChanged fires, only when the reply
            // carries ship data.
            if (data.ships_info != null)
            {
                ShipYardInfo.Instance.CheckShipAttrChange(data.ships_info);
                EventCenter.Instance.ShipAttributeChanged.Broadcast();
            }
            // This broadcast comes after the list patch, so the index rebuild it triggers sees the
            // new layout.
            EventCenter.Instance.FleetChipUpdate.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Only id goes to the server. teamId is used only to find the local entry, and if no chip
    /// matches both id and teamId, nothing is replaced but the events still fire.
    /// </summary>
    public void TakeOffFleetChip(int id, int teamId, System.Action callback)
    {
        var p = new
        {
            id = id,
        };
        Rpc.SendWithTouchBlocking<P_ChangeChip>("takeOffShipTeamChip", Json.ToJsonString(p), delegate (P_ChangeChip data)
        {
            for (int i = 0; i < ChipInfoList.Count; i++)
            {
                var chip = ChipInfoList[i];
                if (chip.id == id && chip.team_id == teamId)
                {
                    ChipInfoList[i] = data.chip_info;
                    break;
                }
            }
            if (data.ships_info != null)
            {
                ShipYardInfo.Instance.CheckShipAttrChange(data.ships_info);
                EventCenter.Instance.ShipAttributeChanged.Broadcast();
            }
            EventCenter.Instance.FleetChipUpdate.Broadcast();

            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// costChips is the material chip list, sent unchanged as one string. If it is empty, an alert
    /// is shown and no request is made.
    /// </summary>
    public void UpGradeShipTeamChip(int id, int chipId, string costChips, System.Action callback)
    {
        if (string.IsNullOrEmpty(costChips))
        {
            Alert.Ok(Lang.Get("请先选择强化素材"));
            return;
        }
        var p = new
        {
            id = id,
            chip_id = chipId,
            chip_list = costChips
        };
        // The old exp is read before the request so that FleetChipGradeUp can report old and new
        // exp together. The chip id must be in ChipInfoList, because FindChipInfo returns null for
        // an unknown id.
        var oldExp = FindChipInfo(id).exp;
        Rpc.SendWithTouchBlocking<P_ChangeChip>("upgradeShipTeamChip", Json.ToJsonString(p), delegate (P_ChangeChip data)
        {
            if (data.ships_info != null)
            {
                ShipYardInfo.Instance.CheckShipAttrChange(data.ships_info);
                EventCenter.Instance.ShipAttributeChanged.Broadcast();
            }
            EventCenter.Instance.FleetChipGradeUp.Broadcast(oldExp, data.chip_info);
            // The reply is not patched into the list. The whole list is reloaded instead, which
            // also drops the consumed material chips, and callback runs after that reload.
            Refresh(callback);
        });
    }

    /// <summary>
    /// Returns the first chip, in list order, that the config allows to grade up at its current
    /// level, or null if there is none.
    /// </summary>
    public P_FleetChipInfo GetDefaultGradeUpChip()
    {
        for (int i = 0; i < ChipInfoList.Count; i++)
        {
            var chipInfo = ChipInfoList[i];
            if (Cfg.FleetChip.CheckGradeUp(chipInfo.chip_id, chipInfo.lv))
            {
                return chipInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Shared by GetChipAttriText, GetNewChipAttriText and GetTeamChipAttriText. Each one resets
    /// Length to 0 before writing, so only the returned string holds a result.
    /// </summary>
    private System.Text.StringBuilder _sb = new System.Text.StringBuilder();
    /// <summary>
    /// The output starts with the first type-1 attribute in size-29 text and a blank line, then
    /// lists every other attribute one per line. Last comes either the chip's own main and skill
    /// group lines (when mustShowMainAndSkillAtri is true) or the team's suit lines for teams with
    /// three or more chips. A teamId of 0 falls back to the chip's own team_id.
    /// </summary>
    public string GetChipAttriText(P_FleetChipInfo chipInfo, int teamId = 0, bool mustShowMainAndSkillAtri = false)
    {
        if (teamId == 0)
        {
            teamId = chipInfo.team_id;
        }
        _sb.Length = 0;
        // A null attr_list is replaced on the chip object itself, so later readers find an empty
        // list instead of null.
        if (chipInfo.attr_list == null)
        {
            chipInfo.attr_list = new List<P_FleetChipAttri>();
        }
        for (int i = 0; i < chipInfo.attr_list.Count; i++)
        {
            var attr = chipInfo.attr_list[i];
            if (attr.type == 1)
            {
                _sb.Append("<Size=29>");
                _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(attr.attr_id, attr.attr_lv, true));
                _sb.Append("</Size>");
                _sb.Append("\n");
                _sb.Append("\n");
                // Only the first type-1 attribute is printed in the header.
                break;
            }
        }
        for (int i = 0; i < chipInfo.attr_list.Count; i++)
        {
            var attr = chipInfo.attr_list[i];
            if (attr.type != 1)
            {
                _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(attr.attr_id, attr.attr_lv, true));
                _sb.Append("\n");
            }
        }
        if (mustShowMainAndSkillAtri)
        {
            int groupId;
            var c = Cfg.FleetChip.GetChipData(chipInfo.chip_id);
            _sb.Append("\n");
            // main_attr_group is a string, and when it does not parse as a number the main line is
            // skipped. skill_group is a comma-separated list of ids, and each entry must parse or
            // int.Parse throws.
            if (int.TryParse(c.main_attr_group, out groupId))
            {
                _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(groupId, 1));
                _sb.Append("\n");
            }
            if (!string.IsNullOrEmpty(c.skill_group))
            {
                foreach (string s in c.skill_group.Split(','))
                {
                    groupId = int.Parse(s);
                    _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(groupId, 1));
                    _sb.Append("\n");
                }
            }
        }
        else if (teamId > 0)
        {
            if (_dicChipIndexOfTeamId.ContainsKey(teamId))
            {
                var listInTeam = _dicChipIndexOfTeamId[teamId];
                // The suit starts at this chip's suit_id and becomes the lowest suit_id in the
                // team. Any team chip with a different sect2 sets it to 0. Example: team suits 3,
                // 2, 3 with one shared sect2 give suit 2, and the config entry for (sect2, 2)
                // supplies the lines.
                if (listInTeam.Count >= 3)
                {
                    var currentChipData = Cfg.FleetChip.GetChipData(chipInfo.chip_id);
                    var suit = currentChipData.suit_id;
                    for (int i = 0; i < listInTeam.Count; i++)
                    {
                        var tempChipData = Cfg.FleetChip.GetChipData(listInTeam[i].chip_id);
                        if (currentChipData.sect2 != tempChipData.sect2)
                        {
                            suit = 0;
                            break;
                        }
                        if (suit > tempChipData.suit_id)
                        {
                            suit = tempChipData.suit_id;
                        }
                    }
                    if (suit > 0)
                    {
                        currentChipData = Cfg.FleetChip.GetChipDataBySect2Suit(currentChipData.sect2, suit);
                        _sb.Append("\n");
                        int groupId;
                        if (int.TryParse(currentChipData.main_attr_group, out groupId))
                        {
                            _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(groupId, 1));
                            _sb.Append("\n");
                        }
                        if (!string.IsNullOrEmpty(currentChipData.skill_group))
                        {
                            foreach (string s in currentChipData.skill_group.Split(','))
                            {
                                groupId = int.Parse(s);
                                _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(groupId, 1));
                                _sb.Append("\n");
                            }
                        }
                    }
                }
            }
        }
        return _sb.ToString();
    }

    /// <summary>
    /// Compares attributes by type. A type missing from oldChipInfo is marked new, and a higher
    /// level uses the old-to-new description. Both attr_lists must be non-null, and each type may
    /// appear only once in the old list, because Dictionary.Add throws on a repeated key.
    /// </summary>
    public string GetNewChipAttriText(P_FleetChipInfo chipInfo, P_FleetChipInfo oldChipInfo)
    {
        var dicOldAtt = new Dictionary<int, P_FleetChipAttri>();
        for (int i = 0; i < oldChipInfo.attr_list.Count; i++)
        {
            var attr = oldChipInfo.attr_list[i];
            dicOldAtt.Add(attr.type, attr);
        }
        _sb.Length = 0;
        for (int i = 0; i < chipInfo.attr_list.Count; i++)
        {
            var attr = chipInfo.attr_list[i];
            if (attr.type == 1)
            {
                if (!dicOldAtt.ContainsKey(attr.type))
                {
                    _sb.Append("<Size=29>");
                    _sb.Append(Lang.Get("<Color=#ff3333>[新]</Color>"));
                    _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(attr.attr_id, attr.attr_lv, true));
                    _sb.Append("</Size>");
                    _sb.Append("\n");
                    _sb.Append("\n");
                }
                else
                {
                    _sb.Append("<Size=29>");
                    var oldAttr = dicOldAtt[attr.type];
                    if (oldAttr.attr_lv < attr.attr_lv)
                    {
                        _sb.Append(Cfg.FleetChip.GetChipAttributeNewDesc(attr.attr_id, oldAttr.attr_lv, attr.attr_lv, true));
                    }
                    else
                    {
                        _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(attr.attr_id, attr.attr_lv, true));
                    }
                    _sb.Append("</Size>");
                    _sb.Append("\n");
                    _sb.Append("\n");
                }
                // Only the first type-1 attribute in the new chip is rendered as the header.
                break;
            }

        }
        for (int i = 0; i < chipInfo.attr_list.Count; i++)
        {
            var attr = chipInfo.attr_list[i];
            if (attr.type != 1)
            {
                if (!dicOldAtt.ContainsKey(attr.type))
                {
                    _sb.Append(Lang.Get("<Color=#ff3333>[新]</Color>"));
                    _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(attr.attr_id, attr.attr_lv, true));
                }
                else
                {
                    var oldAttr = dicOldAtt[attr.type];
                    if (oldAttr.attr_lv < attr.attr_lv)
                    {
                        _sb.Append(Cfg.FleetChip.GetChipAttributeNewDesc(attr.attr_id, oldAttr.attr_lv, attr.attr_lv, true));
                    }
                    else
                    {
                        _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(attr.attr_id, attr.attr_lv, true));
                    }
                }
                _sb.Append("\n");
            }
        }

        // Unlike GetChipAttriText, this method always appends the chip's own main and skill group
        // lines, whatever its team.
        int groupId;
        var current = Cfg.FleetChip.GetChipData(chipInfo.chip_id);
        _sb.Append("\n");
        if (int.TryParse(current.main_attr_group, out groupId))
        {
            _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(groupId, 1));
            _sb.Append("\n");
        }
        if (!string.IsNullOrEmpty(current.skill_group))
        {
            foreach (string s in current.skill_group.Split(','))
            {
                groupId = int.Parse(s);
                _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(groupId, 1));
                _sb.Append("\n");
            }
        }
        return _sb.ToString();
    }

    /// <summary>
    /// Lists the team's summed attributes, then the infected attributes, then the suit effect, then
    /// the captain requirements. Chips that fail their captain condition add no attributes. An
    /// empty result becomes the localized placeholder text.
    /// </summary>
    public string GetTeamChipAttriText(int teamId)
    {
        _sb.Length = 0;
        var teamChipAddedAtrributeDic = new Dictionary<int, List<P_FleetChipAttri>>();
        var teamChipInfos = FindChipInfoByTeamId(teamId);
        // Places the TOOL-slot chip first and orders the rest by config slot. The sort works in
        // place on the list held by the team index, so the cached order changes as well.
        teamChipInfos.Sort(delegate (P_FleetChipInfo a, P_FleetChipInfo b) {
            int slotA = Cfg.FleetChip.GetChipData(a.chip_id).slot;
            int slotB = Cfg.FleetChip.GetChipData(b.chip_id).slot;
            if (slotA == (int)ChipSlotType.TOOL && slotB != (int)ChipSlotType.TOOL)
            {
                return -1;
            }
            if (slotA != (int)ChipSlotType.TOOL && slotB == (int)ChipSlotType.TOOL)
            {
                return 1;
            }
            return slotA.CompareTo(slotB);
        });
        // A single chip that fails its captain condition greys out both suit lines. Its own
        // attributes are left out of the sums.
        bool hasCaptainCondition = true;    // 是否同时满足指挥官条件
        for (int i = 0; i < teamChipInfos.Count; i++)
        {
            var pFleetChipInfo = teamChipInfos[i];
            if (!CheckChipCaptainCondition(pFleetChipInfo))
            {
                hasCaptainCondition = false;
                continue;
            }
            for (int j = 0; j < pFleetChipInfo.attr_list.Count; j++)
            {
                var attr = pFleetChipInfo.attr_list[j];
                // 感染属性不计算在套装效果中
                if ((int)ChipAttributeType.INFECTED_ATTRIBUTE == attr.type)
                {
                    continue;
                }
                // Attributes are grouped by buff type, so different attr_ids of the same buff type
                // add up into one line. That line uses the first attr_id of the group for its
                // wording.
                var buffType = Cfg.FleetChip.GetBuffType(attr.attr_id);
                if (!teamChipAddedAtrributeDic.ContainsKey(buffType))
                {
                    teamChipAddedAtrributeDic.Add(buffType, new List<P_FleetChipAttri>());
                }
                teamChipAddedAtrributeDic[buffType].Add(attr);
            }
        }
        foreach (var kv in teamChipAddedAtrributeDic)
        {
            var list = kv.Value;
            var value = 0;
            for (int i = 0; i < list.Count; i++)
            {
                var pFleetChipAttri = list[i];
                // desc_params must hold a single integer here. Example: two chips of one buff type
                // with desc_params "5" and "8" produce a single line built with "13", and totals
                // of 0 or less are dropped.
                value += int.Parse(Cfg.FleetChip.GetChipAttributeData(pFleetChipAttri.attr_id, pFleetChipAttri.attr_lv).desc_params);
            }
            if (value > 0)
            {
                _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(list[0].attr_id, value.ToString(), true));
                _sb.Append("\n");
            }
        }
        for (int i = 0; i < teamChipInfos.Count; i++)
        {
            var pFleetChipInfo = teamChipInfos[i];
            if (!CheckChipCaptainCondition(pFleetChipInfo))
            {
                continue;
            }
            for (int j = 0; j < pFleetChipInfo.attr_list.Count; j++)
            {
                var attr = pFleetChipInfo.attr_list[j];
                // 感染属性单独列出
                if ((int)ChipAttributeType.INFECTED_ATTRIBUTE == attr.type)
                {
                    _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(attr.attr_id, attr.attr_lv, true));
                    _sb.Append("\n");
                }
            }
        }

        // The suit uses the same lowest-suit, same-sect2 rule as GetChipAttriText, starting from
        // the first chip after sorting.
        if (teamChipInfos.Count >= 3) // 检查套装，必须要全三个，少于三个不用算
        {
            var currentTeamChipData = Cfg.FleetChip.GetChipData(teamChipInfos[0].chip_id);
            var suit = currentTeamChipData.suit_id;
            for (int i = 0; i < teamChipInfos.Count; i++)
            {
                var tempChipData = Cfg.FleetChip.GetChipData(teamChipInfos[i].chip_id);
                if (currentTeamChipData.sect2 != tempChipData.sect2)
                {
                    suit = 0;
                    break;
                }
                if (suit > tempChipData.suit_id)
                {
                    suit = tempChipData.suit_id;
                }
            }
            if (suit > 0)
            {
                _sb.Append(Lang.Get("套装效果："));
                _sb.Append("\n");
                currentTeamChipData = Cfg.FleetChip.GetChipDataBySect2Suit(currentTeamChipData.sect2, suit);
                // The main suit line is drawn bright only when all chips meet their captain
                // condition. The skill line also needs every chip at MaxChipLv with quality 6 or
                // higher.
                if (!string.IsNullOrEmpty(currentTeamChipData.main_attr_group))
                {
                    if (hasCaptainCondition)
                    {
                        _sb.Append("<Color=#DBFFFB>");
                    }
                    else
                    {
                        _sb.Append("<Color=#B2B2B2>");
                    }
                    _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(int.Parse(currentTeamChipData.main_attr_group), 1));
                    _sb.Append("</Color>\n");
                    _sb.Append("\n");
                }
                if (!string.IsNullOrEmpty(currentTeamChipData.skill_group))
                {
                    bool skillCondition = true;
                    for (int i = 0; i < teamChipInfos.Count; i++)
                    {
                        var pFleetChipInfo = teamChipInfos[i];
                        if (pFleetChipInfo.lv < MaxChipLv || Cfg.FleetChip.GetQuality(pFleetChipInfo.chip_id) < 6)
                        {
                            skillCondition = false;
                        }
                    }
                    skillCondition = skillCondition && hasCaptainCondition;
                    if (skillCondition)
                    {
                        _sb.Append("<Color=#DBFFFB>");
                    }
                    else
                    {
                        _sb.Append("<Color=#B2B2B2>");
                    }
                    // Here the whole skill_group is parsed as one integer, unlike the comma split
                    // used in the other builders.
                    _sb.Append(Cfg.FleetChip.GetChipAttributeDesc(int.Parse(currentTeamChipData.skill_group), 1));
                    _sb.Append("</Color>\n");
                }
            }
        }
        // Collects each non-zero captain id once, in sorted chip order, for the requirement text.
        var teamNeedCaptainIds = new List<int>();
        for (int i = 0; i < teamChipInfos.Count; i++)
        {
            var pFleetChipInfo = teamChipInfos[i];
            if (pFleetChipInfo.captain_id != 0 && !teamNeedCaptainIds.Contains(pFleetChipInfo.captain_id))
            {
                teamNeedCaptainIds.Add(pFleetChipInfo.captain_id);
            }
        }

        _sb.Append(Cfg.FleetChip.GetNeedCaptainDesc(teamId, teamNeedCaptainIds));

        string retStr = _sb.ToString();
        if (string.IsNullOrEmpty(retStr))
        {
            retStr = Lang.Get("无");
        }
        return retStr;
    }

    public string[] GetChipMainAttriText(P_FleetChipInfo chipInfo)
    {
        string attribute;
        string desc;
        // Returns the name and description of the chip's main group at level 1, or null if the
        // chip has no main group.
        var currentChipData = Cfg.FleetChip.GetChipData(chipInfo.chip_id);
        if (string.IsNullOrEmpty(currentChipData.main_attr_group))
        {
            return null;
        }
        var currentChipAttribtueData = Cfg.FleetChip.GetChipAttributeData(int.Parse(currentChipData.main_attr_group), 1);
        attribute = currentChipAttribtueData.name;
        desc = currentChipAttribtueData.desc;
        // The comma-separated desc_params become the format arguments for the localized
        // description.
        var args = currentChipAttribtueData.desc_params.Split(',');
        desc = Lang.Get(desc, args);
        var teamChipInfos = FindChipInfoByTeamId(chipInfo.team_id);
        bool hasCaptainCondition = true;    // 是否同时满足指挥官条件
        for (int i = 0; i < teamChipInfos.Count; i++)
        {
            var pFleetChipInfo = teamChipInfos[i];
            if (!CheckChipCaptainCondition(pFleetChipInfo))
            {
                hasCaptainCondition = false;
                break;
            }
        }
        // Both parts are greyed when any team chip fails its captain condition or the team's suit
        // from CheckFleetChipsSuit differs from this chip's suit_id. The condition note is
        // appended in both cases.
        if (!hasCaptainCondition || CheckFleetChipsSuit(chipInfo.team_id) != currentChipData.suit_id)
        {
            attribute = string.Format("<Color=#B4B4B4>{0}</Color>", attribute);
            desc = string.Format("<Color=#B4B4B4>{0}</Color>{1}", desc, Lang.Get("<Color=#CC33FF>(生效条件：在所有槽位上安装同流派芯片)</Color>"));
        }
        else
        {
            desc = string.Format("{0}{1}", desc, Lang.Get("<Color=#CC33FF>(生效条件：在所有槽位上安装同流派芯片)</Color>"));
        }
        return new string[] { attribute, desc };
    }

    public string[] GetChipSkillAttriText(P_FleetChipInfo chipInfo)
    {
        string attribute;
        string desc;
        // Works like GetChipMainAttriText for the skill group, but also greys both parts when
        // CheckFleetchipsSkillCondition fails.
        var currentChipData = Cfg.FleetChip.GetChipData(chipInfo.chip_id);
        if (string.IsNullOrEmpty(currentChipData.skill_group))
        {
            return null;
        }
        var currentChipAttribtueData = Cfg.FleetChip.GetChipAttributeData(int.Parse(currentChipData.skill_group), 1);
        attribute = currentChipAttribtueData.name;
        desc = currentChipAttribtueData.desc;
        var args = currentChipAttribtueData.desc_params.Split(',');
        desc = Lang.Get(desc, args);

        var teamChipInfos = FindChipInfoByTeamId(chipInfo.team_id);
        bool hasCaptainCondition = true;    // 是否同时满足指挥官条件
        for (int i = 0; i < teamChipInfos.Count; i++)
        {
            var pFleetChipInfo = teamChipInfos[i];
            if (!CheckChipCaptainCondition(pFleetChipInfo))
            {
                hasCaptainCondition = false;
                break;
            }
        }

        if (!hasCaptainCondition || CheckFleetChipsSuit(chipInfo.team_id) != currentChipData.suit_id || !CheckFleetchipsSkillCondition(chipInfo.team_id))
        {
            attribute = string.Format("<Color=#B4B4B4>{0}</Color>", attribute);
            desc = string.Format("<Color=#B4B4B4>{0}</Color>{1}", desc, Lang.Get("<Color=#CC33FF>(生效条件：在所有槽位上安装同流派紫色品质芯片，且均达到{0}级)]</Color>", MaxChipLv));
        }
        else
        {
            desc = string.Format("{0}{1}", desc, Lang.Get("<Color=#CC33FF>(生效条件：在所有槽位上安装同流派紫色品质芯片，且均达到{0}级)]</Color>", MaxChipLv));
        }
        return new string[] { attribute, desc };
    }

    /// <summary>
    /// Returns true when the chip needs no captain, and false when it needs one but has no team.
    /// Otherwise it returns true only if that team's captains include the required one.
    /// </summary>
    public bool CheckChipCaptainCondition(P_FleetChipInfo chipInfo)
    {
        var chipData = Cfg.FleetChip.GetChipData(chipInfo.chip_id);
        if (chipInfo.captain_id == 0)
        {
            return true;
        }
        if (chipInfo.team_id == 0)
        {
            return false;
        }
        var captainIds = CaptainInfo.Instance.GetCaptainByTeamId(chipInfo.team_id);
        if (!captainIds.Contains(chipInfo.captain_id))
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// 检查芯片套装，为0则无套装
    /// </summary>
    /// <param name="teamId"></param>
    /// <returns></returns>
    public int CheckFleetChipsSuit(int teamId)
    {
        // Returns 0 when the team has fewer than three chips. Otherwise the first chip with a
        // nonzero suit_id sets the suit and the sect. Later chips of the same sect lower the suit
        // to their suit_id if it is smaller. A chip of another sect keeps the suit only if its
        // suit_id equals the current suit, and otherwise resets it to 0. Example: (3,A), (2,A),
        // (2,B) gives 2. This method compares sect, while the text builders compare sect2.
        var list = FindChipInfoByTeamId(teamId);
        var suit = 0;
        var sect = 0;
        if (list.Count >= 3) //检查套装，必须要全三个，少于三个不用算
        {
            for (int i = 0; i < list.Count; i++)
            {
                var chipInfo = list[i];
                var chipData = Cfg.FleetChip.GetChipData(chipInfo.chip_id);
                var tSuit = chipData.suit_id;
                var tSect = chipData.sect;
                if (suit == 0)
                {
                    suit = tSuit;
                    sect = tSect;
                }
                else
                {
                    if (sect == tSect)
                    {
                        suit = System.Math.Min(tSuit, suit);
                    }
                    else
                    {
                        if (suit != tSuit)
                        {
                            suit = 0;
                            break;
                        }
                    }
                }
            }
        }
        return suit;
    }


    /// <summary>
    /// 检查芯片技能是否能生效
    /// </summary>
    /// <param name="teamId"></param>
    public bool CheckFleetchipsSkillCondition(int teamId)
    {
        var list = FindChipInfoByTeamId(teamId);
        // With fewer than three chips no chip is checked and the result is true. Otherwise every
        // chip must be at MaxChipLv with config quality 6 or higher.
        if (list.Count >= 3) //检查套装，必须要全三个，少于三个不用算
        {
            for (int i = 0; i < list.Count; i++)
            {
                var chipInfo = list[i];
                var chipData = Cfg.FleetChip.GetChipData(chipInfo.chip_id);
                if (chipInfo.lv < MaxChipLv || chipData.quality < 6)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Linear search by instance id. Returns null when the id is not in the list.
    /// </summary>
    public P_FleetChipInfo FindChipInfo(int id)
    {
        for (int i = 0; i < ChipInfoList.Count; i++)
        {
            var chip = ChipInfoList[i];
            if (chip.id == id)
            {
                return chip;
            }
        }
        return null;
    }

    /// <summary>
    /// Collects every owned instance of one config chip id. Returns an empty list when there are
    /// none.
    /// </summary>
    public List<P_FleetChipInfo> FindChipInfosByChipId(int chipId)
    {
        var ret = new List<P_FleetChipInfo>();
        for (int i = 0; i < ChipInfoList.Count; i++)
        {
            var chip = ChipInfoList[i];
            if (chip.chip_id == chipId)
            {
                ret.Add(chip);
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns the index's own list, so changes made by the caller also change the cache. An
    /// unknown team gets a new empty list.
    /// </summary>
    public List<P_FleetChipInfo> FindChipInfoByTeamId(int teamId)
    {
        if (_dicChipIndexOfTeamId.ContainsKey(teamId))
        {
            return _dicChipIndexOfTeamId[teamId];
        }
        return new List<P_FleetChipInfo>();
    }

    public void ChipConversion(int mainId, System.Action<P_FleetChipInfo> callback)
    {
        var p = new
        {
            id = mainId
        };
        Rpc.SendWithTouchBlocking<P_ChipConversion>("teamChipConversion", Json.ToJsonString(p), delegate (P_ChipConversion data) {
            // Removes the old entry, or does nothing if it is missing, and appends the converted
            // chip at the end, so the list order changes. Ships are refreshed wholesale, and
            // ShipAttributeChanged is not broadcast.
            var oldChip = FindChipInfo(mainId);
            ChipInfoList.Remove(oldChip);
            ChipInfoList.Add(data.chip_info);
            Uinfo.Instance.AddAndReduceItem("", data.cost);
            if (data.ship_info != null)
            {
                ShipYardInfo.Instance.RefreshShipInfoList(data.ship_info);
            }
            EventCenter.Instance.FleetChipUpdate.Broadcast();
            if (callback != null)
            {
                callback(data.chip_info);
            }
        });
    }

    public void ChipBreak(List<int> list, System.Action callback = null)
    {
        // Joins the ids with commas, so [4, 9, 12] becomes "4,9,12" and an empty list sends an
        // empty string.
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < list.Count; i++)
        {
            var id = list[i];
            sb.Append(id);
            if (i < list.Count - 1)
            {
                sb.Append(',');
            }
        }
        var p = new
        {
            ids = sb.ToString()
        };

        // Materials are granted and shown first. Any chips in the reply are shown in a reward
        // dialog. Then the full list is reloaded, and callback runs only after that reload.
        Rpc.SendWithTouchBlocking<P_ChipBreakDown>("breakDownTeamChip", Json.ToJsonString(p), delegate (P_ChipBreakDown data) {
            Uinfo.Instance.AddItemAndShow(data.get_material);
            if (data.chip_info != null && data.chip_info.Count > 0)
            {
                _D_ShowRewards dialog = DialogManager.Show<_D_ShowRewards>();
                dialog.OnShowFleetChip(data.chip_info);
            }
            GetFleetChipInfo(delegate (List<P_FleetChipInfo> l)
            {
                if (callback != null)
                {
                    callback();
                }
            });
        });
    }

    public void RefactorChip(int chipUid, System.Action<P_FleetChipInfo> callback)
    {
        var p = new
        {
            id = chipUid
        };
        // Follows the same pattern as ChipConversion: the old entry is removed and after_chip_info
        // is appended. before_chip_info is not read here.
        Rpc.SendWithTouchBlocking<P_RefactorChip>("reformShipTeamChip", Json.ToJsonString(p), delegate (P_RefactorChip data) {
            var oldChip = FindChipInfo(chipUid);
            ChipInfoList.Remove(oldChip);
            ChipInfoList.Add(data.after_chip_info);
            Uinfo.Instance.AddAndReduceItem("", data.cost_item);
            if (data.ships_info != null)
            {
                ShipYardInfo.Instance.RefreshShipInfoList(data.ships_info);
            }
            EventCenter.Instance.FleetChipUpdate.Broadcast();
            if (callback != null)
            {
                callback(data.after_chip_info);
            }
        });
    }
}
