/*
 * Shows a captain that is not yet recruited: its name, description, how it unlocks, and a recruit
 * button that summons it. Refresh decides between two unlock paths. A free captain needs a player
 * level or enough medal patches, and any other captain always shows patch progress. Refresh then
 * syncs the button's highlight effect and whether it can be clicked. The captain id is stored on
 * every Refresh and read by the recruit click.
 */
using UnityEngine;
using UnityEngine.UI;

public class _CaptLockView : JDBehaviour
{
    #region cpt_lock
    Text _textUnlockPatchCount;
    Text _textUnlockFreeTips;
    Text _textUnlockPatchName;
    Slider _sliderUnlockPatchCount;
    GameObject _objUnlockPatchCount;
    Text _textCaptainName;
    Image _captainNameBg;
    Button _btnRecruit;
    Text _textCaptainDesc;//解锁信息


    int _cid;

    Canvas _canvasFrontPanel;

    public override void Awake()
    {
        _canvasFrontPanel = transform.Find<Canvas>("FrontPanel");

        _textUnlockFreeTips = transform.Find<JDText>("UnlockFreeTips");
        _textUnlockPatchCount = transform.Find<Text>("UnlockPatch/Slider/Text");
        _textUnlockPatchName = transform.Find<Text>("UnlockPatch/Text");
        _sliderUnlockPatchCount = transform.Find<Slider>("UnlockPatch/Slider");
        _objUnlockPatchCount = transform.Find("UnlockPatch").gameObject;

        _textCaptainName = transform.Find<Text>("FrontPanel/Lv_02/TextName");
        _captainNameBg = transform.Find<Image>("FrontPanel/Lv_02");

        _btnRecruit = transform.Find<Button>("IntroPanel/BtnRecruit");
        _textCaptainDesc = transform.Find<Text>("IntroPanel/Scroll View/Viewport/Text");
        

        // These parts of the intro panel are forced active at startup, whatever their state in the
        // prefab.
        transform.Find("IntroPanel").gameObject.SetActive(true);
        _btnRecruit.gameObject.SetActive(true);
        transform.Find("IntroPanel/Scroll View").gameObject.SetActive(true);

        _btnRecruit.onClick.AddListener(() =>
        {
            Singleton<CaptainInfo>.Instance.SummonCaptain(_cid);
        });
    }


    public void Refresh(int cid)
    {
        // The id is stored before the dialog check, so the recruit button targets this captain
        // even if the rest of the refresh is skipped.
        _cid = cid;
        if (!DialogManager.IsDialogShown<_D_Captain>())
            return;

        // The highlight effect is hidden first and shown again below only when recruiting is
        // possible through the free path. A non-free captain never shows it.
        GetBtnEffect(_btnRecruit, 1056).HideEffect(); 

        cfg_captain cfg = Cfg.Captain.GetCaptainData(cid);

        if (Cfg.Captain.IsCaptainFree(cid)) //免费
        {
            // For a free captain, the free-captain table maps its id to the player level needed.
            // hide is true once the player's level reaches that value.
            var needCaptainLv = Cfg.Captain.GetFreeCaptainData()[cid];
            bool hide = MainContext.GetModule<PlayerInfo>().Info.ulevel >= needCaptainLv;
            bool canUnlockByMedal = Singleton<CaptainInfo>.Instance.CanCaptUnlockMedal(cid);
            if (canUnlockByMedal)
            {
                _objUnlockPatchCount.SetActive(true);
                _textUnlockFreeTips.gameObject.SetActive(false);
                RefreshUnlockProgress();
            }
            else
            {
                _objUnlockPatchCount.SetActive(false);
            }

            // Reaching the level or having enough medals lights the button effect. Otherwise the
            // tip shows the required level.
            if (hide || canUnlockByMedal)
            {
                GetBtnEffect(_btnRecruit, 1056).ShowEffect(); 
                _textUnlockFreeTips.gameObject.SetActive(false);
            }
            else
            {
                _textUnlockFreeTips.gameObject.SetActive(true);
                _textUnlockFreeTips.text = Lang.Get("指挥官 Lv.{0} 即可招募", needCaptainLv);
            }
        }
        else
        {
            _objUnlockPatchCount.SetActive(true);
            _textUnlockFreeTips.gameObject.SetActive(false);
            RefreshUnlockProgress();
        }

        RefreshCaptName();
        _textCaptainDesc.text = cfg.description;
        RefreshRecruitInteractable();
    }

    void RefreshCaptName()
    {
        cfg_captain cfg = Cfg.Captain.GetCaptainData(_cid);
        _textCaptainName.text = Lang.Get(cfg.name);
        _captainNameBg.color = _ColorConfig.GetQuaColorHSV(1);
    }

    /// <summary>
    /// Patches held are capped at summons_count before display. With 7 held of 10 the text reads
    /// 7/10 and the slider is 0.7. With 15 held it shows 10/10, and the slider stops at 1.
    /// </summary>
    void RefreshUnlockProgress()
    {
        cfg_captain cfg = Cfg.Captain.GetCaptainData(_cid);

        long patch = MainContext.GetModule<BagInfo>().GetItemCount(cfg.summons_itemid);
        int maxProgress = cfg.summons_count;
        patch = patch > maxProgress ? maxProgress : patch;

        _textUnlockPatchName.text = Cfg.Item.GetItemName(Cfg.Captain.GetCaptainPatchId(_cid));

        // One color marks a complete count and another marks a shortfall.
        string colorHex16 = patch >= maxProgress ? "00ff66ff" : "ff0000";
        _textUnlockPatchCount.text = string.Format("<color=#{2}>{0}</color>/{1}", patch, maxProgress, colorHex16);
        _sliderUnlockPatchCount.normalizedValue = (patch / (float)maxProgress);
    }

    /// <summary>
    /// Recruiting is enabled either by medal unlock or, for a free captain, by reaching the
    /// configured level. Every other case disables it.
    /// </summary>
    void RefreshRecruitInteractable()
    {
        if (Singleton<CaptainInfo>.Instance.CanCaptUnlockMedal(_cid))
        {
            _btnRecruit.interactable = true;

        }
        else if (Cfg.Captain.IsCaptainFree(_cid))//免费
        {
            int needLv = Cfg.Captain.GetFreeCaptainData()[_cid];
            if (MainContext.GetModule<PlayerInfo>().Info.ulevel >= needLv)
            {
                _btnRecruit.interactable = true;
            }
            else
            {
                _btnRecruit.interactable = false;
            }

        }
        else
        {
            _btnRecruit.interactable = false;
        }
    }

    /// <summary>
    /// Reuses the effect already attached to the button under this tag, so repeated refreshes do
    /// not stack effects. A new one is created only when none is found.
    /// </summary>
    RectBarBtnEffect GetBtnEffect(Button btn, int iconTag)
    {
        RectBarBtnEffect effect = EffectManager.FindEffect<RectBarBtnEffect>(btn.transform, iconTag);
        if(effect == null)
        {
            effect = new RectBarBtnEffect(btn.transform, 12,iconTag);
        }
        return effect;
    }
    
    public void OnChangeCanvasSortingOrder(int zorder)
    {
        // Keeps the front panel 3 orders above the given value, so 10 becomes 13.
        _canvasFrontPanel.sortingOrder = zorder + 3;
    }

    
    #endregion
}
