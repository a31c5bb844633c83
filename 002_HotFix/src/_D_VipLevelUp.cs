/*
 * Plays a popup after a VIP level rise. OnShow plays a sound and fades and scales the main panel
 * in over 0.4 seconds. It then shows the previous and current VIP levels with their building times
 * in minutes, and a gift tip only at levels 1 and 2. Both buttons stay disabled until the
 * DoOpenTouch coroutine enables them after 0.8 seconds. The more button closes the popup and opens
 * recharge unless the shop level is 1; at that level, closing starts a custom mission flow
 * instead.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class _D_VipLevelUp : Dialog {

    private Text _vipText1;
    private Text _vipText2;
    private Text _timeText1;
    private Text _timeText2;
    private Button _moreBtn;
    private CanvasGroup _canvasGroup;
    private Text _tipText;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef () {
        _vipText1 = transform.Find<JDText>("Main/VipFrom");
        _vipText2 = transform.Find<JDText>("Main/VipTo");
        _timeText1 = transform.Find<JDText>("Main/TimeFrom");
        _timeText2 = transform.Find<JDText>("Main/TimeTo");
        _moreBtn = transform.Find<Button>("Main/Button");
        _canvasGroup = transform.Find<CanvasGroup>("Main");
        _tipText = transform.Find<JDText>("Main/TextDesc");
    }

    protected override void OnCreate () {
        InitListener();
    }

    void InitListener()
    {
        _moreBtn.onClick.SetListener(()=> {
            AudioManager.Instace.PlaySound(AudioType.UI, 9, 1);
            Close();
            // Shop level 1 gets no recharge dialog here, because OnClose sends that level into the
            // gift package flow.
            if (Singleton<VipShopInfo>.Instance.GetShopInfo().shop_level != 1)
            {
                DialogManager.Show<_D_Recharge>().OnShow(1);
            }
        });
    }

    public void OnShow()
    {
            // Taps are ignored until DoOpenTouch runs, which lasts past the 0.4-second opening
            // tween.
            BtnClose.enabled = false;
            _moreBtn.enabled = false;
            StartCoroutine(DoOpenTouch());

            AudioManager.Instace.PlaySound(AudioType.Effect, 22, 1);
            _canvasGroup.alpha = 0;
            _canvasGroup.transform.localScale = Vector3.zero;
            _canvasGroup.DOFade(1, 0.4f);
            _canvasGroup.transform.DOScale(1, 0.4f);
        
        int lastVip = Singleton<VipShopInfo>.Instance.LastVipLevel;
        int currentVip = Singleton<VipShopInfo>.Instance.GetShopInfo().shop_level;
        _vipText1.text = "VIP" + lastVip;
        _vipText2.text = "VIP" + currentVip;
        // The building time for each level is divided by 60 and shown with a minutes label.
        _timeText1.text = (Cfg.Vip.GetBuildingTs(lastVip)/60).ToString() + Lang.Get("分钟");
        _timeText2.text = (Cfg.Vip.GetBuildingTs(currentVip)/60).ToString() + Lang.Get("分钟");
        // The tip names item 500102 at level 2 and item 500101 at level 1; any other level hides
        // it.
        if (currentVip == 2)
        {
            _tipText.gameObject.SetActive(true);
            _tipText.text = Lang.Get("购买VIP{0}礼包即可开启{1}", 2, Cfg.Item.GetItemName(500102));
        }
        else if (currentVip == 1)
        {
            _tipText.gameObject.SetActive(true);
            _tipText.text = Lang.Get("购买VIP{0}礼包即可开启{1}", 1, Cfg.Item.GetItemName(500101));
        }
        else
        {
            _tipText.gameObject.SetActive(false);
        }
    }

    IEnumerator DoOpenTouch()
    {
        yield return new _WaitForSeconds(0.8f);
        BtnClose.enabled = true;
        _moreBtn.enabled = true;
    }

    protected override void OnClose()
    {
        if (Singleton<VipShopInfo>.Instance.GetShopInfo().shop_level == 1)
        {
            FlowToVipGiftPackage();
        }
    }

    void FlowToVipGiftPackage()
    {
        MissionUtils.DoCustomFlow("18|13,17|7,22|7|9");
    }
    
    
}
