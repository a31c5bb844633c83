/*
 * Binds the named anchors of a planet frame prefab obtained through LoadPrefab and hides two of
 * its built-in UI parts. Init must run on an instance before SetPosition, since it sets the
 * transform used there.
 */
using UnityEngine;

// 这个是星球的框架组件。
// 星球的动态元素
// 星球
// 星球上的动态效果部分
// 星球上的UI
// 星球手指点击区域
public class WorldUnitFrame {

    public GameObject gameObject { get; private set; }
    public Transform transform { get; private set; }

    public GameObject _root;
    public GameObject _myPlanet;
    public Transform _planetRoot;
    public Transform _effectRoot;
    public Transform _exUIRoot;
    public ObjectGroup _uiRoot;
    
    public static GameObject LoadPrefab() {
        GameObject prefab = JDResources.Load<GameObject>("PlanetBasic/PlanetFrame");
        return prefab;
    }

    ObjectGroup group;

    public void Init(GameObject gameObject) {
        this.gameObject = gameObject;
        transform = gameObject.transform;
        group = gameObject.GetComponent<ObjectGroup>();
        // Each lookup goes through the ObjectGroup by child name, so these names must match the
        // prefab.
        _root = group.Get<Transform>("Root").gameObject;
        _planetRoot = group.Get<Transform>("PlanetAnchor");
        _myPlanet = _planetRoot.gameObject;
        _effectRoot = group.Get<Transform>("EffectAnchor");
        _exUIRoot = group.Get<Transform>("ExUIAnchor");
        _uiRoot = group.Get<ObjectGroup>("UIroot");
        // 关闭自带的UI，采用新的UI表现方式
        _uiRoot.Get<ObjectGroup>("MyName").gameObject.SetActive(false);
        _uiRoot.Get<Transform>("_leagion").gameObject.SetActive(false);
    }
    
    public void SetPosition( Vector2 worldPos) {
        // The 2D world coordinate is turned into a scene point and applied relative to the parent.
        transform.localPosition = WorldPosition.WorldPosToScenePos( worldPos );
    }
    
}
