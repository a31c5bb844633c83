/*
 * A clickable rescue ship that stays still until tapped, then plays its animation once and reports
 * the rescue. Create attaches the item and places the configured ship model inside the animated
 * target. A click enables the animator and plays two sounds. Once the current clip has played
 * through, Update removes the guide ship through _CityGuideShip and sends the rescue request.
 */
using System.Collections;

using UnityEngine;


public class _RescueShipItem : JDBehaviour, IUpdate
{
    private Animator _animator;

    private GameObject _effect;

    private _ModelClickable _listener;

    /// <summary>
    /// Guide index given to Create. It serves as the ship id for the model and as the key for
    /// deleting this ship from _CityGuideShip.
    /// </summary>
    private int _index;

    public GameObject MoveTarget;

    private EffectClickableGuideShip _clickableEffect;
    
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
    
    public static _RescueShipItem Create(GameObject go, int index)
    {
        _RescueShipItem item = go.AddBehaviour<_RescueShipItem>();
        item._index = index;
        // SetShip parents the model under _animator, which Awake assigns, so Awake must already
        // have run when AddBehaviour returns.
        item.SetShip(index);
        return item;
    }

    private void SetShip(int shipid)
    {
        // Ids missing from PlayerData leave the target without a ship model.
        if (Cfg.Ship.PlayerData.ContainsKey(shipid))
        {
            GameObject gameObject = GameObject.Instantiate(Cfg.Ship.GetShipPfb(shipid), _animator.transform, false);
            gameObject.SetLayerToChildren(15);
        }
    }
    
    public override void Awake() 
    {
        ObjectGroup _objectGroup = this.transform.GetComponent<ObjectGroup>();
        this._animator = _objectGroup.Get<Animator>("__RescueTarget");
        this._effect = _objectGroup.GetGO("__Effect");
        this._listener = _objectGroup.Get<_ModelClickable>("__Mesh");
        this.MoveTarget = _objectGroup.GetGO("__RescueTarget");
        // The animator and the look-at script start disabled and the target's rotation is reset,
        // so the ship stays still until OnClick turns them on.
        this._animator.enabled = false;
        AlwaysLookAtNextPosition component = _animator.gameObject.GetComponent<AlwaysLookAtNextPosition>();
        if (component)
        {
            component.enabled = false;
        }
        this._animator.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        this._listener.OnClick = OnClick;

        _clickableEffect = new EffectClickableGuideShip(_listener.transform);
    }

    public void Update()
    {
        // normalizedTime reaches 1 once the current state has played through one time. The clip
        // count check skips frames with no clip on layer 0.
        if (this._animator.GetCurrentAnimatorClipInfoCount(0) > 0 && this._animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
        {
            _CityGuideShip.Instance.DeleteGuideShip(1, _index);
            Rpc.SendWithTouchBlocking<P_None>("rescueMissionShip", "[]", delegate(P_None data) { }, null);
        }
    }

    private void OnClick()
    {
        StartCoroutine(this.PlaySound());
        // Removing the listeners makes the click a one-shot.
        this._listener.RemoveAllListener();
        this._animator.enabled = true;
        AlwaysLookAtNextPosition component = _animator.gameObject.GetComponent<AlwaysLookAtNextPosition>();
        if (component)
        {
            component.enabled = true;
        }
        this.HideEffect();
    }
    
    private IEnumerator PlaySound()
    {
        Game.Instance.AudioManager.PlaySound(AudioType.Self, 101);
        // The second sound plays 1.4 seconds after the first.
        yield return new _WaitForSeconds(1.4f);
        Game.Instance.AudioManager.PlaySound(AudioType.Common, 064);
    }
    
    public void OnShowClickableEffect()
    {
        _effect.SetActive(true);
    }

    /// <summary>
    /// Turns off the effect object and the click hint together.
    /// </summary>
    public void HideEffect()
    {
        _effect.SetActive(false);
        
        if (_clickableEffect != null)
        {
            _clickableEffect.HideEffect();
        }
    }
}
