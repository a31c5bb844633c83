/*
 * Maps world units and map entries to prefab and icon resource paths, chosen by planet type, land
 * type, level and the viewer's ownership. GetPlanetTypeName classifies the unit through
 * PlanetTypeID and then either returns a fixed prefab or hands off to a per-type helper. The
 * per-type helpers band the level, match land type codes, or compare league ids with the current
 * player's league to pick a colour variant. The icon helpers do the same for minimap and planet
 * icons. Unknown inputs mostly fall back to a default name; GetLegendIconPath throws instead.
 */
using System;
using UnityEngine;

public static class WorldResourceNameHelper
{
	public static string GetPlayer_PlanetTypeName(P_WorldUnitInfo info)
	{
		return WorldResourceNameHelper.GetPlanetPrefabName_Player(info);
	}

	public static string GetPirate_PlanetTypeName(P_WorldUnitInfo info)
	{
		// Land types 601 and 602 are checked before the level bands, so they return fixed prefabs
		// whatever their level.
		if (info.land_type == 601)
		{
			return "PFB_pirate_kongjianganraoqi";
		}
		if (info.land_type == 602)
		{
			return "PFB_pirate_taoshengting";
		}
		// Integer division happens before the float conversion, so levels 4-7 pick 02, 8-11 pick 03,
		// 12-15 pick 04, and every other level, including 16 and above or below 4, picks 01.
		switch (Mathf.FloorToInt(info.land_lv / 4))
		{
		case 1:
			return "PFB_world_pirates_02";
		case 2:
			return "PFB_world_pirates_03";
		case 3:
			return "PFB_world_pirates_04";
		}
		return "PFB_world_pirates_01";
	}

	public static string GetNpc_PlanetTypeName(P_WorldUnitInfo info)
	{
		PlanetType npcPlanetType_Detail = PlanetTypeID.GetNpcPlanetType_Detail(info.land_type, info.land_lv);
		switch (npcPlanetType_Detail)
		{
		case PlanetType.NPC_Ying:
			return "PFB_world_npc_YING01";
		case PlanetType.NPC_Xian:
			return "PFB_world_npc_XIAN01";
		case PlanetType.NPC_Jun:
			return "PFB_world_npc_JUN11";
		case PlanetType.NPC_JingyingJun:
			return "PFB_world_npc_JINGYING01";
		case PlanetType.NPC_Fu:
			return "PFB_world_npc_FU01";
		case PlanetType.NPC_Zhou:
			return "PFB_world_npc_ZHOU11";
		case PlanetType.NPC_Ming:
			return "PFB_world_Mechanical_Ball";
		case PlanetType.NPC_Du:
			return "PFB_world_Mechanical_Ball2";
		case PlanetType.NPC_Huang:
			return "PFB_world_npc_HUANGCHENG";
		// Guard and RottenPlanet both pick their variant from extra_int: zero selects the first
		// prefab, and any other value selects the alternate.
		case PlanetType.NPC_Guard:
			if (info.extra_int == 0)
			{
				return "PFB_world_boss_01";
			}
			return "PFB_world_boss_01_01";
		case PlanetType.RottenPlanet:
			if (info.extra_int == 0)
			{
				return "PFB_world_Mechanical_Ball3";
			}
			return "PFB_world_Mechanical_Ball4";
		default:
			return "PFB_world_npc_YING01";
		}
	}

	public static string GetRes_PlanetTypeName(P_WorldUnitInfo info)
	{
		switch (info.land_type)
		{
		case 301:
			return "PFB_world_res_JINSHU";
		case 302:
			return "PFB_world_res_SHUIJING";
		case 303:
			return "PFB_world_res_NENGLIANG";
		case 305:
			return "PFB_world_res_KEJIN";
		// Land type 605 maps to a pirate prefab even though it is handled here. Any land type not
		// listed falls back to the JINSHU prefab.
		case 605:
			return "PFB_pirate_taoshengting2";
		}
		return "PFB_world_res_JINSHU";
	}

	public static string GetCenterAreaWall_name(P_WorldUnitInfo info)
	{
		return "PFB_world_Obstruct_Obstruct_forts";
	}

