/*
 * Shows a small dialog with a captain portrait that either offers base-rebuild rewards for
 * claiming or reports the outcome of a rebel siege. OnShow reads the rebuild type and reward list
 * from the shared Uinfo and BaseRebuildInfo data and fills a ListView of reward items.
 * OnShow_Rebel reuses the same frame with only the confirm button. A single _clicked flag keeps
 * the claim request from being sent twice and stops the other buttons from closing the dialog
 * while it is pending.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_BaseRebuild: Dialog {
	private readonly CaptainSpineRes _captainRes = new CaptainSpineRes(CaptainSpineCacheType.RefCount);

	private Text _contentText;
	private Text _titleText;
	private Text _doText;
	private Button _getBtn;
	private Button _confirmBtn;
	private Button _maskBtn;
	private ListView _listView;
	private Transform _root;
	
	private bool _clicked;
	
	public override bool IsFullScreen()
    {
        return false;
    }

	public override bool SkipWhenCloseAll()
	{
		return true;
	}
    
    protected override void OnCreate() {
		 InitListener();
	    var bodyTran = transform.Find<Transform>("content/Img_Captain");
	    _captainRes.SetCaptainStand(1, bodyTran, null);
    }

	public void OnShow() {
		// With no rebuild left the dialog closes at once instead of showing an empty reward list.
		if (Singleton<BaseRebuildInfo>.Instance.GetBaseRebuildCount() <= 0) {
			Close();
			return;
		}
		RefreshUi();
	}
	
    public void OnShow_Rebel(bool succ, int def_succ) {
		_listView.Clear();
	    _titleText.text = Lang.Get("叛军攻城");
	    _getBtn.gameObject.SetActive(false);
	    _confirmBtn.gameObject.SetActive(true);
	    _doText.text = Lang.Get("点击任意位置继续");
	    if (succ) {
		    _contentText.text = "<color=#FFFF00FF>" + Lang.Get("指挥官，您已成功抵御了全部攻城叛军的袭击！") + "</color>";
	    } else {
		    // The shown wave number is def_succ + 1, so def_succ 2 names wave 3.
		    _contentText.text = string.Format(Lang.Get("指挥官，您在对抗<color=#FF3333FF>第{0}波攻城叛军</color>时略输一筹，敌军已离去。"), def_succ + 1);
	    }
    }
    
    public void RefreshUi() {
		// Clearing first keeps rewards from piling up when the dialog is shown again.
		_listView.Clear();
		_getBtn.gameObject.SetActive(true);
	    _confirmBtn.gameObject.SetActive(false);
	    int type = Uinfo.Instance.BaseRebuild.Info.type;
	    int leagueId = Singleton<PlayerInfo>.Instance.Info.league_id;
		_doText.text = Lang.Get("点击任意位置领取");
		// Only types 1 and 2 are handled; any other type throws before rewards are listed.
		switch (type) {
			case 1:
			    _titleText.text = Lang.Get("基地重建");
				_contentText.text = string.Format(Lang.Get("指挥官，敌军成功攻破了我们的基地，<Color={0}>{1}</Color>准备了一些援助物资，来帮助我们重建家园！"),
					_ColorConfig.GetLeagueColor(leagueId),Singleton<ServerLeagueList>.Instance.GetLeagueName(leagueId));
				break;
			case 2:
			    _titleText.text = Lang.Get("高级基地重建");
				_contentText.text = string.Format(Lang.Get("指挥官，敌军攻破了我们的基地，我们准备了一些高级援助物资，每次升级仓库能增加一次高级重建家园的权利。"));
				break;
			default:
				throw new System.Exception("Undefiend BaseRebuild type: " + type.ToString());
		}

		var rewards = Uinfo.Instance.BaseRebuild.RewardList;
		for (int i = 0; i < rewards.Count; i++) {
			_listView.AddItem<_BaseRebuildItem>().Refresh(rewards[i]);
		}
	}
	
	private void InitListener() {
		_confirmBtn.onClick.AddListener(() => {
			if(!_clicked)
				Close();
		});
		// Tapping anywhere claims the rewards while the claim button shows, else it continues like
		// the confirm button.
		_getBtn.onClick.SetListener(ClickGetReward);
		_maskBtn.onClick.SetListener(() => {
			if (_getBtn.gameObject.activeSelf)
				ClickGetReward();
			else if (!_clicked)
				Close();
		});
	}
	
	private void ClickGetReward() {
		if(_clicked)
			return;
		
		// Set before the request and cleared in both callbacks, which act the same way, so success
		// and failure both hide the claim button and close the dialog.
		_clicked = true;
		Uinfo.Instance.BaseRebuild.GetAward(()=> {
			_clicked = false;    
			_getBtn.gameObject.SetActive(false);
			Close();
		},()=> {
			_clicked = false;    
			_getBtn.gameObject.SetActive(false);
			Close();
		});
	}

	protected override void InitRef() {
		_contentText = transform.Find<Text>("content/Img_Frame/Text_Content");
		_titleText = transform.Find<Text>("content/Img_Frame/Text_Title");
		_doText = transform.Find<Text>("content/Img_Frame/Text_Do");
		_getBtn = transform.Find<Button>("Button");
		_confirmBtn = transform.Find<Button>("Button2");
		_maskBtn = transform.Find<Button>("Image");
		_root = transform.Find<Transform>("content/Img_Frame/ScrollView");
		_listView = ListView.Create<_BaseRebuildItem>(_root);
	}
}
