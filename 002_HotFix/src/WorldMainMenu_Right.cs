/*
 * Drives a right-side world menu panel with a pirate button and a strategy button; the help button
 * is hidden at setup. Init must run first. It resolves the buttons under the given transform,
 * hides the pirate and help buttons, sets the strategy button's visibility, then subscribes to
 * events. After that, events keep the panel current. Entering the World scene re-queries pirate
 * info and shows the pirate button only if a VIP check passes. Level-up and remains updates
 * recheck the strategy button, and a push opcode hides the pirate effect.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WorldMainMenu_Right : JDBehaviour
{
    private Transform _transform;
    private Button _pirateBtn;
    private Button _helpBtn;

    private Text _helpPointCount;

    [Tooltip("战术大厅按钮")]
    Button _strategyBtn;

    private _World _myWorld;

    /// <summary>
    /// Must run before any listener fires, because every handler uses the buttons resolved here; t
    /// is the panel root that child paths are searched from.
    /// </summary>
    public void Init(Transform t, _World b)
    {
        _transform = t;
        _myWorld = b;
        _pirateBtn = _transform.Find<Button>("PirateButton");
        _helpBtn = _transform.Find<Button>("HelpButton");
        _helpBtn.gameObject.SetActive(false);
        _strategyBtn = _transform.Find<Button>("Strategy");

        _helpPointCount = _transform.FindText("HelpButton/Image/Text");
        _pirateBtn.gameObject.SetActive(false);

        // Runs before the listeners are attached, so the strategy button starts in the right state
        // even if no level-up or remains event ever arrives.
        CheckStrategyBtn();

        InitListener();
    }

    void InitListener()
    {
        _pirateBtn.onClick.SetListener(OnClickPirateBtn);
        _strategyBtn.onClick.AddListener(() => {
            DialogManager.Show<_D_RemainsOverView>().OnShow(0);
        });
        // The effect check runs on every scene switch, not only on entering World, so the effect
        // is re-shown whenever KillPirateInfo status is 1.
        EventCenter.Instance.SceneSwitch.AddListener((from, to) => {
            if (to == "World")
            {
                Uinfo.Instance.MapSearch.GetPirateInfo(null, 1);


                _pirateBtn.gameObject.SetActive(Singleton<VipShopInfo>.Instance.IsFuncStart(ItemId.AutoKillPriate));    //Vip开启打击海盗
            }
            if (Singleton<KillPirateInfo>.Instance.GetStatus() == 1)
                AddEffectToBtn();
        });
        EventCenter.Instance.GetNewFunc.AddListener((int id) => {
            if (id == ItemId.AutoKillPriate)
            {
                CheckPirateButton();
            }
        });
        EventCenter.Instance.Push.AddListener((id, data) => {
            if (id == OpcodePush.PUSH_CIRCLERUINS_END)
            {
                RemoveEffect(_pirateBtn);
            }
        });
        EventCenter.Instance.PlayerLvUp.AddListener(CheckStrategyBtn);
        EventCenter.Instance.RemainsUpdate.AddListener(CheckStrategyBtn);
    }

    public void CheckPirateButton()
    {
        _pirateBtn.gameObject.SetActive(Singleton<VipShopInfo>.Instance.IsFuncStart(ItemId.AutoKillPriate));
    }

    void CheckStrategyBtn()
    {
        if(Singleton<PlayerInfo>.Instance.Info == null)
        {
            return;
        }
        //剩余物资战术大厅功能 自身开启(45级)条件 or 该功能使用物资不为0
        bool playerLevCondition = Singleton<PlayerInfo>.Instance.Info.ulevel >= 45;
        bool remainConditon = Singleton<RemainsInfo>.Instance.ExitUseRemainInStrategy();
        _strategyBtn.gameObject.SetActive(playerLevCondition || remainConditon);
        
    }

    void OnClickPirateBtn()
    {
        AudioManager.Instace.PlaySound(AudioType._2d, SoundDefines.clickMenu, 1f);
        // Blocks only when today's kill count has reached the limit for the current VIP shop level
        // and status is not 2; with status 2 the dialog opens even past the limit.
        if (Singleton<KillPirateInfo>.Instance.GetTodayKillCount() >= Cfg.Vip.GetAutoKillPirateCount(Uinfo.Instance.VipShop.GetShopInfo().shop_level) && Singleton<KillPirateInfo>.Instance.GetStatus() != 2)
        {

            Alert.Ok(Lang.Get("今日可挂机攻打海盗次数已达上限，提升VIP等级增加次数。"));
            return;
        }

        DialogManager.Show<_D_KillPirate>().OnShow();
    }
    
    void OnClickBaseBtn()
    {
        AudioManager.Instace.PlaySound(AudioType._2d, SoundDefines.clickMenu, 1f);
        MessageManager.Show(Lang.Get("跳转至玩家基地"));
        _myWorld.JumpToBase();
    }
    
    
    private const string _effectName = "QuickEffect";
    private const string path = "PFB_Eff_piratebutton_02";

    public void AddEffectToBtn()
    {
        // Looking up the child by name means later calls reuse the first instantiated effect
        // instead of stacking copies.
        Transform trans = _pirateBtn.transform.Find(_effectName);
        if (trans != null)
        {
            trans.gameObject.SetActive(true);
        }
        else
        {
            GameObject _effect = GameObject.Instantiate(JDResources.Load<GameObject>(path));
            _effect.name = _effectName;
            // The layer is copied to every child so the whole effect renders on its root's layer.
            _effect.layer = 11;
            var transs = _effect.GetComponentsInChildren<Transform>();
            foreach (Transform t in transs)
            {
                t.gameObject.layer = _effect.layer;
            }
            _effect.AddComponent<EffectOrderUtil>();
            _effect.transform.SetParent(_pirateBtn.transform);
            _effect.transform.localPosition = Vector3.zero;
            _effect.transform.localScale = Vector3.one;
            _effect.SetActive(true);
        }
    }

    private void RemoveEffect(Button btn)
    {
        Transform trans = btn.transform.Find(_effectName);
        if (trans != null)
        {
            trans.gameObject.SetActive(false);
        }
    }

    
}