	public static string GetPirateEliteName(P_WorldUnitInfo info)
	{
		// Land types come in consecutive groups of three that share one prefab. Any type outside
		// 210..248 gets the heisamu prefab.
		switch (info.land_type)
		{
		case 210:
		case 211:
		case 212:
			return "PFB_pirate_tiankongshujiaohui";
		case 213:
		case 214:
		case 215:
			return "PFB_pirate_luobozixunlianying";
		case 216:
		case 217:
		case 218:
			return "PFB_pirate_mogenhaidaotuan";
		case 219:
		case 220:
		case 221:
			return "PFB_pirate_heihuzijieluetuan";
		case 222:
		case 223:
		case 224:
			return "PFB_pirate_pirate_gangtieyongjun";
		case 225:
		case 226:
		case 227:
			return "PFB_pirate_xianweishezuzhi";
		case 228:
		case 229:
		case 230:
			return "PFB_pirate_huojinsihaidaotuan";
		case 231:
		case 232:
		case 233:
			return "PFB_pirate_huangjiazongdujianzaodui";
		case 234:
		case 235:
		case 236:
			return "PFB_pirate_heisamu";
		case 237:
		case 238:
		case 239:
			return "PFB_pirate_yiciyuanjuntuan";
		case 240:
		case 241:
		case 242:
			return "PFB_pirate_xukongqianxingzhe";
		case 243:
		case 244:
		case 245:
			return "PFB_pirate_xingjijiuyuandui";
		case 246:
		case 247:
		case 248:
			return "PFB_pirate_baisamu";
		default:
			return "PFB_pirate_heisamu";
		}
	}

	public static string GetFarmResName(P_WorldUnitInfo info)
	{
		switch (info.land_type)
		{
		case 502:
			return "PFB_world_wreckage1";
		case 503:
			return "PFB_world_buf_tranship";
		case 511:
			return "PFB_world_buf_secretplanet";
		case 512:
			return "PFB_world_buf_sdspdup";
		case 513:
			return "PFB_world_buf_bdspdup";
		case 514:
			return "PFB_world_buf_cdspdup";
		}
		return "PFB_world_buf_tranship";
	}

	public static string GetMoonBaseName(string key, P_WorldUnitInfo info)
	{
		return string.Format("{0}_{1}", key, WorldResourceNameHelper.GetColorName(info));
	}

	public static string GetColorName(P_WorldUnitInfo info)
	{
		// The unit shows as "blue" if it belongs to the player's league or if its cqr_uid equals
		// the current user's Uid. Everything else shows as "red".
		if (Singleton<PlayerInfo>.Instance.IsMyLeague(info.league_id, false) || info.cqr_uid == User.Uid)
		{
			return "blue";
		}
		return "red";
	}

