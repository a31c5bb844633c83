/*
 * Full-screen dialog showing recommended fleet lineups for each sect. Eight menu buttons pick sect
 * types 1 to 8, and the left and right fleet buttons page through the lineups SectStrategyInfo has
 * loaded for that sect. ShowSect loads the lineups for a sect and an optional captain id. Only
 * when the result is non-empty does it commit _showType and _cid, redraw the captain panel and
 * move to the requested page through ChangeFleetPageInfo. That method clamps the page, refreshes
 * the arrows and the menu highlight, then calls RefreshView to fill six ship slots and up to three
 * sect labels. CheckSectOpen hides the menu buttons of sects with no owned listed captain, and it
 * reruns on captain unlocks and on certain tech completions.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_SectStrategy : Dialog
{
    private Text _txtDesc;
    private Button[] _btnList;
    private Button _btnLeft;
    private Button _btnRight;
    private Sprite _imgSelect;
    private Sprite _imgNormal;
    private RectTransform _content;
    /// <summary>
    /// Horizontal step, in local units, that the menu content moves on each arrow click.
    /// </summary>
    private const int CardWeight = 128;
    /// <summary>
    /// Six ship slots, 0 to 2 under Inf_01 and 3 to 5 under Inf_02. RefreshView fills them from
    /// ship_info entries with seq 1 to 6.
    /// </summary>
    private _sectShipItem[] _sectInfos;
    /// <summary>
    /// Current sect type, counted from 1. Menu button i is highlighted when i equals _showType - 1.
    /// </summary>
    private int _showType;
    /// <summary>
    /// Current lineup page, counted from 1. ChangeFleetPageInfo keeps it between 1 and the number
    /// of loaded lineups.
    /// </summary>
    private int _page;
    private int _teamId;
    /// <summary>
    /// Captain filter used when loading lineups. A value of 0 means no captain is chosen, and the
    /// panel then shows the select prompt.
    /// </summary>
    private int _cid = 0;

    private Button _btnChangeFleetLeft;
    private Button _btnChangeFleetRight;
    private Button _screenCaptainButton;
    private Button _changeCaptainButton;
    private Button _selectCaptainButton;
    private GameObject _defaultText;
    private GameObject _screenCaptain;
    private Image _screenCaptainIcon;
    private Image _screenCaptainQua;
    private GameObject _screenCaptainHaveFlag;
    private Text _screenCaptainNameText;
    private Text[] _fleetSectLabelsText;
    private GameObject[] _fleetSectLabels;


    protected override void InitRef()
    {
        _txtDesc = transform.Find<JDText>("Main_01/Text/TextDesc");
        _btnList = new Button[]
        {
            transform.Find<Button>("Main_01/Menu/Scroll View/Viewport/Content/Button01"),
            transform.Find<Button>("Main_01/Menu/Scroll View/Viewport/Content/Button02"),
            transform.Find<Button>("Main_01/Menu/Scroll View/Viewport/Content/Button03"),
            transform.Find<Button>("Main_01/Menu/Scroll View/Viewport/Content/Button04"),
            transform.Find<Button>("Main_01/Menu/Scroll View/Viewport/Content/Button05"),
            transform.Find<Button>("Main_01/Menu/Scroll View/Viewport/Content/Button06"),
            transform.Find<Button>("Main_01/Menu/Scroll View/Viewport/Content/Button07"),
            transform.Find<Button>("Main_01/Menu/Scroll View/Viewport/Content/Button08"),
        };
        _sectInfos = new _sectShipItem[]
        {
            new _sectShipItem(transform.Find("Main_01/Inf_01/01")),
            new _sectShipItem(transform.Find("Main_01/Inf_01/02")),
            new _sectShipItem(transform.Find("Main_01/Inf_01/03")),
            new _sectShipItem(transform.Find("Main_01/Inf_02/04")),
            new _sectShipItem(transform.Find("Main_01/Inf_02/05")),
            new _sectShipItem(transform.Find("Main_01/Inf_02/06")),
        };

        _fleetSectLabels = new GameObject[]{
            transform.Find("Main_01/Text/01").gameObject,
            transform.Find("Main_01/Text/02").gameObject,
            transform.Find("Main_01/Text/03").gameObject
            };
        // The label objects and their Text components share index order, so index k in both arrays
        // refers to the same label.
        _fleetSectLabelsText = new Text[]{
            transform.Find<Text>("Main_01/Text/01/Text"),
            transform.Find<Text>("Main_01/Text/02/Text"),
            transform.Find<Text>("Main_01/Text/03/Text")
            };
        _btnLeft = transform.Find<Button>("Main_01/Menu/ButtonLeft");
        _btnRight = transform.Find<Button>("Main_01/Menu/ButtonRight");
        
        // Selected and normal sprites used to highlight the current sect's menu button.
        _imgSelect = JDResources.Load<Sprite>("Image/img_196_01");
        _imgNormal = JDResources.Load<Sprite>("Image/img_196");
        _content = transform.Find<RectTransform>("Main_01/Menu/Scroll View/Viewport/Content");

        _btnChangeFleetLeft = transform.Find<Button>("Main_01/ButtonLeft");
        _btnChangeFleetRight = transform.Find<Button>("Main_01/ButtonRight");
        _screenCaptain = transform.Find("Main_01/Hero/Icon").gameObject;
        _screenCaptainButton = _screenCaptain.GetComponent<Button>();
        _changeCaptainButton = transform.Find<Button>("Main_01/Hero/Button");
        _selectCaptainButton = transform.Find<Button>("Main_01/Hero/defaultButton");
        _defaultText = transform.Find("Main_01/Hero/defaultText").gameObject;
        _screenCaptainIcon = transform.Find<Image>("Main_01/Hero/Icon/ImageHead");
        _screenCaptainQua = transform.Find<Image>("Main_01/Hero/Icon/ImageQua");
        _screenCaptainHaveFlag = transform.Find("Main_01/Hero/Icon/ImageHave").gameObject;
        _screenCaptainNameText = transform.Find<Text>("Main_01/Hero/TextName");

    }

    public override bool IsFullScreen()
    {
        return true;
    }
    protected override void OnCreate()
    {
        _btnLeft.onClick.SetListener(LeftArrowClick);
        _btnRight.onClick.SetListener(RightArrowClick);
        // Button i shows sect type i + 1, so the order of these lambdas has to match the order of
        // _btnList.
        _btnList[0].onClick.AddListener(() => { ShowType(1); });
        _btnList[1].onClick.AddListener(() => { ShowType(2); });
        _btnList[2].onClick.AddListener(() => { ShowType(3); });
        _btnList[3].onClick.AddListener(() => { ShowType(4); });
        _btnList[4].onClick.AddListener(() => { ShowType(5); });
        _btnList[5].onClick.AddListener(() => { ShowType(6); });
        _btnList[6].onClick.AddListener(() => { ShowType(7); });
        _btnList[7].onClick.AddListener(() => { ShowType(8); });

        // Runs once at creation so the menu matches the owned captains before the first show.
        CheckSectOpen();
        EventCenter.Instance.UnlockCaptain.AddListener((id) =>
        {
            CheckSectOpen();
        });

        EventCenter.Instance.ProduceFinish.AddListener((type, data) =>
        {
            if (type != ProduceType.Tech)
            {
                return;
            }
            // 如果当前科技属于美女推广则做界面刷新
            if (Cfg.Tech.GetTechType(data.pid) == 21000)
            {
                CheckSectOpen();
            }
        });

        // Paging starts from the stored _page. ChangeFleetPageInfo clamps the result, so clicking
        // left on page 1 stays on page 1.
        _btnChangeFleetLeft.onClick.AddListener(() => { ChangeFleetPageInfo(_page, -1); });
        _btnChangeFleetRight.onClick.AddListener(() => { ChangeFleetPageInfo(_page, +1); });
        // All three buttons open the same captain picker.
        _screenCaptainButton.onClick.AddListener(SelectCaptain);
        _changeCaptainButton.onClick.AddListener(SelectCaptain);
        _selectCaptainButton.onClick.AddListener(SelectCaptain);
    }
    
    void ChangeFleetPageInfo(int nowTeamPage, int moveDir)
    {
        var maxCount = Singleton<SectStrategyInfo>.Instance.GetInfo().Count;
        // The page is raised to at least 1, then capped at the lineup count. With 5 lineups, page
        // 5 plus 1 stays 5, and the default teamPage of -1 with a move of 0 becomes page 1.
        _page = Mathf.Min(Mathf.Max(1, nowTeamPage + moveDir), maxCount);
        // 更新界面按钮功能
        RefreshChangeFleetButtons();
        var componentsInChildren = _btnList;
        for (var i = 0; i < componentsInChildren.Length; i++)
        {
            // Only the button at _showType - 1 gets the selected sprite and every other button
            // gets the normal one, which clears a highlight left from a previous sect.
            componentsInChildren[i].gameObject.GetComponent<Image>().sprite =
                i == _showType - 1 ? _imgSelect : _imgNormal;
        }
        RefreshView(_showType, _page);
    }

    void SelectCaptain()
    {
        // The picker list holds every configured captain of the current sect that is not hidden.
        // Captains with put_in_type 2 are added only when the FemaleCaptainInfo function is open
        // and the player level reaches the female_capt_btnlv attribute.
        var allCaptain = Cfg.Captain.GetAllCaptain();
        var captainList = new List<int>();
        
        var openBtnInfo = Cfg.FuncAttr.GetIntAttrByName("female_capt_btnlv"); //解锁等级
        var ulevel = Singleton<PlayerInfo>.Instance.Info.ulevel; //玩家等级
        var isOpen = Singleton<FemaleCaptainInfo>.Instance.OpenFunc() && ulevel >= openBtnInfo;//功能解锁 及等级

        foreach (var info in allCaptain)
        {
            var config = info.Value;
            if (config.sect == _showType && !config.IsHide)
            {
                if (isOpen || config.put_in_type != 2)//功能已解锁 或 不是女性碎片
                {
                    captainList.Add(config.id);
                }
            }
        }

        // The picker receives the current _cid. The chosen id reloads the sect from page 1 through
        // ShowSect, so if no lineup contains that captain, the previous view and _cid stay as they
        // were.
        DialogManager.Show<_D_Top_SelectCertainCaptain>().OnShow(captainList, _cid, cid =>
        {
            ShowSect(_showType, 1, cid);
        });
    }

    //刷新被选中的舰长信息
    void RefreshSelectedCaptain()
    {
        // A _cid above 0 means a captain filter is active. The value 0, which ShowType passes,
        // switches the panel to the select prompt.
        if(_cid > 0)//已选择
        {
            _screenCaptain.SetActive(true);
            _changeCaptainButton.gameObject.SetActive(true);
            _screenCaptainNameText.gameObject.SetActive(true);
            _defaultText.gameObject.SetActive(false);
            _selectCaptainButton.gameObject.SetActive(false);
            _screenCaptainIcon.sprite = Cfg.Captain.GetCaptainPhoto(_cid);
            _screenCaptainNameText.text = Cfg.Captain.GetCaptainName(_cid);
            //判断是否显示未拥有的大标志
            var captInfo = Singleton<CaptainInfo>.Instance.GetCaptInfo(_cid);
            // Quality falls back to 1 when CaptainInfo has no entry for _cid, and that same null
            // case turns the ImageHave flag on.
            var qua = captInfo?.qua ?? 1;
            _screenCaptainNameText.color = _ColorConfig.GetQuaColor(qua);
            _screenCaptainQua.color = _ColorConfig.GetQuaColorHSV(qua);
            _screenCaptainHaveFlag.SetActive(captInfo == null);
        }
        else//未选择
        {
            _screenCaptain.SetActive(false);
            _changeCaptainButton.gameObject.SetActive(false);
            _screenCaptainNameText.gameObject.SetActive(false);
            _defaultText.gameObject.SetActive(true);
            _selectCaptainButton.gameObject.SetActive(true);
        }
    }
    
    void RefreshChangeFleetButtons()
    {
        var maxCount = Singleton<SectStrategyInfo>.Instance.GetInfo().Count;
        // 决定是否容许再翻动
        _btnChangeFleetLeft.gameObject.SetActive(true);
        _btnChangeFleetRight.gameObject.SetActive(true);

        if (_page <= 1)
        {
            _btnChangeFleetLeft.gameObject.SetActive(false);
        }

        if (_page >= maxCount)
        {
            _btnChangeFleetRight.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Opens the dialog at a given sect and page, with the captain filter reset to none.
    /// </summary>
    public void ShowType(DataCaptSect.SectAndPage sectAndPage)
    {
        ShowType(sectAndPage.sect, sectAndPage.page);
    }
    
    public void OnShow()
    {
        ShowType();
    }

    /// <summary>
    /// The defaults open sect 1 with teamPage -1, which the clamp in ChangeFleetPageInfo turns into
    /// page 1.
    /// </summary>
    public void ShowType(int type = 1, int teamPage = -1)
    {
        ShowSect(type, teamPage, 0);
    }

    private void ShowSect(int type, int teamPage, int cid)
    {
        // Dialog state changes only inside this load callback. On an empty result, a message is
        // shown and _showType, _cid and _page keep their previous values.
        Singleton<SectStrategyInfo>.Instance.InitSectStrategyInfo(type, cid, () =>
        {
            var info = Singleton<SectStrategyInfo>.Instance.GetInfo();
            if (info == null || info.Count <= 0)
            {
                MessageManager.Show(Lang.Get("暂时还没有包含当前舰长的推荐阵容！"));
                return;
            }

            _showType = type;
            _cid = cid;
            RefreshSelectedCaptain();
            ChangeFleetPageInfo(teamPage,0);
        });
    }

    private void RefreshView(int type,int teamPage)
    {
        _txtDesc.text = Cfg.CaptSect.GetCaptainSectDesc(type);
        // 设置特定的阵容舰队信息
        SectStrategyTypeFleetInfo targetInfo = Singleton<SectStrategyInfo>.Instance.GetInfoByPageNum(teamPage);
        // Whether the space radar building is active is passed to each filled slot's Refresh.
        var isBuildActived = Singleton<BuildingInfo>.Instance.IsBuildingActive(BuildingType.SpaceRadar);
        var shipInfoIndex = 0;
        // ship_info must be in ascending seq order for this walk. For example, seq values 1, 3, 4
        // fill slots 0, 2 and 3 and empty slots 1, 4 and 5.
        for (int i = 0; i < _sectInfos.Length; i++)
        {
            // ship_info is walked in step with the slots; an entry whose seq is i+1 is used at
            // slot i and fills it only when it has a captain, otherwise the slot is emptied and an
            // entry with a later seq is kept for a later slot.
            if (shipInfoIndex < targetInfo.ship_info.Count &&
                targetInfo.ship_info[shipInfoIndex].seq == (i + 1))
            {
                if (targetInfo.ship_info[shipInfoIndex].captain_id > 0)
                    _sectInfos[i].Refresh(targetInfo.ship_info[shipInfoIndex], isBuildActived);
                else
                    _sectInfos[i].SetEmpty();
                shipInfoIndex += 1;
            }
            else
            {
                _sectInfos[i].SetEmpty();
            }
        }

        // 刷新上面的Sect引用
        if (!string.IsNullOrEmpty(targetInfo.sect_tag))
        {
            // sect_tag is a comma-separated list of ids. Ids of 0 or less are skipped and the
            // labels are packed from index 0. For example, '0,5,7' puts 5 and 7 in labels 0 and 1
            // and hides label 2. Only the first three tags are read, and int.Parse throws on a
            // non-numeric item such as the empty one in '5,,7'.
            var fleetSectTag = targetInfo.sect_tag.Split(',');
            var labelsIndex = 0;
            for (int i = 0; i < fleetSectTag.Length && i < _fleetSectLabels.Length; ++i)
            {
                var sectTagIdString = fleetSectTag[i];
                if (int.Parse(sectTagIdString) > 0)
                {
                    _fleetSectLabels[labelsIndex].gameObject.SetActive(true);
                    _fleetSectLabelsText[labelsIndex].text = Cfg.CaptSect.GetSectNameBySectId(int.Parse(sectTagIdString));
                    labelsIndex++;
                }
            }
            // Hides every label after the last one filled.
            for (; labelsIndex < _fleetSectLabels.Length; ++labelsIndex)
            {
                _fleetSectLabels[labelsIndex].gameObject.SetActive(false);
            }
        }
    }
    private void CheckSectOpen()
    {
        // A sect's button is shown when any captain listed on any of its config pages is in the
        // player's CaptainDic.
        var captains = Singleton<CaptainInfo>.Instance.CaptainDic;

        for (int i = 0; i < _btnList.Length; i++)
        {
            var sectId = i + 1;

            // The button is hidden first, so a sect with no owned listed captain stays hidden.
            _btnList[i].gameObject.SetActive(false);

            // 兵种互助的关系对应表
            foreach (var page in Cfg.CaptSect.GetPages(sectId).Values)
            {
                foreach (var cLinkR in page.Values)
                {
                    if (captains.ContainsKey(cLinkR.Cid))
                    {
                        _btnList[i].gameObject.SetActive(true);
                        // This break only leaves the current page's loop.
                        break;
                    }
                }
            }
        }
    }


    private void LeftArrowClick()
    {
        var maxX = 0;
        // The content moves right by CardWeight and is capped at 0. From x -300 the target is
        // -172, and from -100 it is 0. DOTween animates the move over 0.3 seconds.
        var targetX = (((_content.localPosition.x + CardWeight) > maxX) ? maxX : ((int) _content.localPosition.x + CardWeight));
        _content.DOLocalMoveX(targetX, 0.3f);
    }

    private void RightArrowClick()
    {
        var minX = -352;
        // The content moves left by CardWeight and is capped at -352. From x 0 the target is -128,
        // and from -300 it would be -428, so it clamps to -352.
        var targetX = (((_content.localPosition.x - CardWeight) < minX) ? minX : ((int) _content.localPosition.x - CardWeight));
        _content.DOLocalMoveX(targetX, 0.3f);
    }
}
