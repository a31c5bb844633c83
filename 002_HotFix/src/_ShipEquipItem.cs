/*
 * Wraps one equipment slot of a ship and switches between three child views: an equipped item, an
 * empty slot and a locked slot. Each Refresh method fills and activates one view and closes the
 * other two, so only one is visible after any call. The constructor attaches the views as
 * behaviours. Clicking opens the upgrade dialog for an empty slot and the quick equip dialog for
 * an equipped one.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _ShipEquipItem
{

	private _ShipEquipItem.FreeSlotItem _freeSlot;
	private _ShipEquipItem.BusySlotItem _busySlot;
	private _ShipEquipItem.LockedSlotItem _lockedSlot;

	private readonly Transform transform;

	public _ShipEquipItem (Transform t)
	{
		transform = t;
		this._busySlot = transform.Find ("Image").gameObject.AddBehaviour<BusySlotItem> ();
		this._freeSlot = transform.Find ("Image_Free").gameObject.AddBehaviour<FreeSlotItem> ();
		this._lockedSlot = transform.Find ("Lock").gameObject.AddBehaviour<LockedSlotItem> ();
	}

	public void RefreshEquip (P_ShipEquip equip, _D_Airship dia)
	{
		_busySlot.Refresh (equip, dia);
		_freeSlot.Close ();
		_lockedSlot.Close ();
	}

	public void RefreshFree (int shipId, int slot, _D_Airship dia)
	{

		_freeSlot.Refresh (shipId, slot, dia);
		_busySlot.Close ();
		_lockedSlot.Close ();
	}


	public void RefreshLocked (int shipid, int nextUnlock = -1)
	{
		_lockedSlot.Refresh (shipid, nextUnlock);
		_busySlot.Close ();
		_freeSlot.Close ();
	}

	#region FreeSlotItem

	class FreeSlotItem : JDBehaviour
	{
		private EquipEffect _equipEffect;
		private Button _btn;
		private int _shipId;
		private int _slot;
		private GameObject _corner;
		private _D_Airship _dia;

		public override void Awake ()
		{
			base.Awake ();
			_equipEffect = new EquipEffect (transform.Find ("Image"));
            _btn = transform.Find<Button>("Image");
            _corner = transform.Find<GameObject>("corner");

            // Reads _shipId and _slot at click time, so each click follows the most recent
            // Refresh.
            _btn.onClick.AddListener (() => {
				EquipType equipType = Cfg.Ship.GetEquipTypeBySlot (_shipId, _slot);
				DialogManager.Show<_D_ShipEquipUpgrade> ().OnShow (equipType,_shipId, _slot);
			});

		}

		public void Close ()
		{
			_equipEffect.OnDisable ();
			this.gameObject.SetActive (false);
		}

		public void Refresh (int shipId, int slot, _D_Airship dia)
		{
			this.gameObject.SetActive (true);
			_equipEffect.OnEnable ();
			this._dia = dia;
			_shipId = shipId;
			_slot = slot;
			EquipType equipType = Cfg.Ship.GetEquipTypeBySlot (shipId, slot);

			// The corner marker shows when a white item can be built for this slot or when a free
			// item of the slot's equipment type exists; otherwise it is hidden.
			if (Singleton<ShipEquipInfo>.Instance.CanBuildWhite (shipId, slot)) {
				_corner.SetActive (true);
			} else {
				if(Singleton<ShipEquipInfo>.Instance.HaveFreeEquip (equipType))
				{
					_corner.SetActive (true);
				}
				else
				{
					_corner.SetActive (false);

				}
				
			}
            ExposedUI.Expose<S_EquipSlot>(new S_EquipSlot(_btn, equipType));
        }
	}
	#endregion


	#region BusySlotItem

	class BusySlotItem : JDBehaviour
	{

		private Image _imgBack;
		private Image _imgIcon;
		private Image _sect;
        private Image _iconGild;
        private ShipEquipStar _star;

		private Button _btn;
		private GameObject _corner;
		private _D_Airship _dia;
		private P_ShipEquip _equip;

        private GameObject _canUpgradeEff;

        private GameObject _highGildingEffect;
        private GameObject _midGildingEffect;
        private GameObject _lowGildingEffect;

        public override void Awake ()
		{
			base.Awake ();

			_imgBack  = transform.GetComponent<Image>();
            _imgIcon = transform.Find<Image>("ShipIcon_01");
            _corner = transform.Find<GameObject>("corner");
            _sect =  transform.Find<Image>("Img_sect");
            _iconGild =  transform.Find<Image>("Img_gild");
            _star = transform.Find<GameObject>("Star").AddBehaviour<ShipEquipStar>();

			_btn = transform.GetComponent<Button>();

			// Needs a prior Refresh, because _dia and _equip are set only there.
			_btn.onClick.AddListener (() => {
                _dia.CloseCaptainBtns();
				DialogManager.Show<_D_QuickShipEquip>()
                    .OnShow(_equip.uship_id, _equip);
			});
        }

		public void Refresh (P_ShipEquip equip, _D_Airship dia)
		{
            this.gameObject.SetActive(true);
            _equip = equip;
            _dia = dia;
            // The quality colour uses e_id with model as its hid, while the sect sprite and the
            // stars use equip.hid.
            int hid = equip.model;
            _imgIcon.sprite = Cfg.Equip.GetEquipIconTransparent (equip.e_id, equip.model);
            _imgBack.color = _ColorConfig.GetQuaColorHSV(Cfg.Equip.GetEquipQua(equip.e_id, hid));
            _sect.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(equip.hid);
            // The small gild icon shows only for a positive plating_id, the same rule that decides
            // whether an effect is shown below.
            _iconGild.gameObject.SetActive(equip.plating_id > 0);
            _star.Refresh(equip.hid);

            RefreshRedPoint(equip);
            LoadAndShowGildingEffect(_equip.plating_id);

            ExposedUI.Expose<S_EquipUpgradeSlot>(new S_EquipUpgradeSlot(_btn, equip));
        }

        private void RefreshRedPoint(P_ShipEquip equip)
        {
            bool canUpgrade = Singleton<ShipEquipInfo>.Instance.CanUpgrade(equip);
            bool hasHigherFree = Singleton<ShipEquipInfo>.Instance.HaveHigherFreeEquip(equip);

            
            // An available upgrade takes priority: it hides the corner and shows the upgrade
            // effect, which is instantiated on first need and reused after that. Otherwise the
            // corner shows only when a higher free item exists, and the effect, if it was created,
            // is hidden.
            if (canUpgrade)
            {
                _corner.SetActive(false);
                //特效
                if(_canUpgradeEff == null)
                {
                    var res = JDResources.Load<GameObject>("PFB_Can_be_upgraded");
                    _canUpgradeEff = GameObject.Instantiate(res, this.transform);
                }
                _canUpgradeEff.SetActive(true);
            }
            else
            {
                if (hasHigherFree)
                {
                    _corner.SetActive(true);
                    if (_canUpgradeEff != null)
                    {
                        //特效
                        _canUpgradeEff.SetActive(false);
                    }
                }
                else
                {
                    _corner.SetActive(false);
                    if (_canUpgradeEff != null)
                    {
                        //特效
                        
                        _canUpgradeEff.SetActive(false);
                    }
                }


            }

        }

        public void LoadAndShowGildingEffect(int gildingId)
        {
            // All three effects are hidden first, so at most one stays visible after the plating
            // changes or is removed.
            _highGildingEffect?.SetActive(false);
            _midGildingEffect?.SetActive(false);
            _lowGildingEffect?.SetActive(false);


            if (gildingId <= 0) return;
            var quality = Cfg.Gilding.GetMatData(gildingId).qua;

            GameObject eff = null;
            // Quality 1 selects the low effect, 2 the middle one, and 3 or any other value the
            // high one. Each prefab is instantiated under this slot once and reused.
            switch (quality)
            {
                case 2://中级镀层
                    if (_midGildingEffect == null)
                    {
                        var res = JDResources.Load<GameObject>("pfb_dc_middle");
                        _midGildingEffect = GameObject.Instantiate(res, this.transform);
                    }
                    eff = _midGildingEffect;
                    break;
                case 1://低级镀层
                    if (_lowGildingEffect == null)
                    {
                        var res = JDResources.Load<GameObject>("pfb_dc_low");
                        _lowGildingEffect = GameObject.Instantiate(res, this.transform);
                    }
                    eff = _lowGildingEffect;
                    break;
                case 3:
                default:
                    //高级镀层
                    if (_highGildingEffect == null)
                    {
                        var res = JDResources.Load<GameObject>("pfb_dc_high");
                        _highGildingEffect = GameObject.Instantiate(res, this.transform);
                    }
                    eff = _highGildingEffect;
                    break;
            }

            if (eff != null) eff.SetActive(true);


        }

        
        



		
    
		

		public void Close ()
		{
			
			// Effects created above are children of this object, so deactivating it hides them as
			// well.
			this.gameObject.SetActive (false);
		}

	}
	#endregion



	#region LockedSlotItem

	class LockedSlotItem : JDBehaviour
	{
		private Text _textUnlockCondition;

		public override void Awake ()
		{

			base.Awake ();
			_textUnlockCondition = transform.Find <Text>("Text");
		}

		/// <summary>
		/// nextUnlock is a 1-based slot position. For example, 2 reads SlotUnlockData[shipid][1]
		/// and shows that level in the unlock text, while -1 blanks the text.
		/// </summary>
		public void Refresh (int shipid, int nextUnlock = -1)
		{
			this.gameObject.SetActive (true);
			if (nextUnlock != -1) {
				_textUnlockCondition.text = string.Format (Lang.Get("Lv.{0}\n解锁"), Cfg.Ship.SlotUnlockData[shipid][nextUnlock - 1]);
			} else {
				_textUnlockCondition.text = string.Empty;
			}

		}

		public void Close ()
		{
			this.gameObject.SetActive (false);
		}

	}
	#endregion


}