	public static string GetPlanetTypeName(P_WorldUnitInfo info)
	{
		// The broad type from PlanetTypeID picks either a fixed prefab or a helper. Any type not
		// listed returns the SHUIJING resource prefab.
		PlanetType planetType = PlanetTypeID.GetPlanetType(info.land_type);
		switch (planetType)
		{
		case PlanetType.RebelRobot:
			return "PFB_world_pirates_05";
		case PlanetType.RebelCloned:
			return "PFB_world_pirates_05";
		case PlanetType.Player:
		case PlanetType.Asteroid:
		case PlanetType.DeadStar:
		case PlanetType.Moon:
			return WorldResourceNameHelper.GetPlayer_PlanetTypeName(info);
		case PlanetType.Pirate:
			return WorldResourceNameHelper.GetPirate_PlanetTypeName(info);
		case PlanetType.GREAT_WALL:
			return WorldResourceNameHelper.GetCenterAreaWall_name(info);
		case PlanetType.NPC:
			return WorldResourceNameHelper.GetNpc_PlanetTypeName(info);
		case PlanetType.Res:
			return WorldResourceNameHelper.GetRes_PlanetTypeName(info);
		case PlanetType.ThroneGuard:
			return "PFB_world_pirates_elite_01";
		case PlanetType.TransportBoat:
			return "PFB_world_buf_tranship_landType207";
		case PlanetType.HolidayPirates:
			return "PFB_world_pirates_10_1";
		case PlanetType.PirateLegend:
			return WorldResourceNameHelper.GetPirateEliteName(info);
		case PlanetType.WorldBossWeakServant:
			return "PFB_world_pirates_08";
		case PlanetType.WorldBossNormalServant:
			return "PFB_world_pirates_09";
		case PlanetType.WorldBossGrandServant:
			return "PFB_world_pirates_10";
		case PlanetType.LAND_TYPE_USER_SPACE:
			return "PFB_pirate_kongjianganraoqi";
		case PlanetType.KrShip:
			return "PFB_ship_yunshujian";
		case PlanetType.RebelMetal:
			return "PFB_world_pirates_014";
		case PlanetType.RebelCrystal:
			return "PFB_world_pirates_015";
		case PlanetType.RebelEnergy:
			return "PFB_world_pirates_013";
		case PlanetType.RebelTrainShip:
			return "PFB_world_pirates_011";
		case PlanetType.RebelElite:
		case PlanetType.UrgentTaskMonster:
			return "PFB_world_pirates_012";
		case PlanetType.CargoPirate:
		case PlanetType.StrangePowerPirate:
		case PlanetType.JumpPirate:
		case PlanetType.WanderPirate:
			return WorldResourceNameHelper.GetPlanetPrefabName_RewardPirate(info);
		case PlanetType.WanderRobot:
			return "PFB_pirate_tiankongshujiaohui";
		case PlanetType.StellarPoint:
			return WorldResourceNameHelper.GetPlanetPrefabName_StellarPoint(info);
		case PlanetType.StellarBuilding:
			return WorldResourceNameHelper.GetPlanetPrefabName_StellarBuilding(info);
		case PlanetType.FocusPlanet:
			// For this type, league_id is read as a PLANET_STATE value rather than as a league.
			// Any state other than the three listed gives the Purple variant.
			switch ((PLANET_STATE)info.league_id)
			{
			case PLANET_STATE.Empire:
				return "PFB_world_Mechanical_Ball2";
			case PLANET_STATE.Union:
				return "PFB_world_Mechanical_Ball2_Blue";
			case PLANET_STATE.Republic:
				return "PFB_world_Mechanical_Ball2_Red";
			default:
				return "PFB_world_Mechanical_Ball2_Purple";
			}
		case PlanetType.GeneralFission:
			return "PFB_world_liebiantaoyizheblue";
		case PlanetType.TNFission:
			return "PFB_world_liebiantaoyizhegreen";
		case PlanetType.SNFission:
			return "PFB_world_liebiantaoyizhepurple";
		case PlanetType.GNFission:
			return "PFB_world_liebiantaoyizheyellow";
		case PlanetType.GeneralM:
		case PlanetType.TNM:
		case PlanetType.SNM:
		case PlanetType.GNM:
			return "PFB_world_heidongjiancezhan";
		case PlanetType.GeneralRemnant:
		case PlanetType.TNRemnant:
		case PlanetType.SNRemnant:
		case PlanetType.GNRemnant:
			return "PFB_world_canyuzhuangzhicang";
		case PlanetType.WormHole:
			return "PFB_Eff_black_hole";
		case PlanetType.LimitTimeLocation:
			return "PFB_world_Time_scramble";
		case PlanetType.GeminiBoss:
			return "PFB_world_Boss";
		case PlanetType.ObsoleteResWell:
			return "PFB_world_res_FEIQI";
		case PlanetType.ObsoleteDepot:
			return "PFB_world_player_FEIQI";
		case PlanetType.ObsoleteSpaceStation:
			return "PFB_world_player_npcaibase_FEIQI";
		case PlanetType.Act2108StarGate:
			return "PFB_world_player_npchxhd_FEIQI";
		case PlanetType.CircularRuins:
			return "PFB_world_player_npchx_FEIQI";
		case PlanetType.Act2108ModulePack:
			return "PFB_world_canyuzhuangzhicang";
		case PlanetType.Act2108Pirate:
			return "PFB_world_jp_zhuli";
		case PlanetType.Act2108LegendPirate:
			return "PFB_world_jp_zhunao";
		case PlanetType.Act2108Boss:
			return "PFB_world_RunawayCore";
		case PlanetType.Act2110Boss:
			return "PFB_world_BalderDestructionPrism";
		case PlanetType.Act2108CopyBase:
			return WorldResourceNameHelper.GetPlanetPrefabName_CopyBase(info);
		case PlanetType.StarSpawn:
			// The 011 prefab is chosen only when cqr_uid equals the current league's id; otherwise
			// 016 is used.
			if (info.cqr_uid == Singleton<LeagueInfo>.Instance.Info.id)
			{
				return "PFB_world_pirates_011";
			}
			return "PFB_world_pirates_016";
		case PlanetType.RebelAutonomousMech:
			return "PFB_world_pirates_05";
		default:
			return "PFB_world_res_SHUIJING";
		}
	}

