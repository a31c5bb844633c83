/*
 * Spins a ship model's root endlessly around its local Y axis while a looping sound plays on the
 * ship. StartAnimation sets up the sound, restores the starting pose and starts the tween; Clear
 * stops the spin.
 */
using DG.Tweening;
using UnityEngine;

public class _ShipRotateOnly
{
    private GameObject _ship;
    [SerializeField]
    private GameObject _shipRoot;

    private AudioSource _audioSource;
    private Tween _rotateTweener;

    public Transform transform { get; set; }
    private float RotateTime = 10f;
    /// <summary>
    /// Starting yaw that ResetRotation restores before each spin.
    /// </summary>
    private readonly Vector3 _rotateValue = new Vector3(0, -145, 0);
    public _ShipRotateOnly(Transform trans)
    {
        transform = trans;
        _shipRoot = trans.Find("Ship").gameObject;
    }

    void ResetRotation()
    {
        _ship.transform.localPosition = Vector3.zero;
        _shipRoot.transform.localEulerAngles = _rotateValue;
    }

    public void Clear()
    {
        if (_rotateTweener != null)
        {
            _rotateTweener.Kill();
            _rotateTweener = null;
        }
    }

    public void StartAnimation(GameObject ship)
    {
        _ship = ship;
        StartRotateAudio();
        ResetRotation();

        if (_ship != null)
        {
            ShowShipRotateTween();
        }
    }


    Tween RotateSelf()
    {
        return _shipRoot.transform.DORotate(new Vector3(0, 360, 0), RotateTime, RotateMode.LocalAxisAdd);
    }


    void ShowShipRotateTween()
    {
        if (_rotateTweener != null)
        {
            _rotateTweener.Kill();
            _rotateTweener = null;
        }

        // Each 10-second linear 360-degree turn restarts itself on completion, so the spin
        // continues until Clear kills it.
        _rotateTweener = RotateSelf().SetEase(Ease.Linear).OnComplete(ShowShipRotateTween);
    }


    /// <summary>
    /// Reuses the ship's AudioSource or adds one, and sets it to loop before playing.
    /// </summary>
    private void StartRotateAudio()
    {
        _audioSource = _ship.GetComponent<AudioSource>();
        if (_audioSource == null)
        {
            _audioSource = _ship.AddComponent<AudioSource>();
        }

        _audioSource.loop = true;
        Game.Instance.AudioManager.PlaySound(_audioSource, 76);
    }
}
