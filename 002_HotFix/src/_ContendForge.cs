/*
 * Clones a prefab loaded by name under a given parent, then lets callers place it from a world
 * coordinate and show or hide it. The prefab is loaded only while the static cache is empty, so
 * every later instance just clones the cached copy.
 */
using UnityEngine;

public class _ContendForge
{

    #region 变量声明
    //《父节点》
    private Transform parent;
    //《此预制体》
    private static GameObject _originPfb;
    private GameObject gameObject { get => transform.gameObject; }
    //《该预制体的transform》
    private Transform transform;
    //《添加项所放置的坐标》
    private Vector2 _pos;
    //《预制体名称》
    protected string PfbName;
    #endregion

    #region 构造函数
    public _ContendForge(Transform paren)
    {
        //《设置该预制体的名称》
        PfbName = "Planets/PFB_Space fog";
        // PfbName is assigned first because Init reads it to load the prefab.
        Init(paren);
    }
    protected void Init(Transform paren)
    {
        parent = paren;
        if (_originPfb == null)
            _originPfb = JDResources.Load<GameObject>(PfbName);
        transform = GameObject.Instantiate(_originPfb, parent).transform;
    }
    #endregion

    #region 接口
    /// <summary>
    /// 《设置该添加的坐标》
    /// </summary>
    /// <param name="pos"></param>
    public void SetPos(Vector2 pos)
    {
        _pos = pos;
        // The world position is converted to scene coordinates and applied as a local position, so
        // it is relative to the parent.
        transform.localPosition = WorldPosition.WorldPosToScenePos(pos);
    }
    /// <summary>
    /// 《设置该预制体的显隐》
    /// </summary>
    /// <param name="isActive">ture：活动的、激活（显示）| false：不活动的、未激活（隐藏）</param>
    public void SetActivie(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
    #endregion

}