	private static string GetPlanetPrefabName_RewardPirate(P_WorldUnitInfo info)
	{
		int land_lv = info.land_lv;
		// Integer division bands the level: 4-7 gives 002, 8-11 gives 003 and 12-15 gives 004. Any
		// level outside 4..15, including negatives, gives 001.
		switch (land_lv / 4)
		{
		case 1:
			return "PFB_world_Specialpirates_002";
		case 2:
			return "PFB_world_Specialpirates_003";
		case 3:
			return "PFB_world_Specialpirates_004";
		}
		return "PFB_world_Specialpirates_001";
	}

	public static string GetGridEffectName(GRID_EFFECT effectType)
	{
		switch (effectType)
		{
		case GRID_EFFECT.FLASH:
			return "pfb_world_Plot_flashing";
		case GRID_EFFECT.VICTORY:
			return "Pfb_world_battle_Attack_success";
		case GRID_EFFECT.PROTECT:
			return "Pfb_world_battle_protect";
		default:
			// Effects not listed return an empty string.
			return string.Empty;
		}
	}

	public static string GetPlanetIconName_player(P_getAreaMap p)
	{
		string haloColor;
		int id = Vector2Extension.ToPlanetID(new Vector2(p.pos_x, p.pos_y));
		string sizeBand;
		// A planet the player owns through Moon is blue before any league is checked. Otherwise
		// league 0 is purple, league 1 is red, and any other league is blue only if it is the
		// player's own.
		if (Uinfo.Instance.Moon.IsMyPlanet(id))
		{
			haloColor = "blue";
		}
		else
		{
			int league_id = p.league_id;
			if (league_id != 0)
			{
				if (league_id != 1)
				{
					haloColor = ((p.league_id == Uinfo.Instance.Player.Info.league_id) ? "blue" : "red");
				}
				else
				{
					haloColor = "red";
				}
			}
			else
			{
				haloColor = "purple";
			}
		}
		// Levels go in bands of ten into sizes 1..6. Level 25 gives "3"; 50 and above, and any
		// negative level, give "6".
		if (p.land_lv >= 0 && p.land_lv <= 9)
		{
			sizeBand = "1";
		}
		else if (p.land_lv > 9 && p.land_lv <= 19)
		{
			sizeBand = "2";
		}
		else if (p.land_lv > 19 && p.land_lv <= 29)
		{
			sizeBand = "3";
		}
		else if (p.land_lv > 29 && p.land_lv <= 39)
		{
			sizeBand = "4";
		}
		else if (p.land_lv > 39 && p.land_lv <= 49)
		{
			sizeBand = "5";
		}
		else
		{
			sizeBand = "6";
		}
		return string.Format("Planets/MiniImg/PFB_world_circular_halo_{0}_{1}", haloColor, sizeBand);
	}

	public static string GetPlanetIconName_npc(P_getAreaMap p)
	{
		string colorName;
		switch (p.league_id)
		{
		case 0:
			colorName = "purple";
			break;
		case 1:
			colorName = "red";
			break;
		default:
			colorName = ((p.league_id == Uinfo.Instance.Player.Info.league_id) ? "blue" : "red");
			break;
		}
		PlanetType npcPlanetType_Detail = PlanetTypeID.GetNpcPlanetType_Detail(p.land_type, p.land_lv);
		// Huang and FocusPlanet return one fixed top icon, with no colour or level.
		if (npcPlanetType_Detail == PlanetType.NPC_Huang || npcPlanetType_Detail == PlanetType.FocusPlanet)
		{
			return "Planets/forces_nebula_lv5_top";
		}
		int nebulaLevel;
		if (npcPlanetType_Detail == PlanetType.NPC_Du)
		{
			nebulaLevel = 4;
		}
		else if (npcPlanetType_Detail == PlanetType.NPC_Zhou || npcPlanetType_Detail == PlanetType.NPC_Ming)
		{
			nebulaLevel = 3;
		}
		else if (npcPlanetType_Detail == PlanetType.NPC_Jun)
		{
			nebulaLevel = 2;
		}
		else
		{
			nebulaLevel = 1;
		}
		// An NPC_Jun of league 0 gives "Planets/forces_nebula_lv2_purple".
		return string.Format("Planets/forces_nebula_lv{0}_{1}", nebulaLevel, colorName);
	}

