/*
 * Tooltip that shows a planet build's construction level with its exp progress toward the next
 * level, or a capped message at max level. It is placed to the right and below the anchor point.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
public class _D_Tips_PlanetBuild : TipDialog
{
	private JDText _textDesc;
	private RectTransform _tipTransform;
	
	private StringBuilder _sb = new StringBuilder();
	protected override void InitRef()
	{
		_textDesc = transform.Find<JDText>("Content/Text/TextDesc");
		_tipTransform = transform.Find<RectTransform>("Content");
	}
	public void OnShow(P_getUserCastleBuildInfo buildInfo, Vector3 itemPos)
	{
		// needExp is looked up even at max level but is used only in the progress branch.
		int needExp = Cfg.DataNpcCastleOutput.GetPlanetBuildLvUpExp(buildInfo.castle_id, buildInfo.level);
		// The shared StringBuilder is reset so text from an earlier show does not remain.
		_sb.Length = 0;
		if (buildInfo.level >= Cfg.DataNpcCastleOutput.MaxBuildLv)
		{
			_sb.Append(Lang.Get("<Color=#FFCC00>建设等级已达上限</Color>"));
		}
		else
		{
			_sb.Append(Lang.Get("<Color=#FFCC00>当前建设等级为{0}级({1}/{2})</Color>", 
				buildInfo.level, buildInfo.exp, needExp));
		}
		_sb.Append("\n");
		_textDesc.text = _sb.ToString();
		
		Direction direct = Direction.RightDown;
		SetTipPos(itemPos, _tipTransform, direct, new Vector2(0f, 40f));
	}
}
