/*
 * Clones a grid prefab under a given parent, positions it from a world coordinate and shows or
 * hides it. Its static cache belongs to this class alone, so it loads its own prefab apart from
 * the fog class.
 */
using UnityEngine;

public class _ContendGrid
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
    public _ContendGrid(Transform paren)
    {
        //《设置该预制体的名称》
        PfbName = "pfb_planetContendGrid";
        Init(paren);
    }
    protected void Init(Transform paren)
    {
        parent = paren;
        // Loaded lazily on the first construction; later instances reuse the cached prefab, so
        // changing PfbName afterwards does not change what gets cloned.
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
        transform.localPosition = WorldPosition.WorldPosToScenePos(pos);
    }
    /// <summary>
    /// 《设置该预制体的显隐》
    /// </summary>
    /// <param name="isActive">ture：活动的、激活（显示）| false：不活动的、未激活（隐藏）</param>
    public void SetActivie(bool isActive)
    {
        // Hiding only deactivates the clone reached through the stored transform; it stays under
        // its parent and can be shown again.
        gameObject.SetActive(isActive);
    }
    #endregion

}
