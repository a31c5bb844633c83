/*
 * Reference-counted touch blocker: each SetBlock(true) must be matched by a SetBlock(false), and
 * the object stays active while any request is outstanding.
 */
using UnityEngine;

public class _TouchBlockLayer : MonoBehaviour
{
    private static _TouchBlockLayer _instance;
    public static _TouchBlockLayer Instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
    
    private int _blockCount;
    GameObject _gameObject;

    private void Awake()
    {
        Instance = this;
        _gameObject = gameObject;
        _gameObject.SetActive(false);
        _blockCount = 0;
    }
    
    public void SetBlock(bool enable)
    {
        if (enable) {
            _blockCount++;
        }
        else if (_blockCount > 0) {
            _blockCount--;
        }
        bool _b = _blockCount > 0;
        if (_b != _gameObject.activeSelf) {
            _gameObject.SetActive(_b);
        }
    }

    /// <summary>
    /// Drops every outstanding request at once; for example, two pending blocks are discarded and
    /// the layer hides.
    /// </summary>
    public void Clear()
    {
        _blockCount = 0;
        _gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        Instance = null;
    }
}
