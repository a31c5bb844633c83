/*
 * Shows a small panel for a world unit with its name and icon, and a confirm button that opens the
 * fleet action dialog for it. InitRef binds controls and must precede Show, which activates the
 * panel and calls SetInfo to store the planet the confirm handler uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PlnDlg_landType601
{
    private ObjectGroup UI;
    private Text _Title;
    private Image _Item;
    private Button _BtnClose, _BtnConfirm;

    private Dialog mainDialog;
    private int costId = 0;
    private int costNum = 0;

    private P_WorldUnitInfo planetInfo;

    public void InitRef(ObjectGroup obj, Dialog main)
    {
        mainDialog = main;

        UI = obj;
        _Title = UI.Get<Text>("_Title");
        _Item = UI.Get<Image>("_Item");
        _BtnClose = UI.Get<Button>("_BtnClose");
        _BtnConfirm = UI.Get<Button>("_BtnConfirm");

        _BtnClose.onClick.AddListener(Close);
        _BtnConfirm.onClick.AddListener(() =>
        {
            // The fleet dialog gets the planet stored by the last SetInfo, and the owning dialog
            // then closes.
            var dialog = DialogManager.Show<_D_FleetAction_base>();
            dialog.OnShow(planetInfo);
            Close();
        });
    }

    private void Close()
    {
        mainDialog.Close();
    }

    private void SetInfo(P_WorldUnitInfo info)
    {
        JDDebug.Dump(info, "_PD_landType601.SetInfo");

        planetInfo = info;

        _Title.text = planetInfo.planet_name2;
        _Item.sprite = WorldUtils.GetPlanetIcon(info);
        // For planets of the player's own league, confirm is hidden and close is centred. For
        // other planets, confirm shows and close moves 84 units left.
        if(Singleton<PlayerInfo>.Instance.IsMyLeague(planetInfo.league_id))
        {
            _BtnConfirm.gameObject.SetActive(false);
            _BtnClose.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            _BtnConfirm.gameObject.SetActive(true);
            _BtnClose.transform.localPosition = new Vector3(-84f, 0f, 0f);
        }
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
