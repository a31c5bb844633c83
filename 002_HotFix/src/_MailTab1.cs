/*
 * Shows one mail in a tab, with an optional panel listing its rewards. The constructor looks up
 * the child widgets by path and wires the buttons. OnShow must run before any click or event
 * handler, because it stores the mail in _info. It fills in the title and body and, if the mail
 * has rewards, lists them sorted by quality and then by id. The claim button first checks any cost
 * against the bag. If the cost is covered, the reward goes through a bag check that is handed
 * GetReward, which requests the prize. A MailPrizeGain event for the shown mail refreshes the
 * button state.
 */
using UnityEngine;
using UnityEngine.UI;

public class _MailTab1 : MailTab
{
	private JDText _textContet;
    private Text _textTitle;
    private GameObject _prizeView;
    private Transform _contentPrize;
    private Button _btnGetPrize;
    private Text _textPrizeTitle;
    private Button _btnDelOneEmail;
    private Button _btnDelOneEmail2;
    private Text _btnDelText;
    /// <summary>
    /// Mail currently shown. It is assigned only in OnShow, and the click handlers and the event
    /// callback read it.
    /// </summary>
    P_Mail _info;

    private ListView _rewardList;
    public _MailTab1 (Transform trans) : base (trans)
    {
    	_textContet = transform.Find<JDText> ("Msg/Text_content");
    	_textTitle = transform.Find<Text> ("Msg/Text_Title");
    	_prizeView = transform.Find<Transform>("Prize").gameObject;
		_contentPrize = transform.Find <Transform>("Prize/ScrollView");
		_btnGetPrize = transform.Find<Button>("Prize/Btn_get");
		_textPrizeTitle = transform.Find<Text>("Prize/Text_Title");
		_btnDelOneEmail = transform.Find<Button>("Msg/Btn_dele1");
		_btnDelOneEmail2 = transform.Find<Button>("Prize/Btn_dele2");
		_btnDelText = transform.Find<Text>("Prize/Btn_dele2/Text");
		// The reward rows are _MailPrizeItem1 entries inside the scroll view, and they are rebuilt
		// on each OnShow.
		_rewardList = ListView.Create<_MailPrizeItem1>(_contentPrize);
		
		_btnGetPrize.onClick.AddListener (delegate {
			// CheckCostEnough returns the first cost entry the bag cannot cover, or null when no
			// cost is needed or every entry is covered.
			P_Item  cost = CheckCostEnough();
         	if (cost != null)
            {
				// A shortfall of item id 40 opens the jump dialog with the required count and
				// stops. Any other shortfall throws with the raw cost string.
				if(cost.id == 40)
				{
					DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.SearchEnergy, cost.count);
					return;
				}else
				{
	            	throw new System.Exception("P_Mail->cost wrong cost=" + _info.cost);
				}
            }
            // GetReward is passed as the action tied to this bag check, so the prize request comes
            // from that path rather than directly from the click.
            Uinfo.Instance.Bag.CheckBlueDrawAlert(_info.reward, GetReward);
		});

