/*
 * Drives the action panel shown for a planet owned by someone else. Init looks up the page's
 * buttons and texts and creates a production item module. SetButtonClick wires clicks to dialogs,
 * and SetFunction decides which buttons show and where they sit, based on the planet's npc_status
 * and ai_npc_type. Each handler reads the planet through GetPlanetInfo from the base page, so it
 * acts on whatever planet was last shown. Starting an attack first runs local checks on level and
 * protection, then asks the server for the planet's war list before the attack dialog opens.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _PlnDlg_Enemy : _PlanetPage_player
{
    /// <summary>
    /// _btnCantAtk is only hidden or repositioned in this class; no click handler is attached to it
    /// here.
    /// </summary>
    private Button _btnAtk;
    private Button _btnCantAtk;
    private _PlnItemMod _itemMod;
    private Button _btnReconnaissance;
    private Button _btn_ActiveSpecialAttack;
    private Text _txt_SpecialAttack;
    private Text _textDef;

    public override void Init(GameObject obj, _D_Top_Star a)
    {
        base.Init(obj, a);
        _btnAtk = UI.Get<Button>("_btnAtk");
        _btnCantAtk = UI.Get<Button>("_btnCantAtk");
        _btnReconnaissance = UI.Get<Button>("_btnReconnaissance");
        _btn_ActiveSpecialAttack = UI.Get<Button>("_btn_ActiveSpecialAttack");
        _txt_SpecialAttack = UI.Get<Text>("_txt_SpecialAttack");
        _textDef = UI.Get<Text>("_text_Def");
        // The module is added as a behaviour on the _itemMod child and put in its enemy mode;
        // SetFunction later fills it with production entries.
        _itemMod = UI.GetGO("_itemMod").AddBehaviour<_PlnItemMod>();
        _itemMod.Init((int)_PlnDlg_ItemModEnum.ModEnemy);
    }

    void OpenAttackPlayerDialog()
    {
        var dialog = DialogManager.Show<_D_CreateAttackPlayer>();
        dialog.OnShow(GetPlanetInfo());
        Close();
    }

    void AtkPlayer()
    {
        // Three gates run in order. A commander level below 30 shows an alert, then an active
        // protection window (longProtectTime later than the server clock) shows another, and only
        // after both pass is the server asked for the war list. Example: with ulevel 29 the first
        // alert fires and no network call is made.
        if (Uinfo.Instance.Player.Info.ulevel < 30)
        {
            Alert.Ok(string.Format(Lang.Get("指挥官不足{0}级，无法发起基地战"), 30));
            return;
        }

        if (GetPlanetInfo().longProtectTime > TimeManager.ServerTimestamp)
        {
            Alert.Ok(Lang.Get("目标处于保护状态"));
            return;
        }

        WorldNetwork.Inst.GetPlanetWarInfoBase(GetPlanetInfo().planet_id,
            (data) =>
            {
                for (int i = 0, count = data.Count; i < count; i++)
                {
                    // If any entry's uid matches the current user, an alert blocks a repeat base
                    // war and the dialog stays closed.
                    if (data[i].uid == User.Uid)
                    {
                        Alert.Ok(Lang.Get("无法对同一玩家重复发起基地战"));
                        return;
                    }
                }

                OpenAttackPlayerDialog();
            },
            OpenAttackPlayerDialog
        );
    }

    public override void SetButtonClick()
    {
        base.SetButtonClick();
        _btn_ActiveSpecialAttack.onClick.AddListener(() =>
            {
                var dialog = DialogManager.Show<_D_UseRemain>();
                dialog.OnShow(GetPlanetInfo());
                // The special-attack dialog closes this page, unlike reconnaissance below, which
                // leaves it open.
                Close();
            }
        );
        _btnAtk.onClick.AddListener(AtkPlayer);
        _btnReconnaissance.onClick.AddListener(() =>
        {
            // A planet with land_lv 0 cannot be scouted, so its reconnaissance dialog never opens.
            if (GetPlanetInfo().land_lv == 0)
            {
                Alert.Ok(Lang.Get("0级基地不可被侦查"));
                return;
            }

            var dialog = DialogManager.Show<_D_Reconnaissance>();
            dialog.OnShow(GetPlanetInfo());
        });
    }

    public override void SetFunction()
    {
        base.SetFunction();

        _itemMod.ShowProduction("1,2,3", 0);

        // Reconnaissance shows only once tech 10001 is finished; the npc_status branches below can
        // still override this.
        _btnReconnaissance.gameObject.SetActive(Uinfo.Instance.Tech.HasFinished(10001));

        // The attack button's sprite is chosen by whether a fleet is free.
        WorldUtils.SetAtkButtonSprite(_btnAtk, Singleton<WorldFleetInfo>.Instance.CheckFleetFree());

        _btnCantAtk.gameObject.SetActive(false);
        var info = GetPlanetInfo();

        // The troop text shows only for non-idle planets. The current count is orange when below
        // the total (400/1000) and green when it has reached it (1000/1000).
        _textDef.gameObject.SetActive(false);
        if(info.npc_status != (int)NpcStatus.Idle)
        {
            _textDef.gameObject.SetActive(true);
            if(info.nowleft < info.allleft)
                _textDef.text = string.Format("{0} <Color=#ff6600ff>{1}</Color>/{2}", Lang.Get("兵力"), GLobal.NumFormat(info.nowleft), GLobal.NumFormat(info.allleft));
            else
                _textDef.text = string.Format("{0} <Color=#00FF33FF>{1}</Color>/{2}", Lang.Get("兵力"), GLobal.NumFormat(info.nowleft), GLobal.NumFormat(info.allleft));
        }

        _btnAtk.gameObject.SetActive(true);
        _btnCollection.gameObject.SetActive(false);
        // Status value 1 hides every action button this class controls.
        if (info.npc_status == 1)
        {
            _btn_ActiveSpecialAttack.gameObject.SetActive(false);
            _btnAtk.gameObject.SetActive(false);
            _btnCantAtk.gameObject.SetActive(false);
            _btnReconnaissance.gameObject.SetActive(false);
        }
        else if (info.npc_status == (int)NpcStatus.EmptyStar)
        {
            _btnAtk.gameObject.SetActive(true);
            _btnReconnaissance.gameObject.SetActive(true);
            _btnCantAtk.gameObject.SetActive(false);
            _btn_ActiveSpecialAttack.gameObject.SetActive(false);
            // With a single visible action, the attack button takes the single-button slot.
            _btnAtk.transform.localPosition = _PlanetPage.BUTTON_POSITION_SINGLE[0];
        }
        else if (info.npc_status == (int)NpcStatus.AbandonStar)
        {
            _btnCollection.gameObject.SetActive(false);
            _btn_ActiveSpecialAttack.gameObject.SetActive(false);
            _btnAtk.gameObject.SetActive(false);
            _btnCantAtk.gameObject.SetActive(false);
            _btnReconnaissance.gameObject.SetActive(false);
        }
        else
        {
            var planetInfo = GetPlanetInfo();
            // A usable remain against this enemy puts special attack and attack side by side in
            // the two double slots. Otherwise attack takes the single slot, and Online AI planets
            // also hide reconnaissance.
            if (Singleton<RemainsInfo>.Instance.ExistUseRemainToEnemy(planetInfo))
            {
                _btn_ActiveSpecialAttack.gameObject.SetActive(true);
                _btn_ActiveSpecialAttack.transform.localPosition = _PlanetPage.BUTTON_POSITION_DOUBLE[0];

                _btnAtk.transform.localPosition = _PlanetPage.BUTTON_POSITION_DOUBLE[1];
                _btnCantAtk.transform.localPosition = _PlanetPage.BUTTON_POSITION_DOUBLE[1];
            }
            else if (info.ai_npc_type == (int)NpcType.Online)
            {
                _btn_ActiveSpecialAttack.gameObject.SetActive(false);
                _btnAtk.transform.localPosition = _PlanetPage.BUTTON_POSITION_SINGLE[0];
                _btnCantAtk.transform.localPosition = _PlanetPage.BUTTON_POSITION_SINGLE[0];
                _btnReconnaissance.gameObject.SetActive(false);
            }
            else
            {
                _btn_ActiveSpecialAttack.gameObject.SetActive(false);
                _btnAtk.transform.localPosition = _PlanetPage.BUTTON_POSITION_SINGLE[0];
                _btnCantAtk.transform.localPosition = _PlanetPage.BUTTON_POSITION_SINGLE[0];
            }
        }

    }
}
