/*
 * Shows one help entry from the help config and lets the player step to the previous or next
 * entry. OnShow loads an entry by id in one of three modes and closes the dialog if none is found.
 * It then fills the title and description and shows each arrow only when a neighbouring index
 * exists, labelled with that neighbour's title.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_HelpDesc : Dialog
{
	private Text _title;
	private Text _textDesc1;

	private Button _btnPrevious;
	private Button _btnNext;
	private Button _closeBtn;

	private int _id;
	int MinIndex = 0;
	int MaxIndex;
	private int _index;

	private System.Action _callback;

	public override bool IsFullScreen()
	{
		return false;
	}

	protected override void OnCreate()
	{
		MaxIndex = Cfg.Help.GetHelpLastIndex();
		// The arrows load relative to the current id and keep the callback passed on the first
		// show.
		_btnPrevious.onClick.AddListener(() => { OnShow(_id, -1, _callback); });
		_btnNext.onClick.AddListener(() => { OnShow(_id, 1, _callback); });
		// The inherited close button runs the stored callback before closing, while _closeBtn
		// closes without it.
		BtnClose.onClick.SetListener(() =>
		{
			if (_callback != null) _callback();
			Close();
		});
		_closeBtn.onClick.AddListener(Close);
	}

	public void OnShow(HelpType index, System.Action callback = null)
	{
		OnShow((int) index, 0, callback);
	}

	public void OnShow(int id, int mode, System.Action callback = null)
	{
		_callback = callback;

		cfg_help config;
		// Mode 0 loads the id itself, -1 loads the entry before it, and any other value loads the
		// entry after it.
		if (mode == 0)
		{
			config = Cfg.Help.GetData(id);
		}
		else if (mode == -1)
		{
			config = Cfg.Help.GetBeforeData(id);
		}
		else
		{
			config = Cfg.Help.GetNextData(id);
		}

		if (config == null)
		{
			Close();
			return;
		}

		_id = config.id;
		_index = Cfg.Help.GetDataIndex(_id);

		_title.text = config.title;
		string desc = "";

		// Some entries have placeholders filled at show time: a faction name for the two
		// machine-war entries, and three store prices for Act2113.
		switch ((HelpType) config.id)
		{
			case HelpType.MachineWarSeasonTips:
			case HelpType.MachineWarSystem:
				string factionName = Lang.Get("联盟");
				desc = string.Format(config.desc, factionName);
				break;
			case HelpType.Act2113:
				string price1 = PayConfig.GetPrice(70068);
				string price2 = PayConfig.GetPrice(70198);
				string price3 = PayConfig.GetPrice(70328);
				desc = string.Format(config.desc, price1, price2, price3);
				break;
			default:
				desc = config.desc;
				break;
		}

		_textDesc1.text = "\n" + desc;

		// The previous arrow needs an index of at least 1. The next arrow needs another entry
		// after the index in Data1, so index 4 of 5 entries hides it.
		if (_index - 1 >= MinIndex)
		{
			_btnPrevious.gameObject.SetActive(true);
			_btnPrevious.GetComponentInChildren<Text>().text = Cfg.Help.GetPreviousTitle(_id);
		}
		else
		{
			_btnPrevious.gameObject.SetActive(false);
		}

		if (_index + 1 < Cfg.Help.Data1.Count)
		{
			_btnNext.gameObject.SetActive(true);
			_btnNext.GetComponentInChildren<Text>().text = Cfg.Help.GetNextTitle(_id);
		}
		else
		{
			_btnNext.gameObject.SetActive(false);
		}
	}

	protected override void InitRef()
	{
		_title = transform.FindText("introduce/Bg/Text_Title");
		_textDesc1 = transform.FindText("introduce/Content/Desc/view/Text");

		_btnPrevious = transform.FindButton("introduce/ButtonLeft");
		_btnNext = transform.FindButton("introduce/ButtonRight");
		_closeBtn = transform.Find<Button>("CloseButton");
	}
}
