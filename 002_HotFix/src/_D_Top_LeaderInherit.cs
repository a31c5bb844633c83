/*
 * Lets a league leader pick a member to receive the commander role. OnShow gathers members whose
 * uchief is neither 0 nor 1 and preselects the first. It fills list lines, each taking members
 * until RefreshItemIfEmpty reports it full. The selection is pushed to every line, the OK button
 * sends the transfer, and closing clears both the lines and the chosen id.
 */
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class _D_Top_LeaderInherit : Dialog
{
	private ListView _listCandidate;
	private int _candidateId;
	private Button _btnOk;

	protected override void InitRef()
	{
		_listCandidate = ListView.Create<_AssignCandidateLine>(transform.Find("Main/Main/Scroll View"));

		_btnOk = transform.Find<Button>("Main/Button/Button");
	}

	public override bool IsFullScreen()
	{
		return false;
	}

	protected override void OnCreate()
	{
		_btnOk.onClick.AddListener(TransferCommander);

		// If a league change leaves the player outside any league while the dialog is open, it
		// closes.
		EventCenter.Instance.LeagueChange.AddListener(() =>
		{
			if (IsShowing == false) return;
			
			if (Singleton<LeagueInfo>.Instance.IsInLeague() == false)
			{
				Close();
			}
		});
	}

	public void OnShow()
	{
		List<P_LeagueMember> candidateList = new List<P_LeagueMember>();
		for (int i = 0, max = Singleton<LeagueInfo>.Instance.MemberInfoList.Count; i < max; i++)
		{
			P_LeagueMember member = Singleton<LeagueInfo>.Instance.MemberInfoList[i];
			if (member.uchief == 0
				|| member.uchief == 1)
			{
				continue;
			}

			candidateList.Add(member);
		}

		// With no candidates, _candidateId keeps its current value, which OnClose resets to 0.
		if (candidateList.Count > 0)
		{
			_candidateId = candidateList[0].uid;
		}

		_listCandidate.Clear();
		// One empty line is added first. Each member goes into the last line, and a new line is
		// added only when that line refuses the member.
		_listCandidate.AddItem<_AssignCandidateLine>();
		foreach (var member in candidateList)
		{
			if (!((_AssignCandidateLine) _listCandidate._listItems.Last()).RefreshItemIfEmpty(member, _candidateId, OnSelectCandidate))
			{
				_listCandidate.AddItem<_AssignCandidateLine>().RefreshItemIfEmpty(member, _candidateId, OnSelectCandidate);
			}
		}
	}

	private void OnSelectCandidate(int selectId)
	{
		Game.Instance.AudioManager.PlaySound(AudioType.Sound, 84);

		_candidateId = selectId;
		for (int i = 0, max = _listCandidate._listItems.Count; i < max; i++)
		{
			((_AssignCandidateLine) _listCandidate._listItems[i]).OnSelectCandidate(selectId);
		}
	}

	protected override void OnClose()
	{
		_candidateId = 0;
		foreach (var item in _listCandidate._listItems)
		{
			((_AssignCandidateLine) item).Clear();
		}

		_listCandidate.Clear();
	}

	private void TransferCommander()
	{
		Singleton<LeagueInfo>.Instance.TransferCommander(_candidateId, detail =>
		{
			Close();
			MessageManager.Show(Lang.Get("司令转让成功"));
		});
	}
}
