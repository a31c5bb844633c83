/*
 * Runs a popup for one matrix with three tabs whose ids are button index + 1, read as PMReform
 * values. Two panels take turns: _viewBusy is on screen and _viewFree waits off screen. A tab
 * switch fills the free panel, slides it in while the busy one slides out, and swaps the two
 * references when the tween ends. Tab buttons refuse selection while MoveTween plays. Events
 * re-run OnShow to redraw, and each panel's action button asks for confirmation, calls
 * ParticleMInfo, then opens the matching confirm dialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_ParticleMReform : Dialog
{
    private Image _pIcon;
    private Button[] _tabs;
    private TabBtnHelper _tabHelper;

    /// <summary>
    /// _viewBusy is the centered panel and _viewFree is the spare panel parked off screen;
    /// ChooseTab swaps them after each slide.
    /// </summary>
    private BottomViewItem _viewBusy;
    private BottomViewItem _viewFree;
    private P_ParticleM _info;

    /// <summary>
    /// Bounds for a panel's height and the fixed height around its attribute text;
    /// BottomViewItem.RefreshSize uses all three.
    /// </summary>
    private float _minSize;
    private float _maxSize;
    private float _diffSize;
    private int _leftPos = -670;
    private int _rightPos = 670;
    /// <summary>
    /// Public so BtnItem.CanBeSelect can block tab changes while a slide plays.
    /// </summary>
    public Tween MoveTween;
    private int _middlePos = 0;

    protected override void InitRef()
    {
        helpType = HelpType.ParticleMReform;
        _tabHelper = new TabBtnHelper();
        _pIcon = this.Find<Image>("OutSize/Equip/Img_icon");
        _tabs = new Button[3];
        for (int i = 0; i < _tabs.Length; i++)
        {
            // Buttons Button0 to Button2 are registered with ids 1 to 3, the same values
            // IndexToState gives, so the current tab id casts straight to PMReform.
            _tabs[i] = this.Find<Button>("OutSize/Equip/Btns/Button" + i);
            var btnHelper = _tabs[i].gameObject.AddBehaviour<BtnItem>();
            var state = IndexToState(i);
            btnHelper.Refresh(state, this);
            _tabHelper.RegistTabBtn(btnHelper, i + 1);
        }

        var obj = Find("OutSize/Root");
        _viewBusy = obj.Find("Inf_01").gameObject.AddBehaviour<BottomViewItem>();
        _viewFree = obj.Find("Inf_02").gameObject.AddBehaviour<BottomViewItem>();
        _tabHelper.OnTabSwitch += ChooseTab;

        _minSize = obj.Find<RectTransform>("Refer_min").rect.height;
        _maxSize = obj.Find<RectTransform>("Refer_max").rect.height;
        var attr = obj.Find<RectTransform>("Inf_01/Left/Scroll View/Viewport/Text_attr").rect.height;
        var root = obj.Find<RectTransform>("Inf_01").rect.height;
        // The panel height minus the text height gives the fixed part of the panel, for example
        // 400 - 150 = 250.
        _diffSize = root - attr;

        AddEvent<P_ParticleM>(EventCenter.Instance.ParticleMAttrChange, p =>
        {
            if (!IsShowing)
            {
                return;
            }

            // Redraws the same matrix on whatever tab is selected.
            PMReform state = (PMReform) _tabHelper.GetCurrentSpId();
            OnShow(_info, state);
        });
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, () =>
        {
            if (!IsShowing)
            {
                return;
            }

            PMReform state = (PMReform) _tabHelper.GetCurrentSpId();
            OnShow(_info, state);
        });
        AddEvent(EventCenter.Instance.ParticleMRefresh, () =>
        {
            if (!IsShowing)
            {
                return;
            }

            // If the matrix id can no longer be found, the dialog closes instead of redrawing it.
            // Otherwise it redraws on the Reform tab, whatever tab was selected.
            if (Singleton<ParticleMInfo>.Instance.GetParticleMById(_info.id, true) == null)
            {
                Close();
                return;
            }

            OnShow(_info, PMReform.Reform);
        });
        AddTimePassSecondEvent(ts =>
        {
            if (!IsShowing)
            {
                return;
            }

            // Only the centered panel ticks; the other panel gets the current time in its own
            // Refresh when it is filled.
            _viewBusy.RefreshTs(TimeManager.ServerTimestamp);
        });
    }

    /// <summary>
    /// The state is passed to _tabHelper.Finish as the tab id, so the tab shown depends on it; the
    /// default opens Reform.
    /// </summary>
    public void OnShow(P_ParticleM info, PMReform state = PMReform.Reform)
    {
        _info = info;
        _pIcon.sprite = Singleton<ParticleMInfo>.Instance.GetTransparentIcon(info.id);
        _tabHelper.Finish((int) state);
    }

    /// <summary>
    /// With no previous tab (-1) or the same tab, the centered panel is redrawn in place with no
    /// slide. Going from tab 1 to tab 3, the free panel is placed at x = 670, the busy panel moves
    /// to -670, and the free panel moves to 0 over 0.5 s.
    /// </summary>
    private void ChooseTab(int oldTab, int newTab)
    {
        if (oldTab == -1 || oldTab == newTab)
        {
            _viewBusy.Refresh(_info, (PMReform) newTab, _minSize, _maxSize, _diffSize);
        }
        else
        {
            _viewFree.Refresh(_info, (PMReform) newTab, _minSize, _maxSize, _diffSize);
            if (newTab > oldTab)
            {
                _viewFree.transform.localPosition = new Vector3(_rightPos, _viewFree.transform.localPosition.y, 0);
                _viewBusy.transform.DOLocalMoveX(_leftPos, 0.5f);
                MoveTween = _viewFree.transform.DOLocalMoveX(_middlePos, 0.5f).OnComplete(() =>
                {
                    // The swap waits for OnComplete, so during the slide _viewBusy still refers to
                    // the outgoing panel, and that panel gets the per-second ticks.
                    var temp = _viewFree;
                    _viewFree = _viewBusy;
                    _viewBusy = temp;
                });
            }
            else
            {
                // A move to a lower tab mirrors this: the new panel enters from -670 and the old
                // one leaves to +670.
                _viewFree.transform.localPosition = new Vector3(_leftPos, _viewFree.transform.localPosition.y, 0);
                _viewBusy.transform.DOLocalMoveX(_rightPos, 0.5f);
                MoveTween = _viewFree.transform.DOLocalMoveX(_middlePos, 0.5f).OnComplete(() =>
                {
                    var temp = _viewFree;
                    _viewFree = _viewBusy;
                    _viewBusy = temp;
                });
            }
        }
    }

    public PMReform IndexToState(int index)
    {
        return (PMReform) (index + 1);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Resets the tab selection, so the next OnShow starts without a previous tab to compare
        // against in ChooseTab.
        _tabHelper.ClearCurrentSpId();
    }

    /// <summary>
    /// A tab button that swaps its sprite between the selected and unselected art for its PMReform
    /// state, and refuses selection while the dialog's slide tween is playing.
    /// </summary>
    public class BtnItem : TabBtnBase
    {
        private Image _img;
        private PMReform _state;
        private _D_ParticleMReform _dia;

        public override void Awake()
        {
            base.Awake();
            _img = transform.GetComponent<Image>();
        }

        public void Refresh(PMReform state, _D_ParticleMReform dia)
        {
            _state = state;
            _dia = dia;
        }

        public override void Select()
        {
            base.Select();
            _img.sprite = Singleton<ParticleMInfo>.Instance.GetBtnSprite(_state, true);
        }

        public override void Unselect()
        {
            base.Unselect();

            _img.sprite = Singleton<ParticleMInfo>.Instance.GetBtnSprite(_state, false);
        }

        public override bool CanBeSelect()
        {
            if (_dia.MoveTween != null && _dia.MoveTween.IsPlaying())
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// One sliding panel: name, main and secondary attributes, decay countdown, cost and an action
    /// button for one PMReform state.
    /// </summary>
    public class BottomViewItem : JDBehaviour
    {
        private RectTransform _root;
        private ScrollRect _scroll;
        private Text _name;
        private Text _mainAttr;
        private Text _attr;
        private Text _txtTime;
        private Image _costIcon;
        private Text _costNum;
        private Text _costNote;
        private Button _reform;
        private Text _reformText;
        private P_Item _costItem;
        private P_ParticleM _info;

        public override void Awake()
        {
            base.Awake();
            _scroll = transform.Find<ScrollRect>("Left/Scroll View");
            _root = transform.GetComponent<RectTransform>();
            _name = transform.Find<Text>("Left/Text_name");
            _mainAttr = transform.Find<Text>("Left/Text_mainAttr");
            _attr = transform.Find<Text>("Left/Scroll View/Viewport/Text_attr");
            _txtTime = transform.Find<Text>("Left/Text_time");
            _costIcon = transform.Find<Image>("Right/Img_icon");
            _costNum = transform.Find<Text>("Right/Text_num");
            _costNote = transform.Find<Text>("Right/Layout/Text_note");
            _reform = transform.Find<Button>("Right/Layout/Btn");
            _reformText = transform.Find<Text>("Right/Layout/Btn/Text_btn");
        }

        /// <summary>
        /// The scroll resets to the top, and the attribute text is filled before RefreshSize so it
        /// measures the new text.
        /// </summary>
        public void Refresh(P_ParticleM info, PMReform state, float minSize, float maxSize, float diffSize)
        {
            _info = info;
            _scroll.verticalNormalizedPosition = 1f;
            RefreshAttrView(state);
            RefreshCostView(state);
            RefreshTs(TimeManager.ServerTimestamp);
            RefreshSize(minSize, maxSize, diffSize);
        }

        /// <summary>
        /// The text height is preferredHeight + 2, and the panel height is that plus diffSize,
        /// clamped. For example, 120 + 2 + 250 = 372, which stays 372 within a 300 to 500 range.
        /// The text keeps its full height, so text taller than a capped panel scrolls in the
        /// viewport.
        /// </summary>
        private void RefreshSize(float minSize, float maxSize, float diffSize)
        {
            var attr = _attr.preferredHeight + 2;
            var mainsize = (attr + diffSize);
            mainsize = Mathf.Clamp(mainsize, minSize, maxSize);
            _attr.rectTransform.sizeDelta = new Vector2(_attr.rectTransform.sizeDelta.x, _attr.preferredHeight + 2);
            _root.sizeDelta = new Vector2(_root.sizeDelta.x, mainsize);
        }

        private void RefreshAttrView(PMReform state)
        {
            _name.text = Singleton<ParticleMInfo>.Instance.GetParticleName(_info.itemid, _info.id);
            _name.color = _ColorConfig.GetQuaColor(
                Singleton<ParticleMInfo>.Instance.GetQuaMById(_info.itemid));
            _mainAttr.text = Singleton<ParticleMInfo>.Instance.GetMainAttrDesc(_info.id);
            // onlyone is true only on the Reform tab and is passed through to GetViceAttrDesc.
            var onlyone = state == PMReform.Reform;
            _attr.text = Singleton<ParticleMInfo>.Instance.GetViceAttrDesc(_info.id, onlyone);
            RefreshTs(TimeManager.ServerTimestamp);
        }

        private void RefreshCostView(PMReform state)
        {
            // The cost item depends only on the tab state.
            _costItem = Singleton<ParticleMInfo>.Instance.GetCostItemId(state);
            var item = ItemForShow.Create(_costItem.id, _costItem.count,
                -1);
            _costIcon.sprite = item.GetIcon();
            // Shows how many the bag holds; the amount needed appears in the note.
            _costNum.text = "x" + GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(_costItem.id));
            switch (state)
            {
                case PMReform.Upgrade:
                    // An already upgraded matrix is reported before the quality-5 check.
                    if (_info.IsUpgrade())
                    {
                        _reform.gameObject.SetActive(false);
                        _costNote.text = Lang.Get("已进阶完成");
                    }
                    else if (Singleton<ParticleMInfo>.Instance.GetQuaMById(_info.itemid) == 5)
                    {
                        _reform.gameObject.SetActive(false);
                        _costNote.text = Lang.Get("红色品质\n不可进阶");
                    }
                    else
                    {
                        _reform.gameObject.SetActive(true);
                        _reformText.text = Lang.Get("进阶");
                        _reform.interactable = true;
                        _reform.image.color = _ColorConfig.ButtonGolden;
                        _costNote.text =
                            Lang.Get("消耗{0} x{1}", item.GetName(), item.GetCount());
                    }

                    break;
                case PMReform.Reform:
                    _reform.gameObject.SetActive(true);
                    _reformText.text = Lang.Get("改造");
                    _costNote.text =
                        Lang.Get("消耗{0} x{1}", item.GetName(), item.GetCount());
                    break;
                case PMReform.Perpetuate:
                    // Only matrices of quality 5 (red) can be made permanent.
                    if (Singleton<ParticleMInfo>.Instance.GetQuaMById(_info.itemid) != 5)
                    {
                        _reform.gameObject.SetActive(false);
                        _costNote.text = Lang.Get("红色品质的矩阵\n才能永恒化");
                    }
                    else
                    {
                        if (_info.IsPermanent())
                        {
                            _reform.gameObject.SetActive(false);
                            _costNote.text = Lang.Get("已完成永恒化");
                        }
                        else
                        {
                            _reform.gameObject.SetActive(true);
                            _reformText.text = Lang.Get("永恒化");
                            _reform.interactable = true;
                            _reform.image.color = _ColorConfig.ButtonGolden;
                            _costNote.text =
                                Lang.Get("消耗{0} x{1}", item.GetName(), item.GetCount());
                        }
                    }

                    break;
            }

            // The handler captures this call's state and item, so one panel reused for different
            // tabs acts for the tab it last drew.
            _reform.onClick.SetListener(() =>
            {
                // The count is checked before any prompt, so a shortfall shows only an alert.
                if (!ItemHelper.IsCountEnough(_costItem.id, _costItem.count))
                {
                    Alert.Ok(Lang.Get("{0}不足{1}", item.GetName(), item.GetCount()));
                    return;
                }

                string note;
                switch (state)
                {
                    case PMReform.Upgrade:
                        note = Lang.Get("是否消耗<color={0}>{1}x{2}</color>进阶",
                            _ColorConfig.GetQuaColorText(item.GetQua()), item.GetName(),
                            GLobal.NumFormat(item.GetCount()));
                        Singleton<PromptInfo>.Instance.Notice(53, note, () =>
                        {
                            // The old matrix data is saved before the upgrade request, so the
                            // confirm dialog can show the data from before the upgrade next to
                            // _info.
                            var saveOldData = Singleton<ParticleMInfo>.Instance.GetOldTemp(_info);
                            Singleton<ParticleMInfo>.Instance.UpgradeParticleMQua(_info,
                                () => { OpenUpgradeConfirmDialog(saveOldData); });
                        });
                        break;
                    case PMReform.Reform:
                        note = Lang.Get("是否消耗<color={0}>{1}x{2}</color>改造",
                            _ColorConfig.GetQuaColorText(item.GetQua()), item.GetName(),
                            GLobal.NumFormat(item.GetCount()));
                        Singleton<PromptInfo>.Instance.Notice(54, note, () =>
                        {
                            // The callback gets the rolled reform data, and the confirm dialog
                            // lets the player keep the old attributes or replace them.
                            Singleton<ParticleMInfo>.Instance.ReformParticleMatrix(_info,
                                newData => { OpenReformConfirmDialog(newData); });
                        });
                        break;
                    case PMReform.Perpetuate:
                        note = Lang.Get("是否消耗<color={0}>{1}x{2}</color>永久化",
                            _ColorConfig.GetQuaColorText(item.GetQua()), item.GetName(),
                            GLobal.NumFormat(item.GetCount()));
                        Singleton<PromptInfo>.Instance.Notice(55, note,
                            () =>
                            {
                                Singleton<ParticleMInfo>.Instance.PerpetuateParticleM(_info,
                                    OpenPerpetuateConfirmDialog);
                            });
                        break;
                }
            });
        }

        void OpenReformConfirmDialog(P_ReformPar newData)
        {
            DialogManager.Show<_D_ParticleMReformConfirm>().OnShow(_info, newData);
        }

        void OpenUpgradeConfirmDialog(P_ParticleM oldData)
        {
            DialogManager.Show<_D_ParticleMUpgradeConfirm>().OnShow(oldData, _info);
        }

        void OpenPerpetuateConfirmDialog()
        {
            DialogManager.Show<_D_ParticleMPerpetuateConfirm>().OnShow(_info);
        }

        /// <summary>
        /// Remaining time is ts - nowTs, floored at 0: with ts 1000 the text shows 60 at now 940
        /// and 0 at now 1100. A permanent matrix shows no text. Returns early when no matrix has
        /// been bound yet.
        /// </summary>
        public void RefreshTs(long nowTs)
        {
            if (_info == null)
            {
                return;
            }

            var permanent = _info.IsPermanent();
            if (!permanent)
            {
                var ts = Mathf.Max(0, _info.ts - (int) nowTs);
                _txtTime.text = Lang.Get("<Color=#00ccffff>衰变：{0}</Color>", GLobal.TimeFormat3(ts));
            }
            else
            {
                _txtTime.text = string.Empty;
            }
        }
    }
}
