using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class _LightPotRunner : MonoBehaviour
{
    [SerializeField]
    private float _frameDis;
    [SerializeField]
    private float _speed;
    private float deltaLen;
  

    void Update()
    {
        var deltaTime = Time.deltaTime;
        // Per frame distance scales with _frameDis, the pot's run length, set on the prefab as _speed is.
        deltaLen = _frameDis * deltaTime * _speed;

        CheckEnd();

        SetPos();
    }

    void CheckEnd()
    {
        // Once past _frameDis on Z the pot jumps back by _frameDis on both X and Z.
        if (transform.position.z > _frameDis)
        {
            ResetToStartPos();
        }
    }

    void SetPos()
    {
        transform.position += new Vector3(0,0,deltaLen);
    }

    void ResetToStartPos()
    {
        transform.position -= new Vector3(_frameDis, 0 , _frameDis);
    }
}
