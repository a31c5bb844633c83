/*
 * Draws one level row of the matrix plan reward track: a free reward in slot one, two paid rewards
 * in slots two and three, two claim buttons, lock marks and two experience sliders. OnCreate
 * caches the children and wires the icon taps and both claim buttons. Refresh binds a
 * MatrixPlanItemData and redraws the row from it and from the shared MatrixPlanInfo singleton
 * (reward time left, paid unlock, Exp, extra count). A negative Id marks the extra row: it hides
 * the paid slots, shows the extra count and tip, and claims through GetInfinityReward. Icon taps
 * and OnClickGet read _data, so Refresh must run first.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 无限矩阵计划列表条目
/// </summary>
class MatrixPlanItem : ListItem
{
    private Image[]     _iconList;                 //道具图标
    private GameObject[] _tmpCaptainCornerList;    //微校
    private Image[]     _quaList;                  //道具品质背景
    /// <summary>
    /// Dimmed tint for timed reward icons once RewardLeftTime has run out.
    /// </summary>
    private Color       _color = new Color(0.6f, 0.6f, 0.6f, 1);
    private Text[]      _countList;                //道具数量
    private GameObject[] _tipGo;                   //道具已领取标记
    
    /// <summary>
    /// Only two entries: index 0 is Item2's lock and index 1 is Item3's, one less than the paid
    /// slot numbers.
    /// </summary>
    private GameObject[] _lockGo;                  //道具锁图标

    /// <summary>
    /// Both buttons run OnClickGet; Refresh decides which one is visible.
    /// </summary>
    private Button _getBtn1, _getBtn2;                   //领取按钮
    private GameObject _unReachGo;                 //未达成标记
    private Slider _slider;                        //进度条
    private GameObject _icon02;
    private Text _lvText;
    private Slider _slider2;
    private Image _bg;
    private GameObject[] _tip2Go;
    
    
    private JDText _textLeftNub;
    private GameObject _objExTips;
    
    /// <summary>
    /// 当前无尽条目数据
    /// </summary>
    private MatrixPlanItemData _data;

    public override void OnCreate()
    {
        _bg=transform.Find<Image>("Bg");
        // All slot arrays share one indexing: 0 is the free reward, and 1 and 2 are the paid
        // rewards.
        _iconList = new Image[]
        {
            transform.Find<Image>("Item1/Icon", false),
            transform.Find<Image>("Item2/Icon", false),
            transform.Find<Image>("Item3/Icon", false),
        };
        _tmpCaptainCornerList = new GameObject[]
        {
           transform.Find<GameObject>("Item1/Corner", false),
           transform.Find<GameObject>("Item2/Corner", false),
           transform.Find<GameObject>("Item3/Corner", false),
        };
        
        _quaList = new Image[]
        {
            transform.Find<Image>("Item1/Qua", false),
            transform.Find<Image>("Item2/Qua", false),
            transform.Find<Image>("Item3/Qua", false),
        };
        _countList = new Text[]
        {
            transform.Find<Text>("Item1/Text", false),
            transform.Find<Text>("Item2/Text", false),
            transform.Find<Text>("Item3/Text", false),
        };
        _tipGo = new GameObject[]
        {
            transform.Find<GameObject>("Item1/GetTip", false),
            transform.Find<GameObject>("Item2/GetTip", false),
            transform.Find<GameObject>("Item3/GetTip", false),
        };
        _lockGo = new GameObject[]
        {
            transform.Find<GameObject>("Item2/Lock", false),
            transform.Find<GameObject>("Item3/Lock", false),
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
        
        _tip2Go = new GameObject[]
        {
            transform.Find<GameObject>("Item1/GetTip2", false),
            transform.Find<GameObject>("Item2/GetTip2", false),
            transform.Find<GameObject>("Item3/GetTip2", false)
        };
        
        _textLeftNub = transform.Find<JDText>("Item1/Nub/Text");
        _objExTips = transform.Find<GameObject>("TextExTips");
        
        for (int i = 0; i < _iconList.Length; i++)
        {
            // Copies the loop variable so each closure keeps its own slot number.
            var index = i;
            _iconList[index].GetComponent<Button>().onClick.SetListener(() =>
            {
             
                AudioManager.Instace.PlaySound(AudioType.UI, (int) UISoundEffect.Btn_Click00);
                P_Item item = null;
                // Slot 0 maps to ItemFree and slot n to ItemProList[n-1], e.g. slot 2 reads
                // ItemProList[1].
                if (index == 0)
                    item = _data.ItemFree;
                else
                    item = _data.ItemProList[index - 1];
                // On the extra row, the tapped item's use-reward string is parsed and shown as a
                // pick-one preview instead of the plain item tip.
                if (_data.Id < 0)
                {
                    var ctarRewardList = GlobalUtils.ParseItem(Cfg.ItemUse.GetItemReward(item.id)).ToList();
                    DialogManager.Show<_D_ShowRewards>().ShowCustonRewards(ctarRewardList,
                        Cfg.Item.GetItemName(item.id),  Lang.Get("随机获得以下道具中的一个"), Lang.Get("确定"));
                    return;
                }
                DialogManager.Show<_D_ItemTip>().OnShow(item.id, item.count, _iconList[index].transform.position);
            });
        }
    }
    
    /// <summary>
    /// 刷新列表条目显示
    /// </summary>
    /// <param name="data"></param>
    public void Refresh(MatrixPlanItemData data)
    {
        _data = data;
        
        //基础奖励一
        ItemForShow itemForShow = new ItemForShow(data.ItemFree.Id, data.ItemFree.count);
        _iconList[0].sprite = itemForShow.GetIcon();
        _quaList[0].color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());
        _countList[0].text = itemForShow.GetCount().ToString();
        // The corner marker shows only for item id 501.
        _tmpCaptainCornerList[0].SetActive(data.ItemFree.Id == 501);
        // Tint and expired mark are reset on every Refresh, so a dimmed state from earlier data
        // does not stay.
        _iconList[0].color = Color.red;
        _tip2Go[0].gameObject.SetActive(false);

        // Only the extra row shows the count badge, filled with LeftExCount.
        if (data.Id < 0)
        {
            
            _textLeftNub.transform.parent.gameObject.SetActive(true);
            _textLeftNub.text = Singleton<MatrixPlanInfo>.Instance.LeftExCount.ToString();
        }
        else
        {
            _textLeftNub.transform.parent.gameObject.SetActive(false);
        }
        
        if (data.ItemFree.Id == 70019
            ||data.ItemFree.Id==501
            ||data.ItemFree.Id==70053)
        {
            //增益奖励为时间限制的奖励道具,根据当前剩余时间判断道具是否可以获得
            if (Singleton<MatrixPlanInfo>.Instance.RewardLeftTime <= 0)
            {
                // When RewardLeftTime is zero or below, the icon is dimmed, GetTip2 appears and
                // the quality frame turns grey.
                _iconList[0].color = _color;
                _tip2Go[0].gameObject.SetActive(true);
                _quaList[0].color=new Color(0.8f,0.8f,0.8f,1f);
            }
        }

        // Special levels and the extra row get the blue background with Bg1 frames; all other rows
        // get red with Bg0. Both branches set all six frames, so nothing carries over from a
        // previous Refresh.
        if (Cfg.MatrixPlanPrize.IsSpecial(data.Id) || data.Id < 0)
        {
            _bg.color=new Color(0, 0.47f, 1);
            transform.Find<Image>("Item1/Bg0").gameObject.SetActive(false);
            transform.Find<Image>("Item2/Bg0").gameObject.SetActive(false);
            transform.Find<Image>("Item3/Bg0").gameObject.SetActive(false);
            transform.Find<Image>("Item1/Bg1").gameObject.SetActive(true);
            transform.Find<Image>("Item2/Bg1").gameObject.SetActive(true);
            transform.Find<Image>("Item3/Bg1").gameObject.SetActive(true);
        }
        else
        {
            _bg.color=new Color(1, 0, 0);
            transform.Find<Image>("Item1/Bg0").gameObject.SetActive(true);
            transform.Find<Image>("Item2/Bg0").gameObject.SetActive(true);
            transform.Find<Image>("Item3/Bg0").gameObject.SetActive(true);
            transform.Find<Image>("Item1/Bg1").gameObject.SetActive(false);
            transform.Find<Image>("Item2/Bg1").gameObject.SetActive(false);
            transform.Find<Image>("Item3/Bg1").gameObject.SetActive(false);
        }

        _objExTips.SetActive(data.Id < 0);
      
        // Covers the two paid slots, i = 1 and 2. On the extra row they are hidden and skipped.
        for (int i = 1; i < 3; i++)
        {
            if (data.Id < 0)
            {
                _iconList[i].transform.parent.gameObject.SetActive(false);
             
                continue;
            }
            _iconList[i].transform.parent.gameObject.SetActive(true);
            P_Item item = data.ItemProList[i - 1];
         
            itemForShow = new ItemForShow(item.id, item.count);
            _iconList[i].sprite = itemForShow.GetIcon();
            _quaList[i].color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());
            _countList[i].text = itemForShow.GetCount().ToString();
            _tmpCaptainCornerList[i].SetActive(item.id == 501);
            
         
            // Timed items follow the same RewardLeftTime rule as the free slot, with both outcomes
            // written. Other items get the normal tint and no expired mark.
            if (item.id == 70019
                ||item.id==501
                ||item.id==70053)
            {
                if (Singleton<MatrixPlanInfo>.Instance.RewardLeftTime > 0)
                {
                    _iconList[i].color = Color.red;
                    _tip2Go[i].gameObject.SetActive(false);
                }
                else
                {
                    _iconList[i].color = _color;
                    _tip2Go[i].gameObject.SetActive(true);
                    _quaList[i].color=new Color(0.8f,0.8f,0.8f,1f);
                }
            }
            else
            {
                _iconList[i].color = Color.red;
                _tip2Go[i].gameObject.SetActive(false);
            }
        }

        //处理付费奖励解锁状态
        if (Singleton<MatrixPlanInfo>.Instance.UnLockPro)
        {
            // An unlocked paid track hides both locks and paints the paid claim button green; a
            // locked one shows the locks and paints it gold.
            _lockGo[0].SetActive(false);
            _lockGo[1].SetActive(false);
            _getBtn2.GetComponent<Image>().color=_ColorConfig.ButtonGreen;
        }
        else
        {
            _lockGo[0].SetActive(true);
            _lockGo[1].SetActive(true);
            _getBtn2.GetComponent<Image>().color=_ColorConfig.ButtonGolden;
        }
        
        //领取按钮处理
        if (data.IsAvailable) //是否当前可领取
        {
            //基础奖励是否已领取
            //付费奖励是否已领取
            _slider.value = 1;
            // Four layouts follow. Both taken shows the taken label and all tips. Neither taken
            // offers only the free button. Free taken marks slot 0 and offers the paid button.
            // Paid taken marks slots 1 and 2 and still shows the paid button.
            if (data.IsGetReward1 && data.IsGetReward2)
            {
                _unReachGo.SetActive(true);
                _unReachGo.GetComponentInChildren<Text>().text=Lang.Get("已领取");
                _tipGo[0].SetActive(true);
                _tipGo[1].SetActive(true);
                _tipGo[2].SetActive(true);
                _getBtn1.gameObject.SetActive(false);
                _getBtn2.gameObject.SetActive(false);
            }
            else
            {
                _unReachGo.SetActive(false);
                if (!data.IsGetReward1 && !data.IsGetReward2)
                {
                    _tipGo[0].SetActive(false);
                    _tipGo[1].SetActive(false);
                    _tipGo[2].SetActive(false);
                    _getBtn1.gameObject.SetActive(true);
                    // The paid button stays hidden until the free reward has been taken.
                    _getBtn2.gameObject.SetActive(false);
                       
                }
                else if(data.IsGetReward1)
                {
                    _tipGo[0].SetActive(true);
                    _tipGo[1].SetActive(false);
                    _tipGo[2].SetActive(false);
                    _getBtn1.gameObject.SetActive(false);
                    _getBtn2.gameObject.SetActive(true);
                }
                else if(data.IsGetReward2)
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
            // A row not yet reached shows only the label, with no tips and no claim buttons.
            _unReachGo.SetActive(true);
            _unReachGo.GetComponentInChildren<Text>().text=Lang.Get("未达成");
            _tipGo[0].SetActive(false);
            _tipGo[1].SetActive(false);
            _tipGo[2].SetActive(false);
            _getBtn1.gameObject.SetActive(false);
            _getBtn2.gameObject.SetActive(false);
        }

        //经验进度条
        if (data.Id > 0)
        {
            // Slider02 shows progress from this level's exp to the next level's. For example,
            // level exp 100, next 200 and Exp 150 gives (150-100)/(200-100) = 0.5. The cast makes
            // this a float division; Unity's Slider clamps results outside its range.
            var leftExp = Cfg.MatrixPlanPrize.GetData(data.Id).exp;
            var rightConfig = Cfg.MatrixPlanPrize.GetData(data.Id + 1);
            // With no next level config, the slider is 0 below this level's exp and full
            // otherwise.
            if (rightConfig != null)
            {
                var rightExp = rightConfig.exp;
                _slider2.value = (float)(Singleton<MatrixPlanInfo>.Instance.Exp - leftExp) / (rightExp - leftExp);
            }
            else
                _slider2.value =  Singleton<MatrixPlanInfo>.Instance.Exp < leftExp ? 0 : 1;
            _slider2.gameObject.SetActive(true);
        }
        else
        {
            _slider2.gameObject.SetActive(false);
        }

        // Only level 1 shows Slider01, filled as Exp over level 1's exp (30 of 60 gives 0.5). This
        // overwrites the value 1 set above for available rows.
        if (data.Id == 1)
        {
            var exp = Cfg.MatrixPlanPrize.GetData(data.Id).exp;
            _slider.gameObject.SetActive(true);
            _slider.value = (float)Singleton<MatrixPlanInfo>.Instance.Exp / exp;
        }
        else
        {
            _slider.gameObject.SetActive(false);
        }

        _icon02.SetActive(true);
        // The badge shows the level's exp requirement, or the EX text for the extra row.
        _lvText.text = data.Id >= 0 ? Cfg.MatrixPlanPrize.GetData(data.Id).exp.ToString() : Lang.Get("EX");
    }

    private void OnClickGet()//领取具体元素奖励
    {
      
        AudioManager.Instace.PlaySound(AudioType.UI, (int) UISoundEffect.Btn_Get);
        // Nothing happens once both rewards are taken.
        if(_data.IsGetReward1 && _data.IsGetReward2)
            return;
        // After the free reward is taken, a locked paid track only shows a message.
        if (_data.IsGetReward1 && !Singleton<MatrixPlanInfo>.Instance.UnLockPro)
        {
            MessageManager.Show(Lang.Get("解锁高级奖池后可领取更多超值奖励"));
            return;
        }

        // Normal levels claim by Id; only the extra row reaches GetInfinityReward, which is called
        // with null.
        if (_data.Id >= 0)
        {
            Singleton<MatrixPlanInfo>.Instance.GetReward(_data.Id);
            return;
        }

        Singleton<MatrixPlanInfo>.Instance.GetInfinityReward(null);
    }
}
