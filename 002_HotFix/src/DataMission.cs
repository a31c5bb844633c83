/*
 * Holds mission rows keyed by tid, plus an index from chapter to tids that Init builds. GetData
 * throws for an unknown tid, and every per-field getter goes through it. Static helpers check
 * whether a show-place code applies to the current scene, and map sub-index values 0 to 4 to
 * localized labels and icon paths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionShowPlace {
	public const int BaseOnly = 0;
	public const int BaseAndWorld = 1;
	public const int WorldTargt = 2;

	public const int Asteroid = 11;
	public const int Moon = 12;
	public const int DeadStar = 13;
}

public class DataMission {
	public Dictionary<int, cfg_mission> Data { get; private set; }
	/// <summary>
	/// Maps a chapter id to its mission tids. The order in each list follows the dictionary's
	/// enumeration order.
	/// </summary>
	private Dictionary<int, List<int>> _chapterMissionDic; 
	public void Init(Dictionary<int, cfg_mission> data) {
		this.Data = data;
		InitChapterMissionDic();
	}

	private void InitChapterMissionDic() {
		_chapterMissionDic = new Dictionary<int, List<int>>();
		foreach (var  keyValuePair in Data) {
			int key = keyValuePair.Key;
			cfg_mission value = keyValuePair.Value;
			List<int> missionsInTheChapter;
			// The first mission of a chapter creates its list, and later missions append to it.
			if (_chapterMissionDic.TryGetValue(value.chapter, out missionsInTheChapter)) {
				missionsInTheChapter.Add(key);
			}
			else {
				var tmp = new List<int>(){key};
				_chapterMissionDic.Add(value.chapter,tmp);
			}
		}
	}

	/// <summary>
	/// Returns the stored list itself, so a caller that changes it also changes the index.
	/// </summary>
	public List<int> GetAllMissionsOfTheChapter(int chapterId) {
		List<int> tids;
		if (_chapterMissionDic.TryGetValue(chapterId, out tids)) {
			return tids;
		}
		throw new Exception(string.Format("error chapter id {0}",chapterId));
	}

	public cfg_mission GetData(int tid) {
		cfg_mission data = null;
		this.Data.TryGetValue(tid, out data);
		if (data == null) {
			throw new KeyNotFoundException("Can't find the mission data, tid = " + tid);
		}
		return data;
	}

	public string GetName(int tid) {
		var data = GetData(tid);
		return data.name;
	}

	public string GetDesc(int tid) {
		var data = GetData(tid);
		return data.mission_desc;
	}

	public int GetMissionShowSeq(int tid) {
		var data = GetData(tid);
		return data.show_seq;
	}

	public int GetShowPlace(int tid) {
		var data = GetData(tid);
		return data.show_in_world;
	}
	/// <summary>
	/// show_in_world == 2
	/// </summary>
	public bool IsWorldMission(int tid) {
		var data = GetData(tid);
		return data.show_in_world == 2;
	}

	/// <summary>
	/// Codes follow MissionShowPlace. 0 allows only "City", and 1 allows "City" or "World". 2 and
	/// any unknown code never match. 11, 12 and 13 match their own scene. Scene names are compared
	/// case-sensitively.
	/// </summary>
	public static bool FilterMissionPlace(int place, string curScene) {
		switch (place) {
			case 0:
				return curScene == "City";
			case 1:
				return curScene == "City" || curScene == "World";
			case 2:
				return false;
			case 11:
				return curScene == "Asteroid";
			case 12:
				return curScene == "Moon";
			case 13:
				return curScene == "DeadStar";
			default:
				return false;
		}
	}

	/// <summary>
	/// Keys 0 to 4 line up with the indices in GetSubindexDesc. Any other index makes
	/// GetSubindexIcon throw KeyNotFoundException.
	/// </summary>
	private static readonly Dictionary<int, string> IndexIconMap = new Dictionary<int, string>() {
		{0, "Icon/icon_307"},
		{1, "Icon/icon_309"},
		{2, "Icon/icon_310"},
		{3, "Icon/icon_311"},
		{4, "Icon/icon_312"},
	};
	/// <summary>
	/// Labels by index: 0 complete target, 1 base, 2 dead star, 3 moon, 4 asteroid. Any other index
	/// throws.
	/// </summary>
	public static string GetSubindexDesc(int index) {
		switch (index) {
			case 0:
				return Lang.Get("完成目标");
			case 1:
				return Lang.Get("基地");
			case 2:
				return Lang.Get("死星");
			case 3:
				return Lang.Get("月球");
			case 4:
				return Lang.Get("小行星");
			default:
				throw new Exception(string.Format("error index{0}", index));
		}
	}

	public static Sprite GetSubindexIcon(int index) {
		return JDResources.Load<Sprite>(IndexIconMap[index]);
	}


	/// <summary>
	/// Mission type 3 is a branch. IsPrincipalCity tests type 1 and IsPrincipalDeadStar tests type
	/// 2.
	/// </summary>
	public bool IsBranchMission(int missionTid){
		var mission = GetData(missionTid);
		return mission.type == 3;
	}

	public bool IsPrincipalCity(int missionTid){
		var mission = GetData(missionTid);
			return mission.type == 1;
	}

	public bool IsPrincipalDeadStar(int missionTid){
		var mission = GetData(missionTid);
		return mission.type == 2;
	}

	public int GetChapterId(int tid) {
		var mission = GetData(tid);
		return mission.chapter;
	}

}
