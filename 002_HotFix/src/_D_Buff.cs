/*
 * Lists world buffs in a dialog with a blurred background, rebuilt by Show from the player's buff
 * list and refreshed whenever the world buff update event fires. A per-second event rewrites each
 * row's remaining-time text without rebuilding the list. Tapping a row either opens the bag dialog
 * for the buff's use item or offers the gift shop when none is owned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class _D_Buff : Dialog
{
    private class _BuffItem : ListItem
    {
        private ObjectGroup UI;
        private Button _btn;
        private Text _txtName;
        private Text _txtTime;
        private Text _txtDesc;
        private Image _iconBuff;
        
        private int _itemId;
        private int _endTs;
        
        
        public override void OnCreate()
        {
            UI = gameObject.GetComponent<ObjectGroup>();
            _btn = UI.Get<Button>("_btn");
            _iconBuff = UI.Get<Image>("_iconBuff");
            _txtName = UI.Get<Text>("_txtName");
            _txtTime = UI.Get<Text>("_txtTime");
            _txtDesc = UI.Get<Text>("_txtBuff");
            
            // The listed ids ignore taps. For any other buff, an owned use item opens the bag
            // dialog, and otherwise a prompt offers to open the gift dialog.
            _btn.onClick.AddListener(()=>
            {
                if (_itemId == 13037) return;
                if (_itemId == 13036) return;
                if (_itemId == 13039) return;
                if (_itemId == 13040) return;
                if (_itemId == 13041) return;
                if (_itemId == 13043) return;
                if (_itemId == 13045) return;
                if (_itemId == 13052) return;
                
                int useItemId = Cfg.ItemBuff.GetUseItem(_itemId);

                if (Uinfo.Instance.Bag.GetItemCount(useItemId) > 0)
                {
                    DialogManager.Show<_D_BagUseItem>().Show(useItemId);
                }
                else
                {
                    _AlertYesNo D = Alert.YesNo(Lang.Get("购买礼包可获得"));
                    D.SetYesButonText(Lang.Get("前往购买"));
                    D.SetYesCallback( ()=>
                    {
                        D.Close();
                        DialogManager.Show<_D_Gift>().OnShow ();
                    });
                }
            });

        }
    
        
        public void Refresh(int itemId,int endTs)
        {
            _itemId = itemId;
            _endTs = endTs;
            
            _iconBuff.sprite = Cfg.Item.GetItemIcon(_itemId);
            // The name comes from the buff's use item, while the icon and description come from
            // the buff item itself.
            _txtName.text = Cfg.Item.GetItemName(GameRules.GetBuffStatuUseItem(itemId));
            _txtDesc.text = Cfg.Item.GetItemDesc(_itemId);
            // For ids 13037 and 13036, the description is formatted with the Buff value of
            // activity 2084 when that activity info exists.
            if (_itemId == 13037 ||
                _itemId == 13036)
            {
                ActInfo_2084 info2084 = (ActInfo_2084)Singleton<ActivityManager>.Instance.GetActivityInfo(2084);
                if (info2084 != null)
                {
                    _txtDesc.text = Lang.Get(Cfg.Item.GetItemDesc(_itemId),info2084.Buff);
                }
            }
            SetEndTs();

         
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// An end time of -1 shows as activated; a future end time shows a countdown; a past one
        /// shows as not activated.
        /// </summary>
        public void SetEndTs()
        {
            if (_endTs == -1)
            {
                _txtTime.text = Lang.Get("已激活");
            }
            else if (_endTs >= TimeManager.ServerTimestamp)
            {
                _txtTime.text = WorldUtils.getLastTime_DHMS_shortD(_endTs);
            }
            else
            {
                _txtTime.text = Lang.Get("[未激活]");
            }
        }
    }
    
    private ListView _buffItemList;
    
    public override DialogDestroyPattern DestroyPattern
	{
		get { return DialogDestroyPattern.Immediately; }
	}
    
    protected override void InitRef()
    {
        // The scroll view is looked up through cuh.
        _buffItemList = ListView.Create<_BuffItem>(cuh.Get<Transform>("ScrollView_Item"));
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return true;
    }


    protected override void OnCreate()
    {
        // Every buff update rebuilds the whole list, and each second only the time labels are
        // refreshed.
        AddEvent( EventCenter.Instance.WorldBuffUpdate , Show);
        AddTimePassSecondEvent(OnSecondPass);
    }

    public void Show()
    {
        _buffItemList.Clear();
        List<ResultItem> buffs = Uinfo.Instance.WorldBuff.BuffList;
        var length = buffs.Count;
        for (int i = 0; i < length; i++)
        {
            var info = buffs[i];
          
            if (NeedShow(info))
            {
                _buffItemList.AddItem<_BuffItem>().Refresh(info.itemid, info.end_ts);  
            }
        }

        // The scroll content is reset to the top after each rebuild.
        _buffItemList.ScrollRect.content.localPosition = Vector3.zero;
    }

    /// <summary>
    /// A buff is listed if it is permanent (-1), still running, or expired while its activation
    /// item is still in the bag.
    /// </summary>
    private bool NeedShow(ResultItem info)
    {
        long now = TimeManager.ServerTimestamp;
        
        //永久buff使用:-1
        if (info.end_ts == -1)
        {
            return true;
        }
        
        //在Buff有效时间内
        if (info.end_ts > now)
        {
            return true;
        }

        //激活道具还在
        if (ItemHelper.IsCountEnough(GameRules.GetBuffStatuUseItem(info.itemid), 1))
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Each row is cast to _BuffItem, the only item type this list creates.
    /// </summary>
    private void OnSecondPass(long nowTs)
    {
        foreach (ListItem item in _buffItemList._listItems)
        {
            ((_BuffItem)item).SetEndTs();
        }
    }
}
