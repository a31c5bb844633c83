/*
 * Title row of a two-column comparison that writes the given attacker and defender names into its
 * two labels.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _ContrastTitleItem : ListItem{

	JDText _textAtkName;
	JDText _textDefName;

	public override void OnCreate()
	{
		_textAtkName = transform.Find<JDText>("AtkName");
		_textDefName = transform.Find<JDText>("DefName");
	}

	public void Refresh(string atkName,string defName)
	{
		_textAtkName.text = atkName;
		_textDefName.text = defName;
	}
}
