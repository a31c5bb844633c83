/*
 * Shows a gift pack and grants it. Each OnShow looks up a config row and fills the list with one
 * _GiftItem per comma-separated entry of its reward string. The whole string is added to the
 * player through Uinfo.AddItem as soon as the dialog is shown. The Get button only confirms and
 * closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
	public class _D_OnGiftBag : Dialog
	{
		private ListView _list;

		private Text _textTitle;

		private Button _btnGet;

		private Button _closeBtn;

		protected override void InitRef()
		{
			_textTitle = transform.Find<Text>("Main_01/Text_Title");
			_btnGet = transform.Find<Button>("Main_01/Button");
			_closeBtn = this.transform.Find<Button>("CloseButton");
			var trans = transform.Find<Transform>("Main_01/Scroll View");
			_list = ListView.Create<_GiftItem>(trans);
		}

		public override bool IsFullScreen()
		{
			return false;
		}

		protected override void OnCreate()
		{
			_closeBtn.onClick.AddListener(Close);
		}

		public void OnShow(int id)
		{
			cfg_vip_shop data = Cfg.VipShop.GetData(id);
			_textTitle.text = Cfg.VipShop.GetData(data.id).name;
			_list.Clear();
			cfg_vip_shop shopData = Cfg.VipShop.GetData(data.id);
			string[] rewards = shopData.gift_contents.Split(new char[1] { ',' });
			foreach (string reward in rewards)
			{
				_list.AddItem<_GiftItem>().Refresh(reward);
			}

			Uinfo.Instance.AddItem(shopData.gift_contents, true, false);
			_btnGet.onClick.SetListener(delegate
			{
				MessageManager.Show(Lang.Get("领取成功"));
				Close();
			});
		}

		/// <summary>
		/// 星空商人活动奖励
		/// </summary>
		/// <param name="reward"></param>
		public void OnShow(string reward)
		{
			// Expects at least two '|'-separated parts and takes the second as the shop id. A
			// non-numeric value leaves id at 0.
			string[] parts = reward.Split('|');
			int.TryParse(parts[1], out int id);
			cfg_act_xksr_shop data = Cfg.XksrShop.GetData(id);
			_textTitle.text = Lang.Get("星空商人礼包");
			_list.Clear();
			parts = data.reward.Split(',');
			foreach (string item in parts)
			{
				_list.AddItem<_GiftItem>().Refresh(item);
			}

			Uinfo.Instance.AddItem(data.reward, true, false);
			// Besides confirming and closing, this variant asks ActivityManager to refresh
			// activity 2033.
			_btnGet.onClick.SetListener(delegate
			{
				MessageManager.Show(Lang.Get("领取成功"));
				Close();
				Singleton<ActivityManager>.Instance.RequestUpdateActivityById(2033);
			});
		}
	}
}
