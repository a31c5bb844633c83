/*
 * Drives the world compass button. Clicking it opens the compass dialog and reports guide tag
 * 1070. Switching to the "World" scene or a compass effect update re-exposes the button for guide
 * tag 1070. An overlay effect appears when auto attack on pirates starts and is hidden on push
 * 2086. Init must run first, because every handler uses the button found there.
 */
using UnityEngine;
using UnityEngine.UI;

public class _WorldCompassFold
{
    private const string PirateButtonEffectName = "QuickEffect";

    private const string PirateButtonEffectPath = "PFB_Eff_piratebutton_02";

    private const int ButtonEffectLayer = 11;

    //挂机按钮特效
    private GameObject _pirateButtonEffect;

    private Button _btnCompass;

    //红点
    private GameObject _objRedPoint = null;
    //掉落按钮
    private _ItemDrops _itemDrop;
    private ObjectGroup UI;

    public void Init(ObjectGroup ui)
    {
        UI = ui;
        _btnCompass = UI.Get<Button>("_btnCompass");

        // The "Remind" child is found and hidden before the red point refresh runs.
        _objRedPoint = _btnCompass.transform.Find<GameObject>("Remind", true);
        _objRedPoint.SetActive(false);

        RefreshRedPoint();

        InitButtons();

        InitEvents();
    }

    private void InitButtons()
    {
        _btnCompass.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_WorldCompass>().OnShow();
            EventCenter.Instance.ClickGuideBtn.Broadcast(1070);
        });
    }

    private void InitEvents()
    {
        Singleton<KillPirateInfo>.Instance.StartAutoAttackPirateEvent.AddListener((int tip) =>
        {
            // Only tip 1 turns the effect on; any other value leaves it as it is.
            if (tip == 1)
            {
                AddPirateBtnEffect();
            }
        });

        //停止挂机
        EventCenter.Instance.AddPushListener(2086, (id, data) =>
        {
            RemovePirateBtnEffect();
        });

        EventCenter.Instance.SceneSwitch.AddListener((oldScene, newScene) =>
        {
            if (newScene == "World")
            {
              ExposedUI.Expose(new S_GuideButtonByTagId2(_btnCompass, 1070));
            }
        });

        EventCenter.Instance.CompassEffectUpdate.AddListener(() =>
        {
            ExposedUI.Expose(new S_GuideButtonByTagId2(_btnCompass, 1070));
        });
    }

    private void OnClickPirateBtn()
    {
        AudioManager.Instace.PlaySound(AudioType.effect_ui, (int) SelfAudio.Empty);
        // Shows an alert and returns when today's kills reach the auto-kill cap for the current
        // VIP shop level, unless the status is StopAndStay.
        if (Singleton<KillPirateInfo>.Instance.GetTodayKillCount() >= Cfg.Vip.GetAutoKillPirateCount(Uinfo.Instance.VipShop.GetShopInfo().shop_level)
            && Singleton<KillPirateInfo>.Instance.GetStatus() != KillPirateInfo.KillPirateStatus.StopAndStay)
        {
            Alert.Ok(Lang.Get("今日可挂机攻打海盗次数已达上限，提升VIP等级增加次数。"));
            return;
        }
    }
        

    //播放动效
    public void AddPirateBtnEffect()
    {
        // The effect is created once and afterwards only toggled, so repeated starts never stack
        // copies.
        if (_pirateButtonEffect != null)
        {
            _pirateButtonEffect.SetActive(true);
            return;
        }

        GameObject go = GameObject.Instantiate(JDResources.Load<GameObject>(PirateButtonEffectPath));
        go.name = PirateButtonEffectName;
        go.layer = ButtonEffectLayer;
        go.SetLayerToChildren(ButtonEffectLayer);
        go.AddComponent<EffectOrderUtil>();
        // Parenting it under the button with zero local position and unit scale centers the effect
        // over the button.
        go.transform.SetParent(_btnCompass.transform); //挂机需要覆盖按钮
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        _pirateButtonEffect = go;
    }

    //移除动效
    private void RemovePirateBtnEffect()
    {
        // Hides the effect but keeps the instance, so AddPirateBtnEffect can reuse it.
        if (_pirateButtonEffect != null)
        {
            _pirateButtonEffect.SetActive(false);
        }
    }

    //刷新红点
    private void RefreshRedPoint()
    { }
}
