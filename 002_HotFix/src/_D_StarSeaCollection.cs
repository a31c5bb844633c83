/*
 * Drives the star-sea exploration screen. It builds the star map for the current region id from
 * the hierarchy and shows particle and free-draw counts. Single draws, multi draws and node jumps
 * go through the StarSeaCollectionInfo singleton. Draw callbacks store the returned rewards and
 * start a coroutine that walks the marker effect over the returned nodes before showing them. That
 * coroutine handle is shared state: OnShow, RefreshStarMap, the jump button and CollectTenTimes
 * check or stop it. Region 7 needs a chosen sect first, so several entry points open sect
 * selection instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class _D_StarSeaCollection : Dialog
{
    private Button _collectOnceButton;

    private Button _collectAllButton;

    private Button _openChipPageButton;

    private Text _costText;

    private Text _tenTimesCostText;

    private Text _particleNumText;

    private Button _goToGiftPage;

    /// <summary>
    /// Point buttons of the active star in child order; index i holds node i+1.
    /// </summary>
    private List<Button> _starPointList;

    /// <summary>
    /// Line objects of the active star; RefreshPoints shows the one at index i-2 once node i is
    /// reached.
    /// </summary>
    private List<GameObject> _lineList;

    /// <summary>
    /// Glow effects, one per point index, reparented under the points on every star map rebuild.
    /// </summary>
    private List<GameObject> _effectList;

    private Text _refreshTime;

    /// <summary>
    /// Single marker effect for the current node; AddStageEffect moves it between points.
    /// </summary>
    private GameObject _effect;

    private Text _freeTimeText;

    private GameObject _costObj;

    private JDText _textTodayGet;

    private Button _btnTodayTips;

    private Button _btnTodayChange;

    /// <summary>
    /// Free draw limit for the current region, re-read from config in RefreshCostText and Collect.
    /// </summary>
    private int _maxFreeTime;

    /// <summary>
    /// Handle of the running ShowAnim coroutine, null when idle, and checked as the
    /// animation-in-progress flag.
    /// </summary>
    private Coroutine _drawTenTimesFunc;

    /// <summary>
    /// Particles per draw; Collect and RefreshCostText also use a literal 10 for the same amount,
    /// so the two must match.
    /// </summary>
    private const int CostOnce = 10;

    /// <summary>
    /// Rewards from the last draw callback, kept until ShowRewards displays and clears them.
    /// </summary>
    private List<P_FleetChipInfo> _rewards;

    private Sprite _currentPointImage;

    private Sprite _otherPointImage;

    private Button _shipAniButton;

    private Button _playAniButton;

    /// <summary>
    /// True plays the node walk for multi draws; false jumps straight to the result.
    /// </summary>
    private bool _playAni;

    private Text _collectAllText;

    private Button _jumpButton;

    private JDText _jumpNumText;

    private _StarSeaTodayGet _todayGetTips;

    protected override void InitRef()
    {
        this._effect = Instantiate<GameObject>(JDResources.Load<GameObject>("pfb_ArmedStages_prompt"));
        this._effect.SetActive(true);
        this._effect.name = "Effect1";
        this._effectList = new List<GameObject>();
        // Six glow effects are made up front; RefreshStarMap indexes them by point index, so each
        // star's Point container is expected to hold at most six children.
        for (int i = 0; i < 6; i++)
        {
            GameObject glowEffect = Instantiate<GameObject>(JDResources.Load<GameObject>("pfb_ArmedStages_glow"));
            glowEffect.name = "Effect2";
            glowEffect.gameObject.SetActive(false);
            this._effectList.Add(glowEffect);
        }

        this._currentPointImage = JDResources.Load<Sprite>("Icon/img_1209");
        this._otherPointImage = JDResources.Load<Sprite>("Icon/img_754");
        this._collectOnceButton = this.transform.Find<Button>("Tab/Btns/BtnOnce");
        this._collectAllButton = this.transform.Find<Button>("Tab/Btns/BtnAll");
        this._openChipPageButton = this.transform.Find<Button>("CloseBtn/ButtonChip");
        this._goToGiftPage = this.transform.Find<Button>("Tab/Inf/Button");
        this._particleNumText = this.transform.Find<Text>("Tab/Inf/Text_num");
        this._costText = this.transform.Find<Text>("Tab/Btns/BtnOnce/Cost/Text_num");
        this._freeTimeText = this.transform.Find<Text>("Tab/Btns/BtnOnce/freeText");
        this._refreshTime = this.transform.Find<Text>("Tab/Text_tip");
        this._costObj = this.transform.Find("Tab/Btns/BtnOnce/Cost").gameObject;
        this._tenTimesCostText = this.transform.Find<Text>("Tab/Btns/BtnAll/Cost/Text_num");
        this._shipAniButton = this._collectAllButton.transform.Find<Button>("skipAni/Btn_enable");
        this._playAniButton = this._collectAllButton.transform.Find<Button>("skipAni/Btn_disenable");
        this._collectAllText = this._collectAllButton.transform.Find<Text>("Btn_text");
        this._jumpButton = this.transform.Find<Button>("ButtonJump");
        this._jumpNumText = this._jumpButton.transform.Find<JDText>("TextCount");
        this._todayGetTips = this.transform.Find("Tips").gameObject.AddBehaviour<_StarSeaTodayGet>();
        this._textTodayGet = this.transform.Find<JDText>("Text/TextTodayGet");
        this._btnTodayTips = this.transform.Find<Button>("Text/ButtonTodayTips");
        this._btnTodayChange = this.transform.Find<Button>("Text/ButtonTodayChange");
        // Playback starts enabled, which shows the skip button and hides the play button.
        this.SwitchAniPlay(true);
        this._collectOnceButton.onClick.AddListener(() => this.Collect(0));
        this._collectAllButton.onClick.AddListener(() => this.Collect(1));
        this._openChipPageButton.onClick.AddListener(this.OpenChipsPage);
        this._goToGiftPage.onClick.AddListener(this.Go2GiftPage);
        this._shipAniButton.onClick.AddListener(delegate { this.SwitchAniPlay(false); });
        this._playAniButton.onClick.AddListener(delegate { this.SwitchAniPlay(true); });
        this._jumpButton.onClick.AddListener(delegate
        {
            // Jumps are ignored while a draw animation is still walking the marker.
            if (this._drawTenTimesFunc != null)
            {
                return;
            }

            // cur_node is 1-based, so a value equal to the point count means the last node is
            // already current.
            if (Singleton<StarSeaCollectionInfo>.Instance.GetInfo().cur_node >= this._starPointList.Count)
            {
                Alert.Ok(Lang.Get("当前已到达最后的探索点，无法跃迁。"));
                return;
            }

            ItemForShow item = ItemForShow.Create(30012, 1);
            string itemInf = item.GetName() + "x1";
            _AlertYesNo dlg = Alert.YesNo(string.Format(Lang.Get("消耗{0}可直接前往下一个探索点。是否确认并跃迁？"), itemInf));
            dlg.SetYesCallback(() =>
            {
                dlg.Close();
                // The callback gets the new node; OnShow refreshes counts and positions, then
                // points and jump stock are refreshed for that node.
                Singleton<StarSeaCollectionInfo>.Instance.StarJump(delegate(int node)
                {
                    this.OnShow();
                    this.RefreshPoints(node);
                    this.RefreshJumpButton();
                });
            });
        });
        this._btnTodayTips.onClick.AddListener(delegate
        {
            // Region 7 without a chosen sect opens sect selection, because the tips panel parses
            // choose_sect.
            if (Singleton<StarSeaCollectionInfo>.Instance.GetInfo().rid == 7 &&
                string.IsNullOrEmpty(Singleton<StarSeaCollectionInfo>.Instance.GetInfo().choose_sect))
            {
                DialogManager.Show<_D_Top_SelectExploreSect>().OnShow();
                return;
            }

            this._todayGetTips.Show(this.transform.GetComponent<Canvas>());
        });
        this._btnTodayChange.onClick.AddListener(delegate
        {
            DialogManager.Show<_D_Top_SelectExploreSect>().OnShow();
        });
        // Builds the map once at creation; later rebuilds come from the RefreshStarSea event.
        this.RefreshStarMap();
        // Per-second tick that keeps the free-draw countdown current.
        TimeManager.Instance.TimePassSecond += this.RefreshTime;

        // The map is always rebuilt, but counts and points are refreshed only while the dialog is
        // showing.
        this.AddEvent(EventCenter.Instance.RefreshStarSea, delegate
        {
            this.RefreshStarMap();
            if (this.IsShowing)
            {
                this.OnShow();
            }
        });
        this.AddEvent(EventCenter.Instance.RefreshStarSeaParticleNum, delegate
        {
            this.RefreshParticleNum(Singleton<StarSeaCollectionInfo>.Instance.GetInfo().particle_num);
            this.RefreshCostText();
        });
        this.AddEvent(EventCenter.Instance.UpdateStarSeaSectChipOutput, this.RefreshTodayOutput);
    }

    private void SwitchAniPlay(bool play)
    {
        this._playAni = play;
        this._shipAniButton.gameObject.SetActive(play);
        this._playAniButton.gameObject.SetActive(!play);
    }

    private void RefreshTime(long time)
    {
        // Skips the update only when both the dialog object and the countdown text are inactive.
        if (!this.gameObject.activeSelf && !this._refreshTime.gameObject.activeSelf) return;
        // Seconds left until refresh_ts, narrowed to int and not clamped, so a passed timestamp
        // gives a negative value.
        int leftT = (int)(Singleton<StarSeaCollectionInfo>.Instance.GetInfo().refresh_ts - TimeManager.ServerTimestamp);
        this._refreshTime.text = Lang.Get("{0}后获得免费探索次数", GlobalUtils.UseTimeFormat(leftT));
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        this.helpType = HelpType.StarSeaCollection;
    }

    public void OnShow()
    {
        // Cancels a walk in flight so its later steps cannot overwrite the refreshed state.
        if (this._drawTenTimesFunc != null)
        {
            _Scheduler.Instance.Stop(this._drawTenTimesFunc);
            this._drawTenTimesFunc = null;
        }

        P_StarSeaCollectionInfo info = Singleton<StarSeaCollectionInfo>.Instance.GetInfo();
        this.RefreshParticleNum(info.particle_num);
        this.RefreshCostText();
        // Re-enables the collect buttons that a stopped walk would otherwise leave disabled.
        this.SetCollectButtons(true);
        this.RefreshPoints(info.cur_node);
        this.RefreshTime(0);
        this.RefreshJumpButton();
        this.RefreshTodayOutput();
        this._todayGetTips.Close();
        int rid = Singleton<StarSeaCollectionInfo>.Instance.GetInfo().rid;
        string sect = Singleton<StarSeaCollectionInfo>.Instance.GetInfo().choose_sect;
        // The sect selection dialog opens on top as soon as region 7 is shown without a choice.
        if (rid == 7 && string.IsNullOrEmpty(sect))
        {
            DialogManager.Show<_D_Top_SelectExploreSect>().OnShow();
        }
    }

    private void RefreshStarMap()
    {
        if (this._drawTenTimesFunc != null)
        {
            _Scheduler.Instance.Stop(this._drawTenTimesFunc);
            this._drawTenTimesFunc = null;
        }

        // Rewards still pending from an interrupted walk are shown before the map is rebuilt.
        if (this._rewards != null)
        {
            this.ShowRewards();
        }

        P_StarSeaCollectionInfo info = Singleton<StarSeaCollectionInfo>.Instance.GetInfo();
        Transform mainRoot = this.transform.Find("Main");
        // Stars are found by the name "0" + j, so they are expected to be named 01, 02 and so on;
        // only the one matching rid stays active.
        for (int j = 1; j <= mainRoot.childCount; j++)
        {
            Transform star = this.transform.Find("Main/0" + j);
            if (j == info.rid)
            {
                star.gameObject.SetActive(true);
                if (this._starPointList == null)
                {
                    this._starPointList = new List<Button>();
                }
                else
                {
                    this._starPointList.Clear();
                }

                Transform pointT = star.Find("Point");
                for (int k = 0; k < pointT.childCount; k++)
                {
                    Button pointbtn = pointT.GetChild(k).GetComponent<Button>();
                    this._starPointList.Add(pointbtn);
                    // Glow effect k follows point k so RefreshPoints can switch it by node index.
                    this._effectList[k].transform.SetParent(pointbtn.transform);
                    this._effectList[k].transform.localPosition = Vector3.zero;
                    this._effectList[k].transform.localScale = Vector3.one;
                    //固定特效在节点下
                    int tempNode = k + 1;
                    // A C# for loop shares one k across iterations, so the copy in tempNode gives
                    // each button its own 1-based node id.
                    pointbtn.onClick.AddListener(delegate { this.OpenPreviewPage(tempNode); });
                }

                Transform lineT = star.Find("Line");
                if (this._lineList == null)
                {
                    this._lineList = new List<GameObject>();
                }
                else
                {
                    this._lineList.Clear();
                }

                for (int l = 0; l < lineT.childCount; l++)
                {
                    this._lineList.Add(lineT.GetChild(l).gameObject);
                }
            }
            else
            {
                star.gameObject.SetActive(false);
            }
        }
    }

    private void RefreshParticleNum(int num)
    {
        this._particleNumText.text = string.Format("x{0}", num);
    }

    private void RefreshCostText()
    {
        P_StarSeaCollectionInfo info = Singleton<StarSeaCollectionInfo>.Instance.GetInfo();
        this._maxFreeTime = Cfg.SeaStarCollection.GetSelectFreeCount(info.rid);
        // While free draws remain, the single button turns green and shows the free count;
        // otherwise it turns orange and shows the fixed cost.
        if (info.free_times < this._maxFreeTime)
        {
            this._collectOnceButton.GetComponent<Image>().color = new Color(0, 1.0f, 0);
            this._freeTimeText.text = Lang.Get("剩余免费次数:{0}", this._maxFreeTime - info.free_times);
        }
        else
        {
            this._collectOnceButton.GetComponent<Image>().color = new Color(1.0f, 0.67f, 0);
            this._costText.text = string.Format("x{0}", CostOnce);
        }

        //最多探索次数
        int maxExploreTimes = Math.Min(info.particle_num / 10 + this._maxFreeTime - info.free_times, 10);
        // Draw count is affordable paid draws plus remaining free ones, capped at 10: 35
        // particles, limit 2, 1 used gives min(3 + 1, 10) = 4. The label never shows less than 1.
        this._collectAllText.text = Lang.Get("探索{0}次", Math.Max(1, maxExploreTimes));
        //消耗货币数
        int costCount = CostOnce *
                        Math.Max(info.free_times < this._maxFreeTime ? 0 : 1, maxExploreTimes - Math.Max(0, this._maxFreeTime - info.free_times));
        // Only draws beyond the free ones cost particles: with the numbers above, 10 × max(0, 4 −
        // 1) = 30. With no free draws and 5 particles the count is 0, but the floor of 1 still
        // shows a cost of 10.
        this._tenTimesCostText.text = string.Format("x{0}", costCount);
        // The cost badge and countdown appear only once free draws are used up; the free count
        // text shows otherwise.
        this._costObj.gameObject.SetActive(info.free_times >= this._maxFreeTime);
        this._freeTimeText.gameObject.SetActive(info.free_times < this._maxFreeTime);
        this._refreshTime.gameObject.SetActive(info.free_times >= this._maxFreeTime);
    }

    private void RefreshPoints(int currentNode)
    {
        /*探索点索引*/
        for (int i = 1; i <= this._starPointList.Count; i++)
        {
            if (i <= currentNode)
            {
                if (i == currentNode)
                {
                    //当前节点
                    this.AddStageEffect(this._starPointList[i - 1].transform);
                    this._starPointList[i - 1].GetComponent<Image>().sprite = this._currentPointImage;
                }
                else
                {
                    this._starPointList[i - 1].GetComponent<Image>().sprite = this._otherPointImage;
                }

                this._effectList[i - 1].gameObject.SetActive(true);
            }
            else
            {
                this._effectList[i - 1].gameObject.SetActive(false);
                this._starPointList[i - 1].GetComponent<Image>().sprite = this._otherPointImage;
            }

            // The line at index i-2 is shown only once node i is reached, so the Line container
            // needs at least one child fewer than the points.
            if (i >= 2 && i - 2 < this._starPointList.Count)
            {
                this._lineList[i - 2].gameObject.SetActive(i <= currentNode);
            }
        }
    }

    private void RefreshJumpButton()
    {
        // The button is clickable only with at least one item, and the stock shows green or red
        // against the one item a jump costs.
        long haveCount = Singleton<BagInfo>.Instance.GetItemCount(30012);
        bool haveJump = haveCount > 0;
        this._jumpButton.interactable = haveJump;
        if (haveJump)
        {
            this._jumpNumText.text = string.Format("<Color=#00ff33>{0}</Color>/1", haveCount);
        }
        else
        {
            this._jumpNumText.text = string.Format("<Color=#ff3333>{0}</Color>/1", haveCount);
        }
    }

    private void RefreshTodayOutput()
    {
        int rid = Singleton<StarSeaCollectionInfo>.Instance.GetInfo().rid;
        string sect = Singleton<StarSeaCollectionInfo>.Instance.GetInfo().choose_sect;
        // Other regions take their sects from the config pool, sorted by id descending; the pool
        // must hold at least two entries because indices 0 and 1 are read.
        if (rid != 7)
        {
            List<P_Item> list = Cfg.SeaStarCollection.GetPoolInfoByrid(rid).sect_pool.ParseItem().ToList<P_Item>();
            list.Sort((P_Item a, P_Item b) => b.id.CompareTo(a.id));
            this._textTodayGet.text = Lang.Get("今日探索:{0},{1}", Cfg.CaptSect.GetSectNameBySectId(list[0].id), Cfg.CaptSect.GetSectNameBySectId(list[1].id));
            // The change button is offered only for region 7.
            this._btnTodayChange.gameObject.SetActive(false);
        }
        else if (!string.IsNullOrEmpty(sect))
        {
            // Region 7 reads the player's comma-separated sect ids; int.Parse throws on a
            // non-numeric entry, and at least two ids are read.
            List<int> sectIds = sect.Split(',', StringSplitOptions.None).Select(int.Parse).ToList<int>();
            sectIds.Sort((int a, int b) => b.CompareTo(a));
            this._textTodayGet.text = Lang.Get("今日探索:{0},{1}", Cfg.CaptSect.GetSectNameBySectId(sectIds[0]), Cfg.CaptSect.GetSectNameBySectId(sectIds[1]));
            this._btnTodayChange.gameObject.SetActive(true);
        }
        else
        {
            // No sect chosen yet, so a placeholder is shown and the change button lets the player
            // pick one.
            this._textTodayGet.text = Lang.Get("今日探索:{0}", "?");
            this._btnTodayChange.gameObject.SetActive(true);
        }
    }

    private void OpenPreviewPage(int starId)
    {
        // starId is the 1-based node id bound in RefreshStarMap.
        if (Singleton<StarSeaCollectionInfo>.Instance.GetInfo().rid == 7 && string.IsNullOrEmpty(Singleton<StarSeaCollectionInfo>.Instance.GetInfo().choose_sect))
        {
            DialogManager.Show<_D_Top_SelectExploreSect>().OnShow();
            return;
        }

        DialogManager.Show<_D_PreviewChipsPage>().OnShow(starId);
    }

    private void Go2GiftPage()
    {
        DialogManager.Show<_D_QuickGetProp>().OnShowDrawing(ItemId.StarSeaParticle, Singleton<StarSeaCollectionInfo>.Instance.GetInfo().particle_num, default);
    }

    private void Collect(int type)
    {
        P_StarSeaCollectionInfo info = Singleton<StarSeaCollectionInfo>.Instance.GetInfo();
        if (info.rid == 7 && string.IsNullOrEmpty(Singleton<StarSeaCollectionInfo>.Instance.GetInfo().choose_sect))
        {
            DialogManager.Show<_D_Top_SelectExploreSect>().OnShow();
            return;
        }

        this._maxFreeTime = Cfg.SeaStarCollection.GetSelectFreeCount(info.rid);
        // A draw is refused only when free draws are used up and fewer than one draw's worth of
        // particles remain.
        if (info.particle_num < 10 && info.free_times >= this._maxFreeTime)
        {
            MessageManager.Show(Lang.Get("原初粒子数量不足!"));
            return;
        }

        // type 0 is the single draw and 1 the multi draw.
        if (type == 0)
        {
            Singleton<StarSeaCollectionInfo>.Instance.CollectOnce(delegate(int[] star, List<P_FleetChipInfo> reward)
            {
                // Rewards are stored before the walk starts, because both the skip path and the
                // end of ShowAnim display them through ShowRewards.
                this._rewards = reward;
                this.CollectTenTimes(star);
                this.RefreshCostText();
                this.RefreshParticleNum(Singleton<StarSeaCollectionInfo>.Instance.GetInfo().particle_num);
            });
        }
        else
        {
            Singleton<StarSeaCollectionInfo>.Instance.CollectAll(delegate(int[] star, List<P_FleetChipInfo> reward)
            {
                this._rewards = reward;
                this.CollectTenTimes(star);
                this.RefreshCostText();
                this.RefreshParticleNum(Singleton<StarSeaCollectionInfo>.Instance.GetInfo().particle_num);
            });
        }
    }

    private void ShowRewards()
    {
        DialogManager.Show<_D_ShowRewards>().OnShowFleetChip(this._rewards);
        // Clearing the field stops RefreshStarMap from showing the same rewards a second time.
        this._rewards = null;
    }

    private void AddStageEffect(Transform root)
    {
        // Reparenting with zero local position and unit scale centres the single marker on the
        // node.
        this._effect.transform.SetParent(root);
        this._effect.transform.localScale = Vector3.one;
        this._effect.transform.localPosition = Vector3.zero;
    }

    private void OpenChipsPage()
    {
        DialogManager.Show<_D_ChipGradeUp>().OnShow();
    }

    private void CollectTenTimes(int[] posList)
    {
        if (this._drawTenTimesFunc != null)
        {
            // Stops a previous walk so two coroutines never move the marker at once.
            _Scheduler.Instance.Stop(this._drawTenTimesFunc);
        }

        // Skipping applies only to multi-node results. A single result always animates, while a
        // skipped multi draw jumps to the last node and shows rewards at once.
        if (!this._playAni && posList.Length > 1)
        {
            this.RefreshPoints(posList[posList.Length - 1]);
            this.ShowRewards();
            return;
        }

        // The buttons stay disabled until ShowAnim re-enables them at its end.
        this.SetCollectButtons(false);
        this._drawTenTimesFunc = _Scheduler.Instance.StartCoroutine(this.ShowAnim(posList));
    }

    private IEnumerator<WaitForSeconds> ShowAnim(int[] posList)
    {
        // The walk starts from the node held in the info. Each step takes about 0.6 s, so ten
        // steps plus the final 0.2 s pause last about 6.2 s.
        int lastPos = Singleton<StarSeaCollectionInfo>.Instance.GetInfo().cur_node;
        for (int i = 0; i < posList.Length; i++)
        {
            if (lastPos == posList[i])
            {
                //出现在原节点上
                this._effect.gameObject.SetActive(false);
                // The marker blinks off for 0.3 s so a repeat result on the same node is still
                // visible.
                yield return new WaitForSeconds(0.3f);
                this._effect.gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
            }
            else
            {
                int newPos = posList[i];
                yield return new WaitForSeconds(0.3f);
                this._effect.gameObject.SetActive(true);
                lastPos = newPos;
                // RefreshPoints moves the marker and lights nodes up to the new one.
                this.RefreshPoints(newPos);
                yield return new WaitForSeconds(0.3f);
            }
        }

        yield return new WaitForSeconds(0.2f);
        // Rewards appear after the last step; the handle is cleared before the buttons return, so
        // jumps are accepted again.
        this.ShowRewards();
        this._drawTenTimesFunc = null;
        this.SetCollectButtons(true);
    }

    private void SetCollectButtons(bool active)
    {
        // The animation toggles are locked together with the draw buttons.
        this._playAniButton.interactable = active;
        this._shipAniButton.interactable = active;
        this._collectAllButton.interactable = active;
        this._collectOnceButton.interactable = active;
    }
}