	public static string GetNpcPlanetIconPath(int land_type, int land_lv, int league, int planet_id)
	{
		// The level is clamped to 1..20 before the detail type is looked up, so level 0 is
		// classified as level 1 and level 35 as level 20.
		land_lv = Mathf.Max(1, Mathf.Min(20, land_lv));
		PlanetType npcPlanetType_Detail = PlanetTypeID.GetNpcPlanetType_Detail(land_type, land_lv);
		string iconPath = " ";
		// The area index is used only by the Jun and Zhou branches.
		int areaIndex = WorldPositionCul.GetAreaIndex(planet_id);
		switch (npcPlanetType_Detail)
		{
		case PlanetType.NPC_Ying:
			iconPath = "World/PlanetIcon/staricons_01";
			break;
		case PlanetType.NPC_Xian:
			iconPath = "World/PlanetIcon/staricons_02";
			break;
		case PlanetType.NPC_Jun:
			switch (areaIndex % 4)
			{
			case 0:
				iconPath = "World/PlanetIcon/staricons_03";
				break;
			case 1:
				iconPath = "World/PlanetIcon/staricons_03";
				break;
			case 2:
				iconPath = "World/PlanetIcon/staricons_03";
				break;
			case 3:
				iconPath = "World/PlanetIcon/staricons_03";
				break;
			}
			break;
		case PlanetType.NPC_JingyingJun:
			iconPath = "World/PlanetIcon/staricons_04";
			break;
		case PlanetType.NPC_Fu:
			iconPath = "World/PlanetIcon/staricons_05";
			break;
		case PlanetType.NPC_Zhou:
			// Zhou gets its icon only in the listed areas. In any other area, iconPath keeps its
			// starting value of a single space.
			switch (areaIndex)
			{
			case 6:
			case 7:
			case 8:
			case 11:
			case 13:
			case 16:
			case 17:
			case 18:
				iconPath = "World/PlanetIcon/staricons_06";
				break;
			}
			break;
		case PlanetType.NPC_Ming:
			iconPath = "World/PlanetIcon/staricons_07";
			break;
		case PlanetType.NPC_Du:
			iconPath = "World/PlanetIcon/staricons_11";
			break;
		case PlanetType.NPC_Huang:
			iconPath = "World/PlanetIcon/staricons_09";
			break;
		case PlanetType.NPC_Guard:
			iconPath = "World/PlanetIcon/staricons_10";
			break;
		case PlanetType.Act2108StarGate:
			iconPath = "Item/20736";
			break;
		case PlanetType.CircularRuins:
			iconPath = "Item/20735";
			break;
		case PlanetType.Act2108LegendPirate:
			iconPath = "Item/20756";
			break;
		case PlanetType.Act2108Pirate:
			iconPath = "Item/20755";
			break;
		// Both boss types deliberately get an empty path here, unlike the default branch.
		case PlanetType.Act2108Boss:
		case PlanetType.Act2110Boss:
			iconPath = "";
			break;
		default:
			iconPath = "World/PlanetIcon/staricons_01";
			break;
		}
		JDDebug.Dump(iconPath, "");
		return iconPath;
	}

