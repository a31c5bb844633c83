/*
 * Holds milestone tasks and their description entries as lists, and every lookup scans them in
 * order, taking the first match. Init stores both lists and then computes MaxRow from the type 1
 * descriptions, so it must run before any lookup. A description's pos string is "column,row":
 * GetPos reads the first part and GetRow reads the second. GetRow and GetPos throw when no type 1
 * description has the index.
 */
using System;
using System.Collections.Generic;

public class DataMilepost {
	private List<cfg_milestone> _dataMilepost;
	private List<cfg_milestone_desc> _dataMilepostDesc;
	/// <summary>
	/// The largest row among type 1 descriptions. It starts at 0 and only grows.
	/// </summary>
	public int MaxRow = 0;

	public void Init(List<cfg_milestone> milestones, List<cfg_milestone_desc> milestoneDescs) {
		this._dataMilepost = milestones;
		this._dataMilepostDesc = milestoneDescs;
		this.SetMaxRow();
	}

	public List<cfg_milestone_desc> GetNewcomerData() {
		var newcomerDescs = new List<cfg_milestone_desc>();
		for (var i = 0; i < this._dataMilepostDesc.Count; i++) {
			if(this._dataMilepostDesc[i].type == 1){
				newcomerDescs.Add(this._dataMilepostDesc[i]);
			}
		}
		return newcomerDescs;
	}

	/// <summary>
	/// Returns the first description of type 3, or null if there is none.
	/// </summary>
	public cfg_milestone_desc GetRookieReward() {
		for (var i = 0; i < this._dataMilepostDesc.Count; i++) {
			if (this._dataMilepostDesc[i].type == 3)
				return this._dataMilepostDesc[i];
		}
		return null;
	}

	public void SetMaxRow() {
		for (var i = 0; i < this._dataMilepostDesc.Count; i++) {
			var item = this._dataMilepostDesc[i];
			if(item.type == 1){
				// GetRow searches by index again, so when two type 1 entries share an index, the
				// first one's pos decides.
				var row = GetRow(item.index);
				if(row > MaxRow)
					MaxRow = row;
			}
		}
	}

	//根据类型和位置,返回milepost数据
	public cfg_milestone GetMilepostData(int type, int index) {
		for (var i = 0; i < this._dataMilepost.Count; i++) {
			if (this._dataMilepost[i].type == type && this._dataMilepost[i].index == index) {
				return this._dataMilepost[i];
			}
		}
		return null;
	}

	//根据id,返回milepost数据
	public cfg_milestone GetMilepostData(int id) {
		for (var i = 0; i < this._dataMilepost.Count; i++) {
			if (this._dataMilepost[i].id == id) {
				return this._dataMilepost[i];
			}
		}
		return null;
	}

	//根据位置获取字段描述(type 1-主线 3-分支)
	public cfg_milestone_desc GetMilepostDescData(int index, int type = 1) {
		for (int i = 0; i < this._dataMilepostDesc.Count; i++) {
			if (this._dataMilepostDesc[i].index == index
				&& this._dataMilepostDesc[i].type == type) {
				return this._dataMilepostDesc[i];
			}
		}
		return null;
	}

	//根据任务位置返回任务数据
	public List<cfg_milestone> GetTaskById(int index) {
		List<cfg_milestone> tasks = new List<cfg_milestone>();
		for(int i = 0; i<this._dataMilepost.Count; i++){
			if(this._dataMilepost[i].index == index){
				tasks.Add(this._dataMilepost[i]);
			}
			if( 2 == tasks.Count){
				break;
			}
		}
		return tasks;
	}

	public int GetRow(int index) {
		var item = this.GetMilepostDescData(index, 1);
		if (item == null || item.type != 1) {
			throw new KeyNotFoundException("data not found index=" + index);
		}
        // Example: pos "3,7" gives row 7. A pos without a comma throws IndexOutOfRangeException.
        return int.Parse(item.pos.Split(',')[1]);
	}

	public int GetPos(int index) {
		var item = this.GetMilepostDescData(index, 1);
		if (item == null || item.type != 1) {
			throw new KeyNotFoundException("data not found index=" + index);
		}
		// Example: pos "3,7" gives 3.
		return int.Parse(item.pos.Split(',')[0]);
	}

	/// <summary>
	/// Returns the first description of any type whose index is one higher, or null after the last
	/// one.
	/// </summary>
	public cfg_milestone_desc GetNextMilepost(int index){
		for (var i = 0; i < this._dataMilepostDesc.Count; i++) {
			if (this._dataMilepostDesc[i].index == index + 1) {
				return this._dataMilepostDesc[i];
			}
		}
		return null;
	}
}
