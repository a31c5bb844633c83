/*
 * Scales the registered transforms up and down in a repeating breathing cycle. Init must run
 * before Add, because Init creates the item list. Init also hands Update to a ZensaDexObjectTimer
 * bound to the root object. Each Update advances one shared phase and writes the same scale to
 * every live, active item.
 */
using System.Collections.Generic;
using UnityEngine;

public class _BreathLight : IUpdate {
    Transform _transform;
    public GameObject gameObject {
        get;
        private set;
    }

    float _cycle;//周期
    float _maxDeltaScale = 0.35f;//最大变化的比百分比

    float _startTime;
    float _scaleValue;

    List<Transform> _itemList;

    public void Init(Transform root, float cycle) {
        _transform = root;
        gameObject = root.gameObject;
        _cycle = cycle;

        _startTime = 0;

        _itemList = new List<Transform>();

        ZensaDexObjectTimer.StartNew(gameObject, 0, Update);
    }

    public void Add(Transform transform) {
        _itemList.Add(transform);
    }

    public void Update() {
        // The phase wraps into [0, _cycle). Scale rises in the first half and falls in the second,
        // peaking at 1 + 0.35 × 0.5 = 1.175. Example: with cycle 2, a phase of 0.5 is fraction
        // 0.25, giving scale 1.0875.
        _startTime = (_startTime + Time.deltaTime) % _cycle;
        _scaleValue = _startTime / _cycle;
        if (_scaleValue < 0.5f) {
            _scaleValue = 1 + _maxDeltaScale * _scaleValue;
        } else {
            _scaleValue = 1 + _maxDeltaScale * (1 - _scaleValue);
        }
        var scale = new Vector3(_scaleValue, _scaleValue, 1);
        // Walking the list backwards lets RemoveAt drop destroyed transforms without skipping the
        // next item. Inactive items keep their last scale.
        for (int i = _itemList.Count - 1; i >= 0; i--) {
            if (_itemList[i] != null) {
                if (_itemList[i].gameObject.activeInHierarchy) {
                    _itemList[i].localScale = scale;
                }
            } else {
                _itemList.RemoveAt(i);
            }
        }
    }
}