	public static string GetLegendIconPath(int land_type)
	{
		// Each group of three land types shares one icon. Unlike GetPirateEliteName, an unlisted
		// type throws instead of returning a default.
		switch (land_type)
		{
		case 210:
		case 211:
		case 212:
			return "World/PlanetIcon/staricons_307";
		case 213:
		case 214:
		case 215:
			return "World/PlanetIcon/staricons_305";
		case 216:
		case 217:
		case 218:
			return "World/PlanetIcon/staricons_314";
		case 219:
		case 220:
		case 221:
			return "World/PlanetIcon/staricons_301";
		case 222:
		case 223:
		case 224:
			return "World/PlanetIcon/staricons_309";
		case 225:
		case 226:
		case 227:
			return "World/PlanetIcon/staricons_310";
		case 228:
		case 229:
		case 230:
			return "World/PlanetIcon/staricons_302";
		case 231:
		case 232:
		case 233:
			return "World/PlanetIcon/staricons_308";
		case 234:
		case 235:
		case 236:
			return "World/PlanetIcon/staricons_303";
		case 237:
		case 238:
		case 239:
			return "World/PlanetIcon/staricons_306";
		case 240:
		case 241:
		case 242:
			return "World/PlanetIcon/staricons_311";
		case 243:
		case 244:
		case 245:
			return "World/PlanetIcon/staricons_312";
		case 246:
		case 247:
		case 248:
			return "World/PlanetIcon/staricons_304";
		case 270:
		case 271:
		case 272:
			return "World/PlanetIcon/staricons_315";
		default:
			throw new Exception("can't find legend icon by type=" + land_type);
		}
	}

	public static string GetPlayerIconPath(int league, int land_lv)
	{
		int iconIndex = 1;
		// The base index is 11 for the player's own league and 6 for any other league. The level
		// then adds 0 to 4.
		if (Singleton<PlayerInfo>.Instance.IsMyLeague(league, false))
		{
			iconIndex = 11;
		}
		else
		{
			iconIndex = 6;
		}
		if (land_lv >= 0 && land_lv <= 6)
		{
			iconIndex = iconIndex;
		}
		else if (land_lv > 6 && land_lv <= 12)
		{
			iconIndex++;
		}
		else if (land_lv > 12 && land_lv <= 18)
		{
			iconIndex += 2;
		}
		else if (land_lv > 18 && land_lv <= 19)
		{
			// This band holds only level 19. Levels of 20 and above, and negatives, add 4.
			iconIndex += 3;
		}
		else
		{
			iconIndex += 4;
		}
		// An own-league level-10 planet gives 11+1 = "staricon_012". A foreign level-25 planet
		// gives 6+4 = "staricon_010".
		return string.Format("World/PlanetIcon/staricon_{0:D3}", iconIndex);
	}

	public static string GetResIconPath(int land_type)
	{
		PlanetType resPlanetType_Detail = PlanetTypeID.GetResPlanetType_Detail(land_type);
		string result = string.Empty;
		// Detail types not listed return an empty string. Energy and Kryp share the same icon.
		switch (resPlanetType_Detail)
		{
		case PlanetType.Res_Metal:
			result = "World/PlanetIcon/staricon_029";
			break;
		case PlanetType.Res_Crystal:
			result = "World/PlanetIcon/staricon_031";
			break;
		case PlanetType.Res_Energy:
			result = "World/PlanetIcon/staricon_030";
			break;
		case PlanetType.Res_Soldier:
			result = "World/PlanetIcon/staricons_501";
			break;
		case PlanetType.Res_Kryp:
			result = "World/PlanetIcon/staricon_030";
			break;
		}
		return result;
	}

	private static string GetPlanetPrefabName_StellarBuilding(P_WorldUnitInfo info)
	{
		string prefix = "PFB_";
		// The configured icon is a format string; its {0} placeholder is filled with 1 for no
		// league, 2 for the player's league and 3 for any other league.
		string icon = Cfg.Stellar.GetSBuildingData(info.land_type).icon;
		string iconName;
		if (info.league_id == 0)
		{
			iconName = string.Format(icon, 1);
		}
		else if (info.league_id == Singleton<LeagueInfo>.Instance.Info.id)
		{
			iconName = string.Format(icon, 2);
		}
		else
		{
			iconName = string.Format(icon, 3);
		}
		return prefix + iconName;
	}

	private static string GetPlanetPrefabName_StellarPoint(P_WorldUnitInfo info)
	{
		string prefabName = "PFB_world_player_StarPoint_";
		if (info.league_id == 0)
		{
			prefabName += "purple";
		}
		else if (info.league_id == Singleton<LeagueInfo>.Instance.Info.id)
		{
			prefabName += "blue";
		}
		else
		{
			prefabName += "red";
		}
		// The level is clamped to 1..15 and then banded by 5, and the second clamp caps the step
		// at 3. Level 7 gives 7/5+1 = 2, and level 15 gives 4, capped to 3.
		int sizeStep = Mathf.Clamp(info.land_lv, 1, 15) / 5 + 1;
		sizeStep = Mathf.Clamp(sizeStep, 1, 3);
		prefabName += sizeStep.ToString();
		return prefabName;
	}

