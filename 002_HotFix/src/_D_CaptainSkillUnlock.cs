/*
 * Pop-up that shows a captain's level change and, when a skill id is given, the skill at the
 * captain's stored level. OnShow plays a sound, sets the portrait and the old and new level texts,
 * then fills the skill icon, quality tint, max tag, name and description. Only the front canvas is
 * reordered when the sorting order changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_CaptainSkillUnlock : Dialog
{
	private Text _textOldLv;
	private Text _textNewLv;
	private Image _imgSkill;
	private Image _imgQua;
	private Text _textSkillName;
	private Text _textSkillDesc;
	private GameObject _maxTag;
	private _CaptainStand _captainStand;
	private Canvas _canvasFrontCaptain;
	
	protected override void InitRef()
	{
		_textOldLv = transform.FindText("Main/FrontCanvas/TextOldLv");
		_textNewLv = transform.FindText("Main/FrontCanvas/TextNewLv");
		_maxTag = transform.Find("Main/FrontCanvas/Skill/MaxTag").gameObject;
		_imgSkill = transform.Find<Image>("Main/FrontCanvas/Skill/ImgSkill");
		_imgQua = transform.Find<Image>("Main/FrontCanvas/Skill/ImgQua");
		_textSkillName = transform.Find<Text>("Main/FrontCanvas/Skill/TextName");
		_textSkillDesc = transform.Find<Text>("Main/FrontCanvas/Skill/TextDesc");

		_captainStand = new _CaptainStand(transform.Find("Main/CaptainStand"), this);

		_canvasFrontCaptain = transform.Find<Canvas>("Main/FrontCanvas");
	}

	public override bool IsFullScreen()
	{
		return false;
	}

	protected override void OnCreate()
	{
	}

	public override void OnChangeCanvasSortingOrder(int zorder)
	{
		// Keeps the level and skill panel four steps above the dialog's base order.
		_canvasFrontCaptain.sortingOrder = zorder + 4;
	}

	public void OnShow(int cid, int oldLv, int newLv, int skillId)
	{
		AudioManager.Instace.PlaySound(AudioType.Effect, 130);
		_captainStand.SetCaptainStand(cid);

		_textOldLv.text = Lang.Get("Lv.{0}", oldLv);
		_textNewLv.text = Lang.Get("Lv.{0}", newLv);

		// With a skill id of 0, the skill widgets keep whatever the previous show left in them.
		if (skillId != 0)
		{
			// Reads the owned captain's record, so cid must be a key of CaptainDic whenever a
			// skill id is given.
			var captainInfo = Singleton<CaptainInfo>.Instance.CaptainDic[cid];
			// Quality is derived from the level stored on the record, not from the newLv argument;
			// the tint, max tag and description all use it.
			var qua = Cfg.Captain.GetSkillQua(captainInfo.captain_id, skillId, captainInfo.captain_lv);
			_imgQua.color = _ColorConfig.GetQuaColorHSV(qua);
			_imgSkill.sprite = Cfg.Captain.GetCaptainSkillSprite(skillId);
			_maxTag.SetActive(Cfg.Captain.IsSkillGrowMax(skillId, qua));
			_textSkillName.text = string.Format(Lang.Get("{0}({1})"), Cfg.Captain.GetCaptainSkillName(skillId), Cfg.Captain.GetSkillTypeName(skillId));
			_textSkillDesc.text = Cfg.Captain.GetSkillDesc(skillId, qua);
		}
	}
}
