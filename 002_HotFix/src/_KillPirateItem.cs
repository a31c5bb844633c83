/*
 * A list row for one pirate battle. It shows a header with the battle number, the soldiers lost
 * and the energy used, coloured green on a win and red otherwise. On a win it shows a seven-slot
 * reward grid; on a loss it shows an error text instead. Slots are filled in order from the parsed
 * reward string, items beyond seven are dropped, and each unused slot shows its placeholder with
 * an empty count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _KillPirateItem : ListItem
{
	private Text _txtDesc;
	private Image[] _imgIcons;
	private Text[] _txtCounts;
	private GameObject[] _objImgNulls;

	private GameObject _objReward;
	private GameObject _objTextErr;

	public override void OnCreate()
	{
		_txtDesc = transform.Find<Text>("Text");
		
		_objReward = transform.Find("Reward").gameObject;
		_objTextErr = transform.Find("TextErr").gameObject;

		// Seven fixed slots, mapped to the children Icon1 to Icon7 under Reward.
		_imgIcons = new Image[7];
		for (int i = 0; i < _imgIcons.Length; i++)
		{
			_imgIcons[i] = transform.Find<Image>("Reward/Icon" + (i + 1) + "/ImageIcon");
		}

		_txtCounts = new Text[7];
		// The bound comes from _imgIcons, which has the same length of 7 as _txtCounts.
		for (int i = 0; i < _imgIcons.Length; i++)
		{
			_txtCounts[i] = transform.Find<Text>("Reward/Icon" + (i + 1) + "/Text");
		}

		_objImgNulls = new GameObject[7];
		for (int i = 0; i < _objImgNulls.Length; i++)
		{
			_objImgNulls[i] = transform.Find("Reward/Icon" + (i + 1) + "/ImageNull").gameObject;
		}
	}

	public void OnShow(P_KillPirateBattleInfo info)
	{
		_txtDesc.text = string.Format("[" + Lang.Get("第{0}次战斗") + "] ", info.times) + Lang.Get("损失兵力：") + GLobal.NumFormat(info.lost_soldiers) + " " + Lang.Get("消耗能源：") + info.lost_energy;
		_txtDesc.color = info.win == 1 ? Color.green : Color.red;
		_objReward.SetActive(info.win == 1);
		_objTextErr.SetActive(info.win != 1);

		// With no reward string, all seven slots show their placeholders.
		if (String.IsNullOrEmpty(info.reward))
		{
			for (int i = 0; i < 7; i++)
			{
				_imgIcons[i].gameObject.SetActive(false);
				_objImgNulls[i].SetActive(true);
				_txtCounts[i].text = "";
			}
		}
		else
		{
			P_Item2[] items = GlobalUtils.ParseItem4(info.reward);
			// For example, 3 parsed items fill slots 0 to 2 and the second loop blanks slots 3 to
			// 6, while 9 items fill all seven and the last two are not shown.
			int iMax = Mathf.Min(7, items.Length);
			for (int i = 0; i < iMax; i++)
			{
				ItemForShow item = ItemForShow.Create(items[i].id, items[i].count, items[i].rate);
				_imgIcons[i].gameObject.SetActive(true);
				_objImgNulls[i].SetActive(false);
				_imgIcons[i].sprite = item.GetIcon();
				_txtCounts[i].text = "x" + GLobal.NumFormat(item.GetCount());
			}

			for (int i = iMax; i < 7; i++)
			{
				_imgIcons[i].gameObject.SetActive(false);
				_objImgNulls[i].SetActive(true);
				_txtCounts[i].text = "";
			}
		}
	}

}
