/*
 * A dialog shown before attacking an armed-rebel stage. OnShow(mid, pos) stores both values, fills
 * the title and reward list from the stage config, and then picks a page. If the first monster has
 * boss skills, the boss page is shown with a rotating 3D ship and skill slots; otherwise the fleet
 * page fills its fixed ship slots. Skill and ship slot wrappers are built once in InitRef from the
 * prefab's children. Tapping a skill opens the skill tip and passes that skill id to every slot.
 * The attack button sends the battle request for the stored _pos and closes the dialog in its
 * callback. OnClose clears the skill selection and hides the ship display.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_AtkArmedRebel : Dialog
{
	readonly int CostTili = 20;
	JDText _textTitle;

	JDText _textEnemyType;

	GameObject _objEnemyFleet;
	GameObject _objEnemyBoss;

	Button _btnChangeFleetIndex;
	Button _btnAttack;

	List<_ArmedRebelShipItem> _listShipItems;
	List<_CaptainSkillItem2> _listCaptainSkills;
	ListView _listViewReward;

	int _mid;
	int _pos;
	
	protected override void InitRef()
	{
		_objEnemyBoss = transform.Find("Main/Content/BOSS").gameObject;
		_objEnemyFleet = transform.Find("Main/Content/Fleet").gameObject;
		_textTitle = transform.Find<JDText>("Main/Bg/Text_Title");
		_textEnemyType = transform.Find<JDText>("Main/Content/Image/Text");
		_btnChangeFleetIndex = transform.FindButton("Main/Content/Button/BtnSetFleetOrder");
		_btnAttack = transform.FindButton("Main/Button");
		_listViewReward= ListView.Create<_ArmedRebelRewardItem>(transform.Find("Main/Content/Scroll View"));

		var shipRoot = transform.Find("Main/Content/Fleet/Viewport/Content");
		_listShipItems = new List<_ArmedRebelShipItem>();
		// One wrapper is built per child object, so the prefab fixes how many ships can be shown.
		for (int i = 0, count = shipRoot.childCount; i < count; i++)
		{
			var item = new _ArmedRebelShipItem(shipRoot.GetChild(i));
			_listShipItems.Add(item);
		}

		_listCaptainSkills = new List<_CaptainSkillItem2>();
		var skillRoot = transform.Find("Main/Content/BOSS/SkillRoot");
		for (int i = 0, count = skillRoot.childCount; i < count; i++)
		{
			_listCaptainSkills.Add(new _CaptainSkillItem2(skillRoot.GetChild(i), (sid, qua) =>
			{
				// The callback given to Init sets every slot back to 0, the same value used to
				// clear the selection elsewhere.
				DialogManager.Show<_D_Top_CaptainSkillTip>().Init(() =>
				{
					for(int j = 0, len = _listCaptainSkills.Count; j < len; j++)
					{
						_listCaptainSkills[j].SetSelected(0);
					}
				})
				.ShowBossSkill(sid, 0);
				// Every slot receives the tapped skill's id.
				for (int k = 0, len = _listCaptainSkills.Count; k < len; k++)
				{
					_listCaptainSkills[k].SetSelected(sid);
				}
			}));
		}
		// Slots start with no selection.
		CloseSkillTips();
	}
	public override bool IsFullScreen()
	{
		return false;
	}
	protected override void OnCreate()
	{
		_btnChangeFleetIndex.onClick.AddListener(() =>
		{
			DialogManager.Show<_D_SetPirateFleet>().OnShow(FleetOrderType.ArmedRebelShow);
		});
		_btnAttack.onClick.AddListener(() =>
		{
			// Close is passed as the callback, so the dialog closes only when that callback runs.
			Singleton<StarTravelInfo>.Instance.DoArmedRebelBattle(_pos, true, Close);
		});
	}
	public void OnShow(int mid,int pos)
    {
		_mid = mid;
		_pos = pos;
		var data = Cfg.StarTravel.GetBattleInfo(mid);
		_textTitle.text = data.name;
		_listViewReward.Clear();
		// reward1 is a comma-separated list of "id|count|value" entries. An entry whose third
		// field is 10000 shows no label; any other value shows the chance-drop label. Short
		// entries or fields that are not numbers throw here.
		var rewards = data.reward1.Split(',');
		for(int i = 0, count = rewards.Length; i < count; i++)
        {
			var dropArr = rewards[i].Split('|');
			int id = int.Parse(dropArr[0]);
			int count1 = int.Parse(dropArr[1]);
			bool get = int.Parse(dropArr[2]) == 10000;
			_listViewReward.AddItem<_ArmedRebelRewardItem>().Refresh(id, count1, get);
		}

		var monsters= Cfg.Rebel.GetArmedRebelMonster(_mid);
		// Indexing [0] assumes the stage has at least one monster.
		var bossData = monsters[0];
		if (bossData != null && !string.IsNullOrEmpty(bossData.boss_skills))
        {
			RefreshBossPage(bossData);
			return;
		}
		
		RefreshShips(monsters);		
	}

	void RefreshBossPage(cfg_dungeon_monst bossData)
    {
		_objEnemyBoss.SetActive(true);
		_objEnemyFleet.SetActive(false);
		_textEnemyType.text = Lang.Get("BOSS");
		ShowShip(bossData.ship_id);

		string[] skillIds = bossData.boss_skills.Split(';');
		List<int> skillIdList = new List<int>();
		for (int i = 0, len = skillIds.Length; i < len; i++)
		{
			skillIdList.Add(int.Parse(skillIds[i]));
		}
		RefreshSkills(skillIdList);
	}

	void RefreshShips(List<cfg_dungeon_monst> dataList)
    {
		_objEnemyBoss.SetActive(false);
		_objEnemyFleet.SetActive(true);
		_textEnemyType.text = Lang.Get("关卡阵容");
		for (int i = 0, count = _listShipItems.Count; i < count; i++)
		{
			// Slots past the end of the monster list are refreshed with null.
			if (dataList.Count > i)
			{
				_listShipItems[i].Refresh(dataList[i]);
			}
			else
			{
				_listShipItems[i].Refresh(null);
			}
		}
	}
	void RefreshSkills(List<int> skillIds)
    {
		for(int i = 0, count = _listCaptainSkills.Count; i < count; i++)
        {
			var item = _listCaptainSkills[i];
			// Slots with no matching skill id get 0.
			int skillId = skillIds.Count > i ? skillIds[i] : 0;
			item.RefresBossMode(skillId, 0);
			item.SetSelected(0);
		}
	}
	void CloseSkillTips()
    {
		for (int i = 0, count = _listCaptainSkills.Count; i < count; i++)
		{
			_listCaptainSkills[i].SetSelected(0);
		}
	}

	void ShowShip(int shipId)
    {
		_ShipDisplayControl.Instance.ShowShip(shipId, _ShipDisplayControl.DisplayMode.AutoRotateOnly);
	}
	protected override void OnClose()
	{
		CloseSkillTips();
		_ShipDisplayControl.Instance.CloseShipShow();
	}

}

/// <summary>
/// A reward row that shows an item's icon, count and quality color, plus an optional chance-drop
/// label. A tap opens the item tooltip at the row's position, using the id and count from the last
/// Refresh.
/// </summary>
public class _ArmedRebelRewardItem : ListItem
{
	Image _imgIcon;
	Image _imgQua;
	JDText _textCount;
	JDText _textName;
	Button _btn;

	int _itemId;
	int _itemCount;
	public override void OnCreate()
	{
		_btn = transform.GetComponent<Button>();
		_imgIcon = UguiExtension.FindImage(transform, "Img_icon");
		_imgQua = UguiExtension.FindImage(transform, "Img_qua");
		_textCount = transform.Find<JDText>("Count");
		_textName = transform.Find<JDText>("Name");

		_btn.onClick.AddListener(() =>
		{
			DialogManager.Show<_D_ItemTip>().OnShow(_itemId, _itemCount, transform.position);
		});
	}
	public void Refresh(int itemId,int count,bool get=true)
    {
		_itemId = itemId;
		_itemCount = count;
		var itemInfo = ItemForShow.Create(_itemId, _itemCount);
		_imgIcon.sprite = itemInfo.GetIcon();
		_textCount.text = "x" + GLobal.NumFormat(_itemCount);
		_imgQua.color = _ColorConfig.GetQuaColorHSV(itemInfo.GetQua());
		// When get is true the name label is blank, and otherwise it shows the chance-drop text.
		if(get)
			_textName.text = "";
		else
			_textName.text = Lang.Get("概率掉落");
	}
}
