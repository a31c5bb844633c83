/*
 * Hosts the battle: OnCreate adds _BattlePreload to the BattlePreload child, OnStart builds
 * _Battle on the scene transform, Update forwards each frame to it, and OnDestroy releases it if
 * created.
 */
using UnityEngine;

public class GameSceneBattle : GameScene
{
	public override void OnHide()
	{
	}

	public override string Name
	{
		get
		{
			return "Battle";
		}
	}

	private _Battle _battle;
	public override void OnStart()
	{
		_battle = new _Battle(transform);
	}

	public override void OnCreate()
	{
		UguiExtension.Find<GameObject>(transform, "BattlePreload", true).AddBehaviour<_BattlePreload>();
	}

	public override void OnShow()
	{
	}

	public override void Update()
	{
		_battle.Update();
	}

	public override void OnDestroy()
	{
		if (_battle != null)
		{
			_battle.OnDestroy();
		}
	}
}
