/*
 * Drives one row of a staged reward list. OnCreate caches three reward slots, two claim buttons
 * and two progress sliders. Slot 0 is the free item and slots 1 and 2 are the first two premium
 * entries. Refresh then paints the row from an OdysseyItemData plus the shared OdysseyInfo
 * singleton, which supplies the premium unlock flag and the player's experience. Refresh must run
 * before any click, because the icon and claim handlers read the stored _data. Claims go to
 * OdysseyInfo.GetReward with the row's Id.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
	class OdysseyItem : ListItem
	{
		private Image[] _iconList;
		private Image[] _quaList;
		private Text[] _countList;
		private GameObject[] _tipGo;
		private GameObject[] _lockGo;
		private Button _getBtn1;
		private Button _getBtn2;
		private GameObject _unReachGo;
		private Slider _slider;
		private Slider _slider2;
		private GameObject _icon02;
		private Text _lvText;
		private OdysseyItemData _data;
		private GameObject[] _tmpCaptainCornerList;

		public override void OnCreate()
		{
			_iconList = new Image[]
			{
				transform.Find<Image>("Item1/Icon"),
				transform.Find<Image>("Item2/Icon"),
				transform.Find<Image>("Item3/Icon"),
			};
			
			_tmpCaptainCornerList = new GameObject[]
			{
				transform.Find("Item1/Corner").gameObject,
				transform.Find("Item2/Corner").gameObject,
				transform.Find("Item3/Corner").gameObject,
			};

			_quaList = new Image[]
			{
				transform.Find<Image>("Item1/Qua"),
				transform.Find<Image>("Item2/Qua"),
				transform.Find<Image>("Item3/Qua"),
			};
			_countList = new Text[]
			{
				transform.Find<Text>("Item1/Text"),
				transform.Find<Text>("Item2/Text"),
				transform.Find<Text>("Item3/Text"),
			};
			_tipGo = new GameObject[]
			{
				transform.Find<GameObject>("Item1/GetTip"),
				transform.Find<GameObject>("Item2/GetTip"),
				transform.Find<GameObject>("Item3/GetTip"),
			};
			// Only slots 2 and 3 have a lock overlay, so _lockGo[0] belongs to icon slot 1 and
			// _lockGo[1] to icon slot 2.
			_lockGo = new GameObject[]
			{
				transform.Find<GameObject>("Item2/Lock"),
				transform.Find<GameObject>("Item3/Lock"),


			};
			_getBtn1 = transform.Find<Button>("ButtonGet0");
			_getBtn2 = transform.Find<Button>("ButtonGet1");
			_unReachGo = transform.Find<GameObject>("UnReach");
			_lvText = transform.Find<Text>("Icon02/Lv");
			_icon02 = transform.Find<GameObject>("Icon02");
			_slider = transform.Find<Slider>("Slider01");
			_slider2 = transform.Find<Slider>("Slider02");
			_getBtn1.onClick.SetListener(OnClickGet);
			_getBtn2.onClick.SetListener(OnClickGet);
			// Copying i into index gives each closure its own slot number. At click time the
			// handler maps slot 0 to the free item and slot n to premium entry n-1.
			for (int i = 0; i < _iconList.Length; i++)
			{
				int index = i;
				_iconList[index].GetComponent<Button>().onClick.SetListener(() =>
				{
					AudioManager.Instace.PlaySound(AudioType.Sound, 9);
					P_Item p_Item = null;
					if (0 == index) p_Item = _data.ItemFree;
					else p_Item = _data.ItemProList[index - 1];
					DialogManager.Show<_D_ItemTip>().OnShow(p_Item.id, p_Item.count, _iconList[index].transform.position);
				});
			}
		}

		public void Refresh(OdysseyItemData data)
		{
			_data = data;

			// 免费道具
			ItemForShow tmpItem = new ItemForShow(data.ItemFree.id, data.ItemFree.count);
			_iconList[0].sprite = tmpItem.GetIcon();
			_quaList[0].color = _ColorConfig.GetQuaColorHSV(tmpItem.GetQua());
			_countList[0].text = tmpItem.GetCount().ToString();
			_tmpCaptainCornerList[0].SetActive(data.ItemFree.id == 501);
			
			// 奖池1道具
			for (int i = 1; i < 3; i++)
			{
				var d =  data.ItemProList[i - 1];
				var item = new ItemForShow(d.id, d.count);
				_iconList[i].sprite = item.GetIcon();
				_quaList[i].color = _ColorConfig.GetQuaColorHSV(item.GetQua());
				_countList[i].text = item.GetCount().ToString();
				_tmpCaptainCornerList[i].SetActive(d.id == 501);
			}

			// The unlock flag is global, so every row shows the same lock overlays and
			// second-button colour whatever its own claim state.
			if (Singleton<OdysseyInfo>.Instance.UnLockPro)
			{
				_lockGo[0].SetActive(false);
				_lockGo[1].SetActive(false);
				_getBtn2.GetComponent<Image>().color = _ColorConfig.ButtonGreen;
			}
			else
			{
				_lockGo[0].SetActive(true);
				_lockGo[1].SetActive(true);
				_getBtn2.GetComponent<Image>().color = _ColorConfig.ButtonGolden;
			}

			// Reward1 pairs with the free slot (tip 0) and Reward2 with both premium slots (tips 1
			// and 2). Button 1 shows only while nothing is claimed, and button 2 once exactly one
			// side is claimed. Neither shows when both are claimed or the row is unavailable.
			if (data.IsAvailable)
			{
				if (data.IsGetReward1 && data.IsGetReward2) //奖励都领取了
				{
					_unReachGo.SetActive(true);
					_unReachGo.GetComponentInChildren<Text>().text = Lang.Get("已领取");
					_tipGo[0].SetActive(true);
					_tipGo[1].SetActive(true);
					_tipGo[2].SetActive(true);
					_getBtn1.gameObject.SetActive(false);
					_getBtn2.gameObject.SetActive(false);
				}
				else //有奖励没领取
				{
					_unReachGo.SetActive(false);
					if (!data.IsGetReward1 && !data.IsGetReward2) //都没领取
					{
						_tipGo[0].SetActive(false);
						_tipGo[1].SetActive(false);
						_tipGo[2].SetActive(false);
						_getBtn1.gameObject.SetActive(true);
						_getBtn2.gameObject.SetActive(false);
					}
					else if (data.IsGetReward1)
					{
						_tipGo[0].SetActive(true);
						_tipGo[1].SetActive(false);
						_tipGo[2].SetActive(false);
						_getBtn1.gameObject.SetActive(false);
						_getBtn2.gameObject.SetActive(true);
					}
					else if (data.IsGetReward2)
					{
						_tipGo[0].SetActive(false);
						_tipGo[1].SetActive(true);
						_tipGo[2].SetActive(true);
						_getBtn1.gameObject.SetActive(false);
						_getBtn2.gameObject.SetActive(true);
					}
				}
			}
			else
			{
				_unReachGo.SetActive(true);
				_unReachGo.GetComponentInChildren<Text>().text = Lang.Get("未达成");
				_tipGo[0].SetActive(false);
				_tipGo[1].SetActive(false);
				_tipGo[2].SetActive(false);
				_getBtn1.gameObject.SetActive(false);
				_getBtn2.gameObject.SetActive(false);
			}

			// Id is used as a zero-based stage index: with 10 configured stages, ids 0 to 8 show
			// the second slider and id 9 hides it. Example: this stage 100 exp, next 250, player
			// 175 gives (175-100)/150 = 0.5.
			int currentExp = Cfg.OdysseyPrize.GetData(data.Id).exp;
			//最后一阶段只显示一个进度条
			if (data.Id < Cfg.OdysseyPrize.Data.Count - 1)
			{
				int nexExp = Cfg.OdysseyPrize.GetData(data.Id + 1).exp;
				_slider2.value = (float)(Singleton<OdysseyInfo>.Instance.Exp - currentExp) / (nexExp - currentExp);
				_slider2.gameObject.SetActive(true);
			}
			else
			{
				_slider2.gameObject.SetActive(false);
			}
			//第一阶段显示大和第二阶段之前的进度条
			if (data.Id == 0)
			{
				_slider.gameObject.SetActive(true);
				_slider.value = (float)Singleton<OdysseyInfo>.Instance.Exp / currentExp;
			}
			else
				_slider.gameObject.SetActive(false);
			_icon02.SetActive(true);
			_lvText.text = Cfg.OdysseyPrize.GetData(data.Id).exp.ToString();
		}


		/// <summary>
		/// Both claim buttons share this handler and pass no reward choice, so what is granted
		/// rests on GetReward and the row's Id alone. If the free part is claimed while premium is
		/// locked, it shows a hint instead of requesting.
		/// </summary>
		private void OnClickGet()
		{
			AudioManager.Instace.PlaySound(AudioType.Sound, 8);
			if (_data.IsGetReward1 && _data.IsGetReward2)
				return;
			if (_data.IsGetReward1 && !Singleton<OdysseyInfo>.Instance.UnLockPro)
			{
				// 解锁高级奖池后可领取更多超值奖励
				MessageManager.Show(Lang.Get("解锁高级奖池后可领取更多超值奖励"));
				return;
			}

			Singleton<OdysseyInfo>.Instance.GetReward(_data.Id);
		}
	}
}
