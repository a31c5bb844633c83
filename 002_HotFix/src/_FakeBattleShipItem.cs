/*
 * Drives a scripted group of attack ships in the city. Awake wires every clickable part to one
 * click handler and shows the attack warning. One of the two Init methods builds the weapon
 * controllers, and Update ticks them. A click hides the hint effect, announces a battle attempt
 * and requests a mission battle from the server. The reply either shows the battle report or
 * cancels the attempt and shows the error text.
 */
using System.Collections.Generic;

using UnityEngine;


public class _FakeBattleShipItem : JDBehaviour, IUpdate
{
    /// <summary>
    /// All clickable parts under this object; each one triggers OnClick.
    /// </summary>
    private _ModelClickable[] _listeners;

    /// <summary>
    /// Filled by InitWeaponController1 or InitWeaponController2. Each call appends, so after a
    /// single call the list holds six or three controllers.
    /// </summary>
    private readonly List<WeaponController> _controllers = new List<WeaponController>();

    public GameObject _moveTarget;

    private Transform[] _weaponNodes;

    private Transform[] _hitNodes;

    /// <summary>
    /// Click-hint effect, placed on the first clickable part only; null when there are no clickable
    /// parts.
    /// </summary>
    private EffectClickableGuideShip _effect;

    public GameObject gameObject
    {
        get
        { 
            return base.gameObject;
        }
        set
        { 
            base.gameObject = value;
        }
    }
    
    public override void Awake() 
    {
        _moveTarget = gameObject.GetComponent<ObjectGroup>().GetGO("__MoveTarget");
        _listeners = transform.GetComponentsInChildren<_ModelClickable>();
        // The effect is created only when at least one clickable child exists, which is why
        // OnClick null-checks it.
        if (_listeners.Length > 0)
        {
            _effect = new EffectClickableGuideShip(_listeners[0].transform);
        }
        
        for (int i = 0; i < _listeners.Length; i++)
        {
            _listeners[i].OnClick = OnClick;
        }

        WarningUI.ShowAttackWarning();
    }

    public void InitWeaponController1()
    {
        // Six weapon nodes, two per ship, each paired with the hit node at the same array index.
        _weaponNodes = new Transform[]
        {
            transform.Find("ship1/attack/Weapon/w_node_1"),
            transform.Find("ship1/attack/Weapon/w_node_2"),
            transform.Find("ship2/attack/Weapon/w_node_1"),
            transform.Find("ship2/attack/Weapon/w_node_2"),
            transform.Find("ship3/attack/Weapon/w_node_1"),
            transform.Find("ship3/attack/Weapon/w_node_2"),
        };
        _hitNodes = new Transform[]
        {
            transform.Find("ship1/atk02_hit01"),
            transform.Find("ship1/atk02_hit02"),
            transform.Find("ship2/atk02_hit01"),
            transform.Find("ship2/atk02_hit02"),
            transform.Find("ship3/atk02_hit01"),
            transform.Find("ship3/atk02_hit02")
        };
        // Both controllers of a ship share the same fourth argument (0, 0.5 and 1 for ships 1 to
        // 3) and the same timing array. Ship 2's array swaps the last two entries of the others.
        _controllers.Add(new WeaponController(_weaponNodes[0], WeaponEffectType.Cannon,
                                              _hitNodes[0], 0f, new[] { 1f, 1.5f, 1.2f, 1f }));
        _controllers.Add(new WeaponController(_weaponNodes[1], WeaponEffectType.Cannon,
                                              _hitNodes[1], 0f, new[] { 1f, 1.5f, 1.2f, 1f }));

        _controllers.Add(new WeaponController(_weaponNodes[2], WeaponEffectType.Cannon,
                                              _hitNodes[2], 0.5f, new[] { 1f, 1.5f, 1f, 1.2f }));
        _controllers.Add(new WeaponController(_weaponNodes[3], WeaponEffectType.Cannon,
                                              _hitNodes[3], 0.5f, new[] { 1f, 1.5f, 1f, 1.2f }));
        _controllers.Add(new WeaponController(_weaponNodes[4], WeaponEffectType.Cannon,
                                              _hitNodes[4], 1f, new[] { 1f, 1.5f, 1.2f, 1f }));
        _controllers.Add(new WeaponController(_weaponNodes[5], WeaponEffectType.Cannon,
                                              _hitNodes[5], 1f, new[] { 1f, 1.5f, 1.2f, 1f }));
    }

    public void InitWeaponController2()
    {
        // One weapon node and one hit node per ship, using only the first node of each.
        _weaponNodes = new Transform[]
        {
            transform.Find("ship1/attack/Weapon/w_node_1"),
            transform.Find("ship2/attack/Weapon/w_node_1"),
            transform.Find("ship3/attack/Weapon/w_node_1"),
        };
        _hitNodes = new Transform[]
        {
            transform.Find("ship1/atk02_hit01"),
            transform.Find("ship2/atk02_hit01"),
            transform.Find("ship3/atk02_hit01"),
        };
    
        // Laser controllers with fourth arguments 0, 0.5 and 1.2, each with an eight-entry array
        // that differs per ship.
        _controllers.Add(new WeaponController(_weaponNodes[0], WeaponEffectType.Laser,
                                              _hitNodes[0], 0f, new[] { 2f, 2f, 1.7f, 0.3f, 2.5f, 2, 1.5f, 1.5f }));
        _controllers.Add(new WeaponController(_weaponNodes[1], WeaponEffectType.Laser,
                                              _hitNodes[1], 0.5f, new[] { 2f, 2f, 1.7f, 2.5f, 0.3f, 2.5f, 1f, 1.5f }));
        _controllers.Add(new WeaponController(_weaponNodes[2], WeaponEffectType.Laser,
                                              _hitNodes[2], 1.2f, new[] { 2f, 2f, 1.7f, 0.3f, 1.5f, 2, 2.5f, 1.5f }));
    }

    private void OnClick()
    {
        if (_effect != null)
        {
            _effect.HideEffect();
        }
        
        Game.Instance.AudioManager.PlaySound(AudioType.Self, 010);
        // TryEnterBattle is broadcast before the request, and the error path broadcasts
        // CancelEnterBattle. Listeners therefore see a start and, on failure, a matching cancel.
        EventCenter.Instance.TryEnterBattle.Broadcast();
        // The request body is null. On success the warning shown in Awake is closed, the shipyard
        // is refreshed and the returned battle_report is shown.
        Rpc.SendWithTouchBlocking<P_DoMissionBattle>("doMissionBattle", null, delegate(P_DoMissionBattle data)
        {
            WarningUI.CloseAttackWarning();
            Uinfo.Instance.ShipYard.Refresh(null);
            _Battle.Instance.Show(data.battle_report);
        }, delegate(string msg)
        {
            EventCenter.Instance.CancelEnterBattle.Broadcast();
            Alert.Ok(msg);
        });
    }
    
    /// <summary>
    /// Ticks every controller in list order once per call.
    /// </summary>
    public void Update()
    {
        for (int i = 0; i < this._controllers.Count; i++)
        {
            this._controllers[i].Update();
        }
    }

    /// <summary>
    /// Reply shape of doMissionBattle; only battle_report is read.
    /// </summary>
    public class P_DoMissionBattle
    {
        public P_Battle battle_report;
    }
}
