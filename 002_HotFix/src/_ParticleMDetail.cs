/*
 * Shows details of a clicked particle and, when one is equipped, the equipped particle beside it,
 * keeping both panels the same height. Awake measures layout references once, and OnShow passes
 * those sizes to each panel. RefreshTs is called repeatedly with the current time to update both
 * countdowns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _ParticleMDetail : JDBehaviour
{
    private P_ParticleM _equipedP;
    private P_ParticleM _clickedP;
    private int _shipid;
    private _ParticleMDetailItem1 _equiped;
    private _ParticleMDetailItem2 _clicked;
    private float _minSize;
    private float _maxSize;
    private float _diffSize;

    public override void Awake()
    {
        base.Awake();
        _equiped = transform.Find("01").gameObject.AddBehaviour<_ParticleMDetailItem1>();
        _clicked = transform.Find("02").gameObject.AddBehaviour<_ParticleMDetailItem2>();
        _minSize = transform.Find<RectTransform>("Refer_min").rect.height;
        _maxSize = transform.Find<RectTransform>("Refer_max").rect.height;
        var descHight = transform.Find<RectTransform>("01/Scroll View/Viewport/TextProperty").rect.height;
        var detailHight = transform.Find<RectTransform>("01").rect.height;
        // Panel height minus its description text height, which is the fixed space around the
        // description. Panels add it back when they size themselves.
        _diffSize = detailHight - descHight;
    }

    public void OnShow(P_ParticleM equipedP, P_ParticleM clickedP, int shipId)
    {
        if (clickedP == null)
        {
            // A clicked particle is required; only the equipped one may be null, in which case its
            // panel is hidden.
            throw new Exception("clickedP should not be null");
        }

        _equipedP = equipedP;
        _clickedP = clickedP;
        _shipid = shipId;
        _clicked.Refresh(_clickedP, shipId, _minSize, _maxSize, _diffSize);
        if (_equipedP != null)
        {
            _equiped.gameObject.SetActive(true);
            _equiped.Refresh(_equipedP, _minSize, _maxSize, _diffSize);
            // Both panels take the taller of the two heights so they line up.
            float newHight = Mathf.Max(_clicked.GetHeight(), _equiped.GetHeight());
            _clicked.ResetHeight(newHight);
            _equiped.ResetHeight(newHight);
        }
        else
        {
            _equiped.gameObject.SetActive(false);
        }
    }

    public void RefreshTs(long ts)
    {
        if (_equipedP != null)
        {
            _equiped.RefreshTs(ts);
        }

        if (_clickedP != null)
        {
            _clicked.RefreshTs(ts);
        }
    }
}
