/*
 * Runs the captain equipment factory tab. It shows a left column of tabs, one for each unlocked
 * suit type. It shows a right list of equipment for the selected suit. It also shows a panel with
 * either the current production job or an idle state. OnCreate resolves the child objects and
 * subscribes to production events filtered to ProduceType.CaptEquip: progress and finish events
 * redraw only the job panel, while harvest and start events rebuild everything through OnShow. Tab
 * switches feed the new suit type into the right list, and SetJumpData selects a suit tab from
 * outside or alerts when that suit has no tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _CaptainEquipFactory : TabViewBase
{
    private RectTransform _content;
    private Button _btnUp;
    private Button _btnDown;
    private TabBtnHelper _leftBtns;
    private _CaptEquipListView _rightViews;
    private CaptEquipProduceInfo _proInfo;
    private _CaptEquipMakeItem _proItem;
    private GameObject _producing;
    private GameObject _noProducing;
    public override void OnCreate()
    {
        base.OnCreate();
        // Busy and Free are alternate panels, and SetProduceView keeps exactly one of them active.
        _producing = transform.Find("Busy").gameObject;
        _noProducing = transform.Find("Free").gameObject;
        // The job panel wraps the same Busy node that _producing toggles.
        _proItem = new _CaptEquipMakeItem(transform.Find("Busy"));
        _content = transform.Find<RectTransform>("Main/Left_view/Scroll View/Viewport/Content", true);
        _btnUp = transform.Find<Button>("Main/Left_view/ButtonUp", true);
        _btnDown = transform.Find<Button>("Main/Left_view/ButtonDown", true);
        new SwichContentVertical(_content, _btnUp, _btnDown, false);

        // The existing Button child of Content is handed to TabBtnHelper together with Content;
        // tabs are then added through AddTab in SetLeftBtns.
        GameObject btnGo = transform.Find("Main/Left_view/Scroll View/Viewport/Content/Button").gameObject;
        _leftBtns = new TabBtnHelper(_content, btnGo);
        _rightViews = new _CaptEquipListView(transform.Find("Main/Right_view/Scroll View"));

        // Progress and finish events only redraw the job panel, using the _proInfo stored by the
        // last SetProduceView call.
        EventCenter.Instance.ProduceTimeUpdate.AddListener((type, data) =>
        {
            if (type == ProduceType.CaptEquip)
            {
                _proItem.Refresh(_proInfo, data);
            }
        });
        EventCenter.Instance.ProduceFinish.AddListener((type, data) =>
        {
            if (type == ProduceType.CaptEquip)
            {
                _proItem.Refresh(_proInfo, data);
            }
        });

        // Harvest and start events change whether the factory is busy, so both the tabs and the
        // job panel are rebuilt through OnShow.
        EventCenter.Instance.Harvest.AddListener((type, data) =>
        {
            if (type == ProduceType.CaptEquip)
            {
                OnShow();
            }
        });
        EventCenter.Instance.ProduceStart.AddListener((type, data) =>
        {
            if (type == ProduceType.CaptEquip)
            {
                OnShow();
            }
        });

        // SwitchTab only uses the new suit type, so reselecting reloads the right list.
        _leftBtns.OnTabSwitch += SwitchTab;
    }

    public override void OnShow()
    {
        SetLeftBtns();
        SetProduceView();
    }

    private void SetLeftBtns()
    {
        // Tabs are cleared and rebuilt on every show in Cfg.CaptEquip.SuitTypes order, skipping
        // locked ids; for example, SuitTypes [1,2,3] with 2 locked gives tabs 1 and 3.
        _leftBtns.Clear();
        List<int> suitTypes = Cfg.CaptEquip.SuitTypes;
        for (int i = 0; i < suitTypes.Count; i++)
        {
            int id = suitTypes[i];
            if (Singleton<CaptEquipInfo>.Instance.IsSuitTypeUnlock(id))
            {
                _leftBtns.AddTab<_CaptBtnItem>(id).Refresh(id);
            }
        }
        _leftBtns.Finish();
    }

    private void SetProduceView()
    {
        // The factory's produce team is cast to CaptEquipProduceInfo, and the job panel's Refresh
        // casts it the same way.
        _proInfo = (CaptEquipProduceInfo)Uinfo.Instance.Produce.GetProduceTeam(BuildingTypes.CaptEquipFactory);
        if (_proInfo.IsNotFree())
        {
            // When busy, only the first entry of Infos is shown.
            P_ProduceItem data = _proInfo.Infos[0];
            _proItem.OnShow(_proInfo, data);
            _producing.SetActive(true);
            _noProducing.SetActive(false);
        }
        else
        {
            _producing.SetActive(false);
            _noProducing.SetActive(true);
        }
    }

    public void SwitchTab(int oldSuitType, int newSuitType)
    {
        _rightViews.OnShow(newSuitType);
    }
    public void SetJumpData(int suitType)
    {
        // No tab means the suit was locked at the last SetLeftBtns, since locked ids get no tab;
        // the factory dialog is closed before the alert is shown.
        if(_leftBtns.GetTabBySpId(suitType) == null)
        {
            _D_CaptEquipFactory dialog = DialogManager.GetInstanceOfDialog<_D_CaptEquipFactory>();
            if(dialog != null && dialog.IsShowing)
            {
                dialog.Close();
            }
            Alert.Ok(Lang.Get("军备实验室暂未解锁该套装"),null);
            return;
        }
        _leftBtns.ClickBySpId(suitType);
    }

}

/// <summary>
/// A single left-hand suit tab. Refresh sets its name and the can-make marker, and Select/Unselect
/// swap the button sprite between two loaded resources.
/// </summary>
public class _CaptBtnItem : TabBtnBase
{
    private Text _name;
    private GameObject _canMake;
    private Button _btn;
    public override void Awake()
    {       
        _name = transform.Find<Text>("Text_name", true);
        _canMake = transform.Find("Img_canMake").gameObject;
        _btn = transform.GetComponent<Button>();
    }

    public void Refresh(int suitType)
    {
        _name.text = Cfg.CaptEquip.GetTypeName(suitType);
       
        // The marker follows CaptEquipInfo.CanMakeSuitType for this suit type and is only updated
        // when Refresh is called.
        bool canMake = Singleton<CaptEquipInfo>.Instance.CanMakeSuitType(suitType);
        _canMake.SetActive(canMake);
    }

    public override void Select()
    {
        _btn.image.sprite = JDResources.Load<Sprite>("Button/btn_343");
    }
    public override void Unselect()
    { 
        _btn.image.sprite = JDResources.Load<Sprite>("Button/btn_342");
    }
}
