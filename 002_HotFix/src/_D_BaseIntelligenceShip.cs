/*
 * Drives a full-screen building dialog that lists emergency intelligence tasks as map markers and
 * opens a detail page for the one tapped. InitRef binds the UI, builds five page objects on child
 * panels and subscribes Refresh to the emergency-task status event. Refresh pulls the level,
 * remaining trigger count and task list from the shared BaseIntelligenceShipInfo singleton.
 * InitTaskItem then keeps a pool of BaseIntelligenceShipTaskItem markers in step with that list.
 * Each marker calls back into OpenPage, which picks a page by the task's configured type, and
 * Close passes closing on to every page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _D_BaseIntelligenceShip:BuildingDialog
{
	private GameObject _radio1;
	private GameObject _radio2;
	private GameObject _radio3;
	
	private Text _chipNum;
	private Text _intelligenceLevel;
	private Text _leftCountText;
	
	private Button _shopButton;
	private Button _btnChallenge;
	private Button _tip1Button;
	
	private List<BaseIntelligenceShipTaskItem> _taskItems;
	private GameObject _taskItem;
	private Transform _taskParent;
	
	private Coroutine _search;

	private int _curBuildingPos = 46;
	private const int _refreshInterval = 300;

	private string _showString;
	
	/// <summary>
	/// Page slots are fixed by index in InitRef: indices 0 to 3 match emergency task types 1 to 4
	/// in OpenPage, and index 4 is only created and closed here.
	/// </summary>
	private IntelligenceShipBasePage[] _pages;
	private bool _isShowChipTip;

	protected override void InitRef()
	{
		_chipNum = transform.Find<Text>("Main_20220908/Main_01/Icon/chipNum");
		_intelligenceLevel = transform.Find<Text>("Main_20220908/Main_01/lvText");
		_leftCountText = transform.Find<Text>("Main_20220908/Main_01/TextLeftCount");
		
		_shopButton = transform.Find<Button>("CloseBtn/shopButton");
		_btnChallenge = transform.Find<Button>("Main_20220908/Main_01/searchButton");
		_tip1Button = transform.Find<Button>("Main_20220908/Main_01/tipButton");

		_taskParent = transform.Find("Main_20220908/Main_01/Point");
		_taskItem = transform.Find("Main_20220908/Main_01/Point/Point").gameObject;
		
		_radio1 = transform.Find("Main_20220908/Main_01/Rado1").gameObject;
		_radio2 = transform.Find("Main_20220908/Main_01/Rado2").gameObject;
		_radio3 = transform.Find("Main_20220908/Main_01/Rado3").gameObject;
		
		_radio1.gameObject.SetActive(true);

		_pages = new IntelligenceShipBasePage[5];
		_pages[0] = new _D_BIAttackTask();
		_pages[0].OnCreate(transform.Find("Main_01"));
		_pages[1] = new _D_BIFlightRebel();
		_pages[1].OnCreate(transform.Find("Main_02"));
		_pages[2] = new _D_BIExplorationMission();
		_pages[2].OnCreate(transform.Find("Main_03"));
		_pages[3] = new _D_BILimitedTimeShop();
		_pages[3].OnCreate(transform.Find("Main_04"));
		_pages[4] = new _Mall_Rebel();
		_pages[4].OnCreate(transform.Find("Main_05"));
		
		// Subscribing Refresh here lets the counters and markers follow task status changes
		// without reopening the dialog.
		EventCenter.Instance.EmergencyTaskStatusChange.AddListener(Refresh);
		
		_tip1Button.onClick.AddListener(() =>
		{
			_isShowChipTip = false;
			// A positive mid names the rebel dungeon that must be cleared for the next level; zero
			// or less shows the top-level message instead.
			var nextRebelMid = Singleton<BaseIntelligenceShipInfo>.Instance.GetNextRebelMid();
			DialogManager.Show<_D_Tips_HelpDesc>().OnShow(Lang.Get("提示"), 
				nextRebelMid > 0 ? Lang.Get("通关叛军{0}后升至下一级",Cfg.Rebel.GetRebelDugeonName(nextRebelMid)) :Lang.Get("已升至最高等级"),
				_tip1Button.transform.position,Direction.LeftDown,350,new Vector2(-25f,-25f));
		});
		
		_shopButton.onClick.AddListener(() =>
		{
			DialogManager.Show<_D_Top_LootShop>().OnShow();
		});
		
		_btnChallenge.onClick.AddListener(GoToChallenge);
	}
	
	public override bool IsFullScreen()
	{
		return true;
	}

	protected override void OnCreate()
	{
		helpType = HelpType.BaseIntelligenceShip;
	}

	public void OnShow()
	{
		Refresh();
	}

	private void Refresh()
	{
		_intelligenceLevel.text = Lang.Get("情报等级:{0}",Singleton<BaseIntelligenceShipInfo>.Instance.GetCurrentRebelLevel().ToString());
		_leftCountText.text = Lang.Get("今日剩余触发情报{0}次",Singleton<BaseIntelligenceShipInfo>.Instance.GetLeftEmergencyCount());
		InitTaskItem();
	}

	private void InitTaskItem()
	{
		var taskInfo = Singleton<BaseIntelligenceShipInfo>.Instance.GetEmergencyInfoList();
		if(_taskItems == null)
			_taskItems = new List<BaseIntelligenceShipTaskItem>();
		// i is declared outside both loops so the hiding loop resumes where the filling loop
		// stopped. Example: with 3 pooled markers and 5 tasks, two clones are made and all 5
		// shown; with 3 pooled and 2 tasks, the third marker is hidden, never destroyed.
		var i = 0;
		var count = _taskItems.Count;
		var dataCount = taskInfo.emergency_tasks == null ? 0 : taskInfo.emergency_tasks.Count;
		for (i = 0; i < dataCount; i++)
		{
			if (i >= count)
			{
				var itemTrans = UnityEngine.Object.Instantiate(_taskItem).transform;
				itemTrans.SetParent(_taskParent,false);
				_taskItems.Add(new BaseIntelligenceShipTaskItem(itemTrans));
				count++;
			}
			_taskItems[i].SetActive(true);
			_taskItems[i].Refresh(taskInfo.emergency_tasks[i],OpenPage);
			// Buttons are re-enabled on each refresh because PlayerAnimAndShow turns them off
			// during its animation.
			_taskItems[i].SetButtonActive(true);
		}

		for (; i < count; i++)
		{
			_taskItems[i].SetActive(false);
		}
	}

	private void OpenPage(EmergencyInfo info)
	{
		var emergencyTask = Cfg.EmergencyTask.GetEmergencyInfoByEid(info.eid);
		switch (emergencyTask.type)
		{
			case 1: //舰队或战舰
				_pages[0].OnShow(info);
				break;
			case 2: //叛军
				// Rebel tasks store their fleet ids in the singleton before the page's OnShow
				// runs.
				Singleton<BaseIntelligenceShipInfo>.Instance.BIFlightRebelSetFleetIds(info);
				_pages[1].OnShow(info);
				break;
			case 3: //探索任务
				_pages[2].OnShow(info);
				break;
			case 4: //限时商店
				_pages[3].OnShow(info);
				break;
		}
	}

	private void GoToChallenge()
	{
		DialogManager.Show<_D_Stages>().OnShow(-1);
	}

	/// <summary>
	/// Coroutine that locks the marker and challenge buttons, shows the second and third radio
	/// objects for two seconds, then hides them and calls Refresh, which turns the marker buttons
	/// back on.
	/// </summary>
	private IEnumerator PlayerAnimAndShow()
	{
		if (_taskItems != null)
		{
			for (var i = 0; i < _taskItems.Count; i++)
			{
				_taskItems[i].SetButtonActive(false);
			}
		}
		_radio2.gameObject.SetActive(true);
		_radio3.gameObject.SetActive(true);
		_btnChallenge.interactable = false;
		yield return new WaitForSeconds(2.0f);
		_radio2.gameObject.SetActive(false);
		_radio3.gameObject.SetActive(false);
		Refresh();
	}

	public override int GetBuildingType()
	{
		return 46;
	}

	public override int GetBuildingPos()
	{
		return _curBuildingPos;
	}

	public override void Close()
	{
		base.Close();
		for (int i = 0; i < _pages.Length; i++)
		{
			_pages[i].OnClose();
		}
	}
}

/// <summary>
/// Wraps one map marker: its icon image is also the button, and a child Text shows the flag. It
/// holds the latest task and page callback given by Refresh.
/// </summary>
public class BaseIntelligenceShipTaskItem
{
	private Image _icon;
	private Button _button;
	private Transform _transform;
	private EmergencyInfo _info;
	private Text _flag;
	private Action<EmergencyInfo> _openPage;
	
	public BaseIntelligenceShipTaskItem(Transform transform)
	{
		_transform = transform;
		_icon = _transform.GetComponent<Image>();
		_flag = _transform.Find<Text>("Text");
		_button = _icon.GetComponent<Button>();
		_button.onClick.AddListener(() =>
		{
			// Unread tasks are reported through ReadTask and the flag updates in its callback; the
			// page opens right away without waiting for that reply.
			if (_info.is_read == 0)
			{
				Singleton<BaseIntelligenceShipInfo>.Instance.ReadTask(_info.id,RefreshIconStatus);
			}
			_openPage(_info);
		});
	}

	public void Refresh(EmergencyInfo info,Action<EmergencyInfo> openPageCallback)
	{
		_info = info;
		_openPage = openPageCallback;
		// locationPos holds two integers split by '|', e.g. "120|-40" places the marker at local
		// (120, -40, 0); a missing part or non-integer text makes the index or int.Parse throw.
		var vec = _info.locationPos.Split('|');
		var pos = new Vector3(int.Parse(vec[0]),int.Parse(vec[1]));
		_transform.localPosition = pos;
		RefreshIcon();
		RefreshIconStatus();
	}

	public void SetActive(bool show)
	{
		_transform.gameObject.SetActive(show);
	}

	public void SetButtonActive(bool show)
	{
		_button.interactable = show;
	}
	
	private void RefreshIcon()
	{
		var emergencyTask = Cfg.EmergencyTask.GetEmergencyInfoByEid(_info.eid);
		switch (emergencyTask.type)
		{
			case 1: //舰队或战舰
				// Sprite names step down by 3 per quality level: quality 1 gives Item/20703,
				// quality 2 gives Item/20700; types 2 and 3 use the same step from their own base
				// number.
				_icon.sprite = JDResources.Load<Sprite>("Item/" + (20703 - (emergencyTask.qua - 1) * 3).ToString());
				break;
			case 2: //叛军
				_icon.sprite = JDResources.Load<Sprite>("Item/" + (20702 - (emergencyTask.qua - 1) * 3).ToString());
				break;
			case 3: //探索任务
				_icon.sprite = JDResources.Load<Sprite>("Item/" + (20704 - (emergencyTask.qua - 1) * 3).ToString());
				break;
			case 4:
				_icon.sprite = JDResources.Load<Sprite>("Item/20686");
				break;
		}
	}
	
	//新，进行中，可领奖
	private void RefreshIconStatus()
	{
		if (_info.is_read == 0)
		{
			_flag.gameObject.SetActive(true);
			_flag.text = "New";
		}
		else
		{
			if (_info.status == 0)
			{
				_flag.gameObject.SetActive(false);
			}
			else if(_info.status == 1)
			{
				_flag.gameObject.SetActive(true);
				_flag.text = Lang.Get("处理中");
			}
			else
			{
				_flag.gameObject.SetActive(true);
				_flag.text = Lang.Get("可领奖");
			}
		}
	}
}
