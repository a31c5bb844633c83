/*
 * Lists the player's strategic weapons with level, stars, buffs and upgrade progress, and routes
 * level-up, star-up and star-travel actions. The dialog reads StrategicArmInfo.infoData and
 * rebuilds one row per entry on OnShow, on Reshow and on weapon or item update events. It keeps
 * the heavy hydrogen total and the star-travel red point current through their own events. Each
 * row holds its P_StrategicItemInfo and redraws from the data an upgrade request returns. The
 * dialog's Close is handed to rows as the callback run when a row opens star travel.
 */
using System;
using System.Text;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_StrategicArm : Dialog
{
    private GameObject _objTextHydro; //重氢
    private Text _txtHydro;
    private StrategicArmInfo _info;
    private ListView _list;
    private GameObject _tipGo;
    private Button _btnStarTravel;

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _objTextHydro = transform.Find("Title_Main/HydroText").gameObject;
        _txtHydro = transform.Find<Text>("Title_Main/HydroText/Text");
        _btnStarTravel = transform.Find<Button>("Btn01");
        _tipGo = transform.Find<GameObject>("Btn01/RedPoint");
    }

    protected override void OnCreate()
    {
        _list = ListView.Create<StrategicArmItem>(transform.Find("Main/Scroll View"));
        helpType = HelpType.StrategyWeapon;

        // Resource changes only update the hydrogen text, weapon and item updates rebuild the
        // whole list, and star-travel events only reset the red point.
        AddEvent(EventCenter.Instance.UpdateResInfo, RefreshRes);
        AddEvent(EventCenter.Instance.RefreshAllStrategyArm, OnShow);
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, OnShow);
        AddEvent(EventCenter.Instance.StarTravelUpdate, ResetTip);
        AddEvent(EventCenter.Instance.StarTravelMoveToNext, ResetTip);

        // OnShow reads _info, so OnCreate has to run before the first OnShow.
        _info = Singleton<StrategicArmInfo>.Instance;
        _btnStarTravel.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_StarTravel>().OnShow();
        });
    }

    public void OnShow()
    {
        RefreshRes();
        _list.Clear();
        for (int i = 0; i < _info.infoData.Count; i++)
        {
            P_StrategicItemInfo data = _info.infoData[i];
            // Close is each row's callback, so opening star travel from a row also closes this
            // dialog.
            _list.AddItem<StrategicArmItem>().Refresh(data, Close);
        }
        ResetTip();
    }

    private void RefreshRes()
    {
        _objTextHydro.SetActive(true);
        _txtHydro.text = Lang.Get("{0}", GLobal.NumFormat(Singleton<ResInfo>.Instance.TotalHeavyHydrogen));
    }

    private void ResetTip()
    {
        // The red point follows StarTravelInfo availability, rechecked on each star-travel event
        // and on OnShow.
        _tipGo.SetActive(Singleton<StarTravelInfo>.Instance.IsAvailable());
    }

    public override void Reshow()
    {
        base.Reshow();
        OnShow();
    }

    private class StrategicArmItem : ListItem
    {
        private Image _icon;
        private Text _txtTitle;
        private Text _txtBuff;
        private RectTransform _rtBuff;
        private Slider _slider;
        private Button _btnUpLevel;
        private Text _txtUpLevelNeedHydro;
        private Button _btnUpStar;
        public P_StrategicItemInfo _data;
        private StringBuilder _sb;
        private const int MaxProgress = 100;
        private const int OneLineHeight = 32;
        private const int TwoLintHeight = 64;
        private Text _txtSlider;
        private Transform _starContent;
        private GameObject _objMaxTip;
        private Button _btnTip;
        private System.Action _callback;
        /// <summary>
        /// Target star for the star-up request. It is set only when Refresh picks the star-up
        /// state, which is also the only state that shows that button.
        /// </summary>
        private int _nextStar = 0;
        private Text _countText;

        /// <summary>
        /// Opaque white tint, reapplied to the icon on every refresh.
        /// </summary>
        Color32 UnLock = new Color32(255, 255, 255, 255);
        public override void OnCreate()
        {
            _icon = transform.Find<Image>("Main/Bg/Icon");
            _starContent = transform.Find<Transform>("Main/Bg/StarContent/Bg");
            _txtTitle = transform.Find<Text>("Main/Center/Title");
            _txtBuff = transform.Find<Text>("Main/Center/BuffDes");
            _rtBuff = transform.Find<RectTransform>("Main/Center/BuffDes");
            _slider = transform.Find<Slider>("Main/Center/Slider");
            _txtSlider = transform.Find<Text>("Main/Center/Slider/Text_Slider");
            _btnUpLevel = transform.Find<Button>("Main/Btn_UpLevel");
            _txtUpLevelNeedHydro = transform.Find<Text>("Main/Btn_UpLevel/NeedHydroText");
            _btnUpStar = transform.Find<Button>("Main/Btn_UpStar");
            _objMaxTip = transform.Find<GameObject>("Main/MaxTip");
            _btnTip = transform.Find<Button>("Main/Btn_Tip");
            _countText = transform.Find<Text>("Main/TextCount");
            _sb = new StringBuilder();

            _btnUpLevel.onClick.SetListener(() =>
            {
                // Cost is read for the current level. The request is sent only when the bag holds
                // enough, and otherwise a message names the needed count.
                cfg_lv_strategy_weapon cfgData = Cfg.StrategyWeapon.GetStrategyWeaponLvData(_data.type, _data.level);
                var needItem = new P_Item(cfgData.item_need);
                if (ItemHelper.IsCountEnough(needItem.id, needItem.count))
                {
                    Singleton<StrategicArmInfo>.Instance.UpgradeStrategicWeaponLv(_data.type, (data) =>
                   {
                       // The returned data replaces _data and the slider animates from its old
                       // value.
                       Refresh(data, _callback, true);
                   });
                }
                else
                {
                    MessageManager.Show(Lang.Get("拥有重氢不足{0}", needItem.count));
                }
            });

            _btnUpStar.onClick.SetListener(() =>
            {
                P_Item item = Cfg.StrategyWeapon.GetNeedItem(_data.type, _data.star + 1);
                // Asks for confirmation, naming the fragment cost of the next star, before
                // sending.
                _AlertYesNo temp = Alert.YesNo(string.Format(Lang.Get("是否消耗{0}碎片进行升星？"), item.count));
                temp.SetYesCallback(() =>
                {
                    Singleton<StrategicArmInfo>.Instance.UpgradeStrategicWeaponStar(_data.type, _nextStar, (data) =>
                    {
                        Refresh(data, _callback);
                        MessageManager.Show(Lang.Get("升星成功"));
                    });
                    // The confirm box closes right after the request is sent, not when the reply
                    // arrives.
                    temp.Close();
                });
            });

            _btnTip.onClick.SetListener(() =>
            {
                DialogManager.Show<_D_StarTravel>().OnShow();
                // Runs the Close given in Refresh, so the weapon list closes as star travel opens.
                _callback?.Invoke();
            });
        }

        public void Refresh(P_StrategicItemInfo data, Action callback, bool isSliderAnim = false)
        {
            _data = data;
            _callback = callback;

            // 图标
            _icon.sprite = Cfg.StrategyWeapon.GetStrategyWeaponIcon(_data.id);

            // 描述
            cfg_strategy_weapon weaponData = Cfg.StrategyWeapon.GetStrategyWeaponData(_data.id);
            gameObject.SetActive(true);
            _icon.color = UnLock;

            //等级对应表数据
            cfg_lv_strategy_weapon lvData = Cfg.StrategyWeapon.GetStrategyWeaponLvData(_data.type, _data.level);

            _txtTitle.text = Lang.Get("{0} Lv.{1}", weaponData.name, _data.level);

            // Percent buffs are divided by MaxProgress with integer division: 1550 becomes "15%".
            // Other buffs print their raw value.
            Dictionary<int, int> buffNum = Cfg.StrategyWeapon.GetAllBuffNum(_data.id, _data.type, _data.level);
            _sb.Length = 0;
            foreach (var item in buffNum)
            {
                string value;
                if (Cfg.StrategyWeapon.IsPercent(item.Key))
                {
                    value = (item.Value / MaxProgress).ToString() + "%";
                }
                else
                {
                    value = item.Value.ToString();
                }
                _sb.Append(Lang.Get("{0}+{1}\n", Cfg.StrategyWeapon.GetBuffName(item.Key), value));
            }

            //动态改变高度
            _rtBuff.sizeDelta = new Vector2(_rtBuff.sizeDelta.x, buffNum.Count == 1 ? OneLineHeight : TwoLintHeight);

            _txtBuff.text = _sb.ToString();

            // The first parsed item of item_need is the level-up cost shown on the button.
            P_Item needItemCount = GlobalUtils.ParseItem(lvData.item_need)[0];
            _txtUpLevelNeedHydro.text = Lang.Get("{0}", GLobal.NumFormat(needItemCount.count));

            // The animation is used only after a level-up from this row; other refreshes set the
            // value directly.
            if (isSliderAnim)
            {
                DoAnimSlider(_data.progress);
            }
            else
            {
                _slider.value = _data.progress;
            }

            _txtSlider.text = Lang.Get("升级进度 {0}%", data.progress);

            int typeMaxLv = Cfg.StrategyWeapon.FindTypeMaxLv(_data.type, _data.star);
            _slider.gameObject.SetActive(true);
            int typeMaxStar = Cfg.StrategyWeapon.FindTypeMaxStar(_data.type);
            // Order matters: full max is checked first, then a ready star-up, then room to level
            // within the current star. Last comes the case where level is capped for this star but
            // a star-up is not ready, which shows the tip button and fragment count.
            if (_data.star >= typeMaxStar && _data.level >= typeMaxLv)
            {
                _btnUpLevel.gameObject.SetActive(false);
                _btnUpStar.gameObject.SetActive(false);

                _btnTip.gameObject.SetActive(false);
                _objMaxTip.SetActive(true);
                _slider.gameObject.SetActive(false);
                _countText.gameObject.SetActive(false);
            }
            else if (_data.CanUpgradeStar)
            {
                _nextStar = _data.star + 1;
                _btnUpLevel.gameObject.SetActive(false);
                _btnUpStar.gameObject.SetActive(true);

                _btnTip.gameObject.SetActive(false);
                _objMaxTip.SetActive(false);
                _countText.gameObject.SetActive(true);
                P_Item item = Cfg.StrategyWeapon.GetNeedItem(_data.type, _data.star + 1);
                long t = Singleton<BagInfo>.Instance.GetItemCount(item.id);
                // Shows owned fragments against the next star's cost, for example 40/100.
                _countText.text = Lang.Get("碎片 {0}/{1}", t, item.count);
            }
            else if (_data.level < typeMaxLv)
            {
                _btnUpLevel.gameObject.SetActive(true);
                _btnUpStar.gameObject.SetActive(false);
                _objMaxTip.SetActive(false);

                _btnTip.gameObject.SetActive(false);
                _countText.gameObject.SetActive(false);
            }
            else
            {
                _btnUpLevel.gameObject.SetActive(false);
                _btnUpStar.gameObject.SetActive(false);

                _btnTip.gameObject.SetActive(true);
                _objMaxTip.SetActive(false);

                _countText.gameObject.SetActive(true);
                P_Item item = Cfg.StrategyWeapon.GetNeedItem(_data.type, _data.star + 1);
                long t = Singleton<BagInfo>.Instance.GetItemCount(item.id);
                _countText.text = Lang.Get("碎片 {0}/{1}", t, item.count);
            }
            SetStarNum(_data.star);

        }

        /// <summary>
        /// If the new progress is higher, the bar rises in 0.3 s. Otherwise it is treated as a wrap
        /// past a level: fill to 100, snap to 0, then rise. Example: 80 to 20 goes 80, 100, 0, 20.
        /// An equal value also plays the full wrap.
        /// </summary>
        private void DoAnimSlider(int value)
        {
            if (_slider.value < value)
            {
                _slider.DOValue(value, 0.3f);
                return;
            }

            _slider.DOValue(100, 0.2f).OnComplete(() =>
            {
                _slider.value = 0;
                _slider.DOValue(value, 0.3f);
            });
        }

        private void SetStarNum(int num)
        {
            // Turns on the first num star children. Example: num 3 with five children shows stars
            // 0 to 2, and num 0 hides the whole container.
            for (int i = 0; i < _starContent.childCount; i++)
            {
                _starContent.GetChild(i).gameObject.SetActive(i < num);
            }
            _starContent.gameObject.SetActive(num != 0);
        }
    }
}
