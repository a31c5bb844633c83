/*
 * Confirmation popup for buying one more production queue. OnShow stores the ProduceTeamInfo,
 * binds the buttons, and fills in the current queue count, the price and the count with +1. The
 * add button opens a yes/no alert. On yes, it checks the Krypton balance against the price and
 * then requests IncreaseTeam; on success, the workshop dialog is refreshed. If the balance is
 * short, only the alert closes.
 */
using UnityEngine;
using UnityEngine.UI;



public class _D_WorkShopExtend : Dialog
{
	[SerializeField] private Text _curTeamCount;
	[SerializeField] private Text _extendTeamCount;
	[SerializeField] private Button _addTeamBtn;
	[SerializeField] private Text _coinText;
	private ProduceTeamInfo _produce;
	private Button _closeBtn;


	protected override void InitRef()
	{
		_curTeamCount = transform.Find<Text>("Main/Main/Text_01/Text_01");
		_extendTeamCount = transform.Find<Text>("Main/Main/Text_02/Text_01");
		_addTeamBtn = transform.Find<Button>("Main/Btn_Add");
		_coinText = transform.Find<Text>("Main/Btn_Add/PriceText");
		_closeBtn = transform.Find<Button>("CloseButton");
	}

	public override bool IsFullScreen()
	{
		return false;
	}

	protected override void OnCreate () {
	}

	public void OnShow(ProduceTeamInfo produce, P_ProduceItem info)
	{
		_produce = produce;
		// Listeners are bound on each show; the add button uses SetListener so that its handler
		// reads the _produce stored just above.
		InitEvent();
		_curTeamCount.text = string.Format(Lang.Get("当前生产队列：{0}"), _produce.GetTotalTeamNum());
		_coinText.text = _produce.GetWorkShopIncreaseTeamPrice() + "";
		_extendTeamCount.text = string.Format(Lang.Get("生产队列：{0}<Color=#00ff00ff>+1</Color>"), _produce.GetTotalTeamNum());
	}

	void InitEvent()
	{
		_addTeamBtn.onClick.SetListener(() =>
		{
			string txt1 = string.Format(Lang.Get("是否花费{0}氪晶购买一个生产队列?"), _produce.GetWorkShopIncreaseTeamPrice());
			string teamTipStr = Lang.Get("生产队列+1");
			
			var buyTeamAlert = Alert.YesNo(txt1);//弹出二次确认框
			buyTeamAlert.SetYesCallback(() =>
			{
				if (ItemHelper.IsCountEnough((int) ResType.Krypton, _produce.GetWorkShopIncreaseTeamPrice()))
				{
					buyTeamAlert.Close();
					// The success callback refreshes _D_Workshop's first tab and then re-shows
					// that dialog, if an instance exists.
					_produce.IncreaseTeam(() =>
					{
						MessageManager.Show(teamTipStr);
						_D_Workshop dw = DialogManager.GetInstanceOfDialog<_D_Workshop>();
						if (dw != null)
						{
							dw.OnTeamIncreased();
							dw.OnShow();
						}
					});
					// The popup closes right after the request is sent, without waiting for the
					// callback.
					if (DialogManager.IsDialogShown(nameof(_D_WorkShopExtend)))
					{
						DialogManager.CloseDialog<_D_WorkShopExtend>();//关闭当前提示弹框
					}
				}
				else
				{
					buyTeamAlert.Close();
				}
			});
		});

		_closeBtn.onClick.AddListener(Close);
	}
}
