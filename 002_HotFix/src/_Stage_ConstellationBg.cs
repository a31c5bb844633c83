/*
 * Drives a parallax starfield behind the stage list with three stacked _ConstellationMap layers.
 * Init places it from a row number and scroll position, and Move shifts it by a third of the
 * scroll delta. SetPosition recycles the layers when the root drifts past either edge by rotating
 * _bgList, resetting the position and changing _currentConstellationId. While scrolling, each
 * layer's alpha follows its vertical place in the dialog camera's view. In Update, once there is
 * no press for 0.25 seconds, all layers fade toward StopAlpha.
 */
using HotFix;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _Stage_ConstellationBg : JDBehaviour, IUpdate
{
    /// <summary>
    /// Offset in local units from each recycle threshold, and the position the root is reset to
    /// after a recycle.
    /// </summary>
    int MinDistance = 200;
    private List<_ConstellationMap> _bgList;
    /// <summary>
    /// Stage rows covered by one constellation. Row 27 gives id 27/18+1 = 2.
    /// </summary>
    private readonly int _moveRowsPerMap = 18;
    private readonly int _totalMapCount = 12;
    /// <summary>
    /// The background moves one unit for every three units of scroll.
    /// </summary>
    private readonly float _moveRate = 1f / 3f;
    private readonly float StopAlpha = 0.4f;
    private RectTransform _bgRoot;
    private int _stageHeight;
    private float _y;
    private int _currentConstellationId;
    private Camera _dialogCamera;

	public GameObject gameObject { get => base.gameObject; set => base.gameObject = value; }

	public override void Awake()
    {
        _bgRoot = transform.GetComponent<RectTransform>();
        _bgList = new List<_ConstellationMap>
        {
            transform.Find<RectTransform>("Stars1").gameObject.AddBehaviour<_ConstellationMap>(),
            transform.Find<RectTransform>("Stars2").gameObject.AddBehaviour<_ConstellationMap>(),
            transform.Find<RectTransform>("Stars3").gameObject.AddBehaviour<_ConstellationMap>()
        };

        SetSibling();
    }

    private string NumToStr(int i)
    {
        return (i <= 9 ? "0" : "") + i;
    }

    public void Init(int row, float pos, int stageHeight)
    {
        // Only the first non-zero stageHeight is kept, and later calls reuse it.
        if (_stageHeight == 0)
            _stageHeight = stageHeight;

        _currentConstellationId = row / _moveRowsPerMap + 1;

        RefreshConstellationImage();

        // Places the root by the row's place within its constellation, plus the scroll offset. For
        // row 27, 27%18 = 9 gives 0.5 - 9/18 = 0, so only (pos - 0.5) * stageHeight remains.
        transform.localPosition = Vector3.up
                                  * ((_bgRoot.rect.height * (0.5f - (row % _moveRowsPerMap) / (float)_moveRowsPerMap) * _moveRate) + (pos - 0.5f) * _stageHeight);

        SetPosition();
    }

    public void Move(float delta)
    {
        transform.Translate(0, delta * _moveRate, 0);

        SetPosition();
    }

    private void SetPosition()
    {
        _y = transform.localPosition.y;
        // Resetting the idle timer here means any movement postpones the settle fade in Update.
        interval = 0;

        foreach (var item in _bgList)
        {
            item.StopFade();
        }

        // Past the lower threshold, the last layer is rotated to the front and the root jumps back
        // to +MinDistance. The id then advances, so the maps shift one constellation forward. The
        // upper branch mirrors this in the other direction.
        if (_y <= MinDistance - _bgRoot.rect.height * _moveRate)
        {
            var temp = _bgList[2];
            _bgList[2] = _bgList[1];
            _bgList[1] = _bgList[0];
            _bgList[0] = temp;

            SetSibling();

            transform.localPosition = Vector3.up * MinDistance;

            _currentConstellationId++;

            RefreshConstellationImage();
        }
        else if (_y >= _bgRoot.rect.height * _moveRate - MinDistance)
        {
            var temp = _bgList[0];
            _bgList[0] = _bgList[1];
            _bgList[1] = _bgList[2];
            _bgList[2] = temp;

            SetSibling();

            transform.localPosition = Vector3.down * MinDistance;

            _currentConstellationId--;

            RefreshConstellationImage();
        }
        else
        {
            if (_dialogCamera == null)
                _dialogCamera = DialogManager.GetDialogCamera();

            if (_dialogCamera == null)
                return;

            for (int i = 0; i < _bgList.Count; i++)
            {
                float val = _dialogCamera.WorldToViewportPoint(_bgList[i].transform.position).y;

                // Alpha is 0.6 at the viewport's vertical centre and falls by 0.8 per unit of
                // distance from it, to 0.2 at the edges. This value is not clamped here.
                _bgList[i].DoFade(1 * (0.6f - 0.8f * Mathf.Abs(val - 0.5f)), 0);
            }
        }
    }

    private void SetSibling()
    {
        _bgList[0].transform.SetSiblingIndex(0);
        _bgList[1].transform.SetSiblingIndex(1);
        _bgList[2].transform.SetSiblingIndex(2);
    }

    /// <summary>
    /// Numbers 1 to 12 show that map, and numbers above 12 wrap by modulo, so 13 shows map 1.
    /// Numbers below 1 hide the layer.
    /// </summary>
    private void SetConstellationImage(int index, int num)
    {
        var cmap = _bgList[index];

        if (num >= 1 && num <= _totalMapCount)
        {
            cmap.RefreshMap(num);
        }
        else if (num > _totalMapCount)
        {
            cmap.RefreshMap(num % _totalMapCount);
        }
        else
        {
            cmap.Hide();
        }

    }

    /// <summary>
    /// Layer 0 gets the next constellation, layer 1 the current one and layer 2 the previous one.
    /// </summary>
    private void RefreshConstellationImage()
    {
        SetConstellationImage(0, _currentConstellationId + 1);
        SetConstellationImage(1, _currentConstellationId);
        SetConstellationImage(2, _currentConstellationId - 1);

        if (_dialogCamera == null)
            _dialogCamera = DialogManager.GetDialogCamera();

        if (_dialogCamera == null)
            return;

        for (int i = 0; i < _bgList.Count; i++)
        {
            float val = _dialogCamera.WorldToViewportPoint(_bgList[i].transform.position).y;

            // Clamping to 0..1 keeps the computed alpha between 0.2 and 0.6.
            val = Math.Min(Math.Max(val, 0), 1);

            _bgList[i].DoFade(1 * (0.6f - 0.8f * Mathf.Abs(val - 0.5f)), 0);
        }
    }

    public void SetAlphaWhenStopScroll()
    {
        for (int i = 0, c = _bgList.Count; i < c; i++)
        {
            var map = _bgList[i];
            map.DoFade(StopAlpha, 1);
        }
    }

    float interval;

    public void Update()
    {
        // Runs only while the "_D_Stages" dialog is shown.
        if (!DialogManager.IsDialogShown("_D_Stages"))
            return;

        if (Input.GetMouseButton(0) || Input.touchCount > 0)
        {
            // A press over a UI element resets the idle timer. A press elsewhere leaves the timer
            // as it is.
            if (EventSystem.current.IsPointerOverGameObject()
                || (Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)))
            {
                interval = 0;
                return;
            }
        }
        else
        {
            interval += Time.deltaTime;

            if (interval >= 0.25f)
            {
                interval = 0;

                // Fades toward StopAlpha only when the middle layer is more than 0.02 away from
                // it.
                if (Math.Abs(_bgList[1].Alpha - StopAlpha) > 0.02f)
                    SetAlphaWhenStopScroll();
            }
        }
    }
}
