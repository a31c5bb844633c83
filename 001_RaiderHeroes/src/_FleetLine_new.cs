/*
 * Moves a chain of 15 arrow objects, found under Db_lightObject/Repeat, along Z at a configured
 * speed, keeping them one spacing apart and wrapping the chain so it stays in a fixed range. Init
 * must run first: it looks up the children, reads the speed from config and builds one
 * _LightPotRunner_new flag per arrow. FrameUpdate then advances the chain each frame.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class _FleetLine_new
{
    private Transform _Root;
    private GameObject[] _Arrow0;
    private GameObject _ligthPot;
    private float dis;
    private List<_LightPotRunner_new> _lightPotList;
    private float _speed;

    private List<_LightPotRunner_new> _visiblePots;
    private List<Transform> _arrowObjs;
    private int _showRangeX;
    private int _showRangeY;

    public void Init(Transform root)
    {
        _Root = root;
        _arrowObjs = new List<Transform>();
        _ligthPot = _Root.Find("Db_lightObject").gameObject;
        _Arrow0 = new GameObject[15];
        for (uint i = 0; i < _Arrow0.Length; ++i)
            _Arrow0[i] = _Root.Find("Db_lightObject/Repeat/" + i.ToString()).gameObject;
        dis = 191;

        // Seeds the SYS_lightspot Speed entry from the frame config when it is missing, so the
        // lookup below finds a value.
        if (!JDConfigHelper.Instance.HasConfig("SYS_lightspot", "Speed"))
        {
            var defVal = Configuration.GetConfig(Constant.FrameConfig_LightSpot,"Speed");
            JDConfigHelper.Instance.Config["SYS_lightspot"]["Speed"] = defVal;
        }
        float.TryParse(JDConfigHelper.Instance.GetValueByCondition("SYS_lightspot", "K", "Speed").ToString(),out _speed);
        // A parsed value of 0, including a failed parse, means speed 1. Any other value is a
        // percentage, so 150 gives 1.5.
        _speed = _speed == 0 ? 1: 0.01f * _speed;

        _visiblePots = new List<_LightPotRunner_new>();
        _showRangeX = 500;
        _showRangeY = 320;

        InitItem();
    }

    public GameObject gameObject { get { return _ligthPot; } }

    private void InitItem()
    {
        _lightPotList = new List<_LightPotRunner_new>();

        for(int j = 0; j < _Arrow0.Length; ++j)
        {
            var pot = new _LightPotRunner_new();

            _lightPotList.Add(pot);
        }
    }

    public void FrameUpdate(float[] world_focus)
    {
        var deltaTime = Time.deltaTime;
        // With spacing 191 and speed 1.5, the chain moves about 286 units per second.
        var deltaLen = dis * deltaTime * _speed;

        for (int i = 0; i < _Arrow0.Length; ++i)
        {
            var pot = _lightPotList[i];
            
            if (!pot.isActive)
            {
                pot.SetActive(true);
                SetPos(pot, 0, deltaLen);
            }
            else
            {
                SetPos(pot, deltaTime, deltaLen);
            }
        }
    }

    private void SetPos(_LightPotRunner_new pot, float deltaTime, float deltaLen)
    {
        _Arrow0[0].transform.position += new Vector3(0, 0, deltaLen);

        for (int i = 1; i < _Arrow0.Length; ++i)
        {
            var outline = _Arrow0[i-1];
            var inline = _Arrow0[i];
            // Each arrow sits one spacing (191) further along local Z than the one before it.
            inline.transform.localPosition = outline.transform.localPosition - new Vector3(0, 0, -dis);
        }

        var lastPos = _Arrow0[_Arrow0.Length - 1].transform.localPosition;
        // Subtracts whole spacings so the last arrow ends in [-191, 0) at local X and Y 0. For z
        // 2700, Repeat(2891, 191) is 26, so 2865 is removed and the arrow lands at -165; every
        // other arrow shifts by the same amount.
        var deltaPos = lastPos - new Vector3(0, 0, -dis + Mathf.Repeat(lastPos.z + dis, dis));
        _Arrow0[_Arrow0.Length - 1].transform.localPosition -= deltaPos;
        for (int i = 0; i < _Arrow0.Length-1; ++i)
        {
            _Arrow0[i].transform.localPosition -= deltaPos;
        }
    }

    private void ResetToStartPos(_LightPotRunner_new pot, float deltaLen)
    {
        pot.SetActive(false);

        SetPos(pot, 0.0f, deltaLen);
    }
}