		// Both delete buttons broadcast the same event without a mail id. The listener decides
		// which mail is current.
		_btnDelOneEmail.onClick.AddListener (EventCenter.Instance.DeleteCurrentMail.Broadcast);
		_btnDelOneEmail2.onClick.AddListener (EventCenter.Instance.DeleteCurrentMail.Broadcast);
    }
    
    void HideView()
    {
    	// Resets the prize panel and claim button so that a previously shown mail's layout does
    	// not carry over.
    	_prizeView.SetActive(false);
    	_btnGetPrize.gameObject.SetActive(false);
    }

    public override void OnShow (P_Mail info)
    {
		// The list is cleared first so that rows from the previous mail do not pile up.
		_rewardList.Clear();
		_info = info;
		HideView();
		_textTitle.text = info.InTitle;
		string desc = info.InDesc;
		_textContet.text = desc;
		
		SetScoutToWorld();
        // A mail without rewards shows only the message delete button. The prize panel stays
        // hidden because of HideView.
        if (!info.HaveReward())
        {
        	_btnDelOneEmail.gameObject.SetActive(true);
            return;
        }
        _btnDelOneEmail.gameObject.SetActive(false);
        _prizeView.SetActive(true);
		// For mtype 160 the prize panel uses a different title and hides the claim button.
		// Deleting still goes through Btn_dele2.
		if(info.mtype == 160)
		{
			_textPrizeTitle.text = Lang.Get("获取资源");
			_btnGetPrize.gameObject.SetActive(false);
		}else
		{
			_textPrizeTitle.text = Lang.Get("奖励物品");
			_btnGetPrize.gameObject.SetActive(true);
		}
		SetPrizeButtonState();
        var ar = GameRules.ItemStrToData(info.reward);
		// Higher quality comes first, and within equal quality the higher id comes first. For
		// example, (id 5, qua 3), (id 9, qua 3) and (id 2, qua 4) sort to 2, 9, 5.
		ar.Sort (delegate(P_Item a, P_Item b) {
			var itemAData = ItemForShow.Create(a.id, a.count);
            var itemBData = ItemForShow.Create(b.id, b.count);
            if (itemAData.GetQua() == itemBData.GetQua())
            {
                return b.id - a.id;
            }

            return itemBData.GetQua() - itemAData.GetQua();
		});

        for (int i = 0; i < ar.Count; ++i)
        {
            P_Item temp = ar[i];
            _rewardList.AddItem<_MailPrizeItem1>().Refresh(temp);
        }
    }

    private void SetPrizeButtonState()
    {
        // The button's label and interactable flag follow CanGetPrize. This also runs again after
        // MailPrizeGain, so a claimed mail switches to the disabled label.
        if (_info.CanGetPrize())
        {
            _btnGetPrize.interactable = true;
            _btnGetPrize.GetComponentInChildren<Text>().text = Lang.Get("领取奖励");
        }
        else
        {
            _btnGetPrize.GetComponentInChildren<Text>().text = Lang.Get("已领取");
            _btnGetPrize.interactable = false;
        }
        
        
        // The delete button shows the abandon label only while the mail both needs a cost and is
        // still claimable. Otherwise it shows the plain delete label.
        if (_info.NeedCost() && _info.CanGetPrize())
        {
            _btnDelText.text = Lang.Get("放弃奖励");
        }
        else
        {
            _btnDelText.text = Lang.Get("删除邮件");
        }
    }

    void SetScoutToWorld()
    {
    	_textContet.SetHyperlinkCallback(_HyperLinkCallback.CoordCallback);
    }

    private void GetReward()
    {
        // The result comes back through the MailPrizeGain event, which re-runs
        // SetPrizeButtonState.
        Uinfo.Instance.Mail.GainPrize(_info.mid, _info.sid, _info.mtype, _info.cost);
    }

    private P_Item CheckCostEnough()
    {
        if (!_info.NeedCost())
        {
            return null;
        }
        P_Item[] costInfo = GlobalUtils.ParseItem(_info.cost);

        for (int i = 0; i < costInfo.Length; ++i)
        {
            // Each parsed cost entry is compared with the bag count in order. The first one that
            // falls short is returned.
            if (Singleton<BagInfo>.Instance.GetItemCount(costInfo[i].id) < costInfo[i].count)
            {
                return costInfo[i];
            }
        }

        return null;
    }

    protected override void InitEventListener()
    {
        base.InitEventListener();
        // This is paired with the removal in ClearEventListener so that the handler is not
        // registered twice.
        EventCenter.Instance.MailPrizeGain.AddListener(OnMailPrizeGainEvent);
    }
    protected override void ClearEventListener()
    {
        base.ClearEventListener();
        EventCenter.Instance.MailPrizeGain.RemoveListener(OnMailPrizeGainEvent);
    }

    void OnMailPrizeGainEvent(int mid)
    {
        // Events for other mails are ignored.
        if (mid == _info.mid)
        {
            SetPrizeButtonState();
        }
    }
}
