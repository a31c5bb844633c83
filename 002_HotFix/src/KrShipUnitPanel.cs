/*
 * Shows a fundraising button and countdown above a planet while its ufs_ets end time is still
 * ahead of server time; clicking calls AddGridHighLight_11x11 with the planet's extra_int.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class KrShipUnitPanel : UnitPanel
{
    Button _raiseFunds;
    _TextCountTime _raiseFundsTs;

    public override void Load()
    {
        base.Load();

        // Null guards make Load repeatable without stacking listeners.
        if (_raiseFunds == null)
        {
            _raiseFunds = GetPlanetUIObj("Button_KrShip").GetComponent<Button>();

            _raiseFunds.transform.localPosition = new Vector3(0f, 8f, 0f);
            _raiseFunds.onClick.AddListener(() => {
                WorldConfig.WorldController.AddGridHighLight_11x11(_planetInfo.extra_int);
            });
        }

        if (_raiseFundsTs == null)
        {
            _raiseFundsTs = GetPlanetUIObj("TextKrShipTime").GetComponent<_TextCountTime>();
        }
    }

    public override void RefreshInfo(P_WorldUnitInfo info, PlanetType planetType, PlanetType npcPlanetType)
    {
        base.RefreshInfo(info, planetType, npcPlanetType);
        // Once ufs_ets is at or before the server timestamp, the button is hidden on the next
        // refresh.
        if (_planetInfo.ufs_ets > TimeManager.ServerTimestamp)
        {
            _raiseFunds.gameObject.SetActive(true);
            // Counts down to ufs_ets with a running label and an end label; the completion
            // callback does nothing.
            _raiseFundsTs.Set(_planetInfo.ufs_ets, Lang.Get("集资") + " {0}", Lang.Get("集资结束"), () => { });
        }
        else
        {
            _raiseFunds.gameObject.SetActive(false);

            _raiseFunds.gameObject.SetActive(false);
        }
    }
}
