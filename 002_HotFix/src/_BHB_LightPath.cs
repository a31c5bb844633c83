/*
 * Stretches a mesh beam between two points. The constructor caches the object, records its initial
 * scale and gives the renderer its own copy of the material, so texture settings on one beam do
 * not change others. SetPath places the beam at the midpoint and rotates it around z. It then sets
 * the beam's length to the distance minus 50 and scales the mask texture to match.
 */
using UnityEngine;

public class _BHB_LightPath
{
    GameObject _gameObject;
    Transform _transform;
    public GameObject gameObject
    {
        get { return _gameObject; }
    }

    public Transform transform
    {
        get { return _transform; }
    }
    public _BHB_LightPath(GameObject UI)
    {
        _gameObject = UI.gameObject;
        _transform = UI.transform;
        // DEFAULT_SCALE is static, so each new instance overwrites the value that all beams share.
        DEFAULT_SCALE = _transform.localScale;
        _mesh = gameObject.GetComponent<MeshRenderer>();
        _mesh.material = GameObject.Instantiate(_mesh.material);
    }
    Vector3 _paramVector3 = Vector3.zero;
    static Vector3 DEFAULT_SCALE;//默认大小

    MeshRenderer _mesh;
    float lenValue;//长度影响

    public void SetPath(Vector3 startV3, Vector3 endV3)//设置光暗怼endV3指向startV3
    {
        float dist = Vector3.Distance(startV3, endV3);
        // This is the midpoint of the two points.
        transform.localPosition = new Vector3(endV3.x + (startV3.x - endV3.x) * 0.5f, endV3.y + (startV3.y - endV3.y) * 0.5f, endV3.z + (startV3.z - endV3.z) * 0.5f);

        _paramVector3.z = WorldPosition.CalLineAngle_XY(startV3, endV3);
        transform.eulerAngles = _paramVector3;

        // For example, a distance of 250 gives an x scale of 200; with a default x scale of 100,
        // lenValue is 2, the tiling is 11.9 and the offset is -0.09.
        dist -= 50;
        transform.localScale = new Vector3(dist, DEFAULT_SCALE.y, DEFAULT_SCALE.z);

        lenValue = dist / DEFAULT_SCALE.x;
        _mesh.material.SetTextureScale("_mask02", new Vector2(5.95f * lenValue, 0.5f));
        _mesh.material.SetFloat("_mask02_x", -0.18f / lenValue);
    }
}
