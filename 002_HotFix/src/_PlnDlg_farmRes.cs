/*
 * Fills and drives a sub-panel for starting collection at a farm resource point. InitRef must run
 * first: it stores the owning dialog and binds controls, and its confirm handler reads costId,
 * costNum and resInfo, which only SetInfo fills. Show activates the panel, then SetInfo looks up
 * the farm record by planet id, picks an icon from land_type, and shows either the cost or a plain
 * collect label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _PlnDlg_farmRes
{
    private ObjectGroup UI;
    private Text _Title;
    private Text _Name;
    private Text _Desc;
    private Text _CountCost;
    private Text _CountCost2;
    private Image _Item;
    private Image _ItemCost;
    private Button _BtnClose, _BtnConfirm;

    private Dialog mainDialog;
    private P_FarmRes resInfo;
    private int costId = 0;
    private int costNum = 0;

    private P_WorldUnitInfo planetInfo;

    public void InitRef(ObjectGroup obj, Dialog main)
    {
        mainDialog = main;

        UI = obj;
        _Title = UI.Get<Text>("_Title");
        _Name = UI.Get<Text>("_Name");
        _Desc = UI.Get<Text>("_Desc");
        _CountCost = UI.Get<Text>("_CountCost");
        _CountCost2 = UI.Get<Text>("_CountCost2");
        _Item = UI.Get<Image>("_Item");
        _ItemCost = UI.Get<Image>("_ItemCost");
        _BtnClose = UI.Get<Button>("_BtnClose");
        _BtnConfirm = UI.Get<Button>("_BtnConfirm");

        _BtnClose.onClick.AddListener(Close);
        _BtnConfirm.onClick.AddListener(() =>
        {
            // costId 0 means no cost, so the request is sent at once. Otherwise the player's
            // resource count, including well storage, must reach costNum, or a jump-confirm dialog
            // for the missing resource opens instead.
            if (costId == 0 || Uinfo.Instance.Res.GetResNumWithWell(DataItem.GetResType(costId)) >= costNum)
            {
                // The request carries the record's id and resid. On reply, the detail's cost
                // string, if any, is passed to AddItem with false before the owning dialog closes.
                Rpc.SendWithTouchBlocking<P_None>("startUserResProduce", Json.ToJsonString(resInfo.id, resInfo.resid),
                    data =>
                    {
                        if (!String.IsNullOrEmpty(resInfo.GetDetailInfo().cost))
                            Uinfo.Instance.AddItem(resInfo.GetDetailInfo().cost, false);
                        Close();
                    });
            }
            else
            {
                var dialog = DialogManager.Show<_D_JumpConfirm>();
                dialog.DoRes(DataItem.GetResType(costId), costNum);
            }
        });

    }

    private void Close()
    {
        mainDialog.Close();
    }

    private void SetInfo(P_WorldUnitInfo info)
    {
        planetInfo = info;
        // SetInfo relies on a farm record existing for this planet id, since resInfo is used
        // straight after the lookup.
        FarmResControl.Instance.TryGetResInfo(planetInfo.planet_id, out resInfo);
        var res = resInfo.GetDetailInfo();
        String[] output = res.output.Split('|');

        String iconName = "";
        // Land types with no case fall back to the same icon as 503.
        switch (planetInfo.land_type)
        {
            case 502:
                iconName = "staricon_035";
                break;
            case 503:
                iconName = "staricon_036";
                break;
            case 511:
                iconName = "staricon_037";
                break;
            case 512:
                iconName = "staricon_039";
                break;
            case 513:
                iconName = "staricon_038";
                break;
            case 514:
                iconName = "staricon_041";
                break;
            default:
                iconName = "staricon_036";
                break;
        }
        _Item.sprite = JDResources.Load<Sprite>("World/PlanetIcon/" + iconName);
        _Name.text = resInfo.GetDetailInfo().name;
        _Desc.text = resInfo.GetDetailInfo().desc;

        //是否有消耗
        if (!String.IsNullOrEmpty(res.cost))
        {
            // A cost string has the form id|count: "5|200" gives costId 5 and costNum 200.
            // Int32.Parse throws if either part is not a number.
            output = res.cost.Split('|');

            costId = Int32.Parse(output[0]);
            costNum = Int32.Parse(output[1]);
            _ItemCost.sprite = Cfg.Item.GetItemIcon2(costId);

            _CountCost.text = costNum.ToString();

            _ItemCost.gameObject.SetActive(true);
            _CountCost.gameObject.SetActive(true);
            _CountCost2.gameObject.SetActive(false);
        }
        else
        {
            // costId must be reset because the instance is reused across Show calls; a stale id
            // would make confirm demand the previous cost.
            costId = 0;
            _CountCost2.text = Lang.Get("采集");
            _ItemCost.gameObject.SetActive(false);
            _CountCost.gameObject.SetActive(false);
            _CountCost2.gameObject.SetActive(true);
        }

        _Title.text = String.Format(Lang.Get("采集") + " {0}", resInfo.GetDetailInfo().name);

        JDDebug.Dump(resInfo, "ShowFarmResInfo");

    }

    public void Show(P_WorldUnitInfo info)
    {
        UI.gameObject.SetActive(true);
        SetInfo(info);
    }

    public void OnClose()
    {
        UI.gameObject.SetActive(false);
    }

}