	public static string GetPlanetPrefabName_Player(P_WorldUnitInfo info)
	{
		string prefabName = "PFB_world_player_";
		// AI types 1 and 2 take the PUR prefix and skip the league check. Types 4 and 5 return at
		// once, without any coating or level suffix.
		if (info.ai_npc_type == 2 || info.ai_npc_type == 1)
		{
			prefabName += "PUR";
		}
		else
		{
			if (info.ai_npc_type == 4)
			{
				prefabName += "npcaibase";
				return prefabName;
			}
			if (info.ai_npc_type == 5)
			{
				prefabName = "PFB_pirate_jiguanghaidao";
				return prefabName;
			}
			if (info.league_id == Singleton<LeagueInfo>.Instance.Info.id)
			{
				prefabName += "UNITY";
			}
			else
			{
				prefabName += "REPUBLIC";
			}
		}
		// A non-zero coating appends its world model id and skips all level and type handling
		// below.
		if (info.coating_id != 0)
		{
			string worldModelId = Cfg.Coating.GetWorldModelId(info.coating_id);
			prefabName += worldModelId;
		}
		else
		{
			PlanetType planetType = PlanetTypeID.GetPlanetType(info.land_type);
			if (planetType == PlanetType.Player)
			{
				int levelStep;
				if (info.land_lv >= 0 && info.land_lv <= 6)
				{
					levelStep = 1;
				}
				else if (info.land_lv > 6 && info.land_lv <= 12)
				{
					levelStep = 2;
				}
				else if (info.land_lv > 12 && info.land_lv <= 18)
				{
					levelStep = 3;
				}
				else
				{
					levelStep = 4;
				}
				// For AI types 1 and 2 the step drops by one, but never below 1. Level 14 gives
				// step 3, which becomes "PFB_world_player_PUR02".
				if (info.ai_npc_type == 2 || info.ai_npc_type == 1)
				{
					if (levelStep == 1)
					{
						levelStep = 1;
					}
					else
					{
						levelStep--;
					}
				}
				prefabName = string.Format("{0}0{1}", prefabName, levelStep);
			}
			else
			{
				string colorName = "";
				if (info.league_id == Singleton<LeagueInfo>.Instance.Info.id)
				{
					colorName = "blue";
				}
				else
				{
					colorName = "red";
				}
				if (planetType == PlanetType.Asteroid)
				{
					// These branches replace the whole name, so the prefix built above is
					// discarded for Asteroid, Moon and DeadStar.
					prefabName = "PFB_world_Moon_base_Lv1_" + colorName;
				}
				if (planetType == PlanetType.Moon)
				{
					prefabName = "PFB_world_Moon_base_Lv2_" + colorName;
				}
				if (planetType == PlanetType.DeadStar)
				{
					// The DeadStar level picks the base tier: up to 20 gives Lv1, 21-30 gives Lv2,
					// and anything higher gives Lv3.
					if (info.land_lv <= 20)
					{
						prefabName = "PFB_world_Moon_base_Lv1_" + colorName;
					}
					else if (info.land_lv <= 30)
					{
						prefabName = "PFB_world_Moon_base_Lv2_" + colorName;
					}
					else
					{
						prefabName = "PFB_world_Moon_base_Lv3_" + colorName;
					}
				}
			}
		}
		return prefabName;
	}

	public static string GetPlanetPrefabName_CopyBase(P_WorldUnitInfo info)
	{
		string prefabName = "PFB_world_yuanzhengshaozhan_";
		// Here the colour is chosen by comparing the unit's state field, not its league_id, with
		// the current league's id.
		if (info.state == Singleton<LeagueInfo>.Instance.Info.id)
		{
			prefabName += "blue";
		}
		else
		{
			prefabName += "red";
		}
		return prefabName;
	}

	public const string PlanetFlashEffectPrefabName_MainBase = "pfb_PlanetFlash";

	public const string PlanetFlashEffectPrefabName_Default = "pfb_PlanetFlash2";
}
