/*
 * Holds the single in-city guide object and spawns, reshows or removes its fake guide ships. The
 * instance is built lazily from a prefab placed under the City scene root, and forgotten on logout
 * so that the next access builds a fresh one. Ships are looked up as children of guide_action by
 * prefab name. Type 1 uses the rescue prefab with _RescueShipItem attached. Any other type uses
 * one of two attack prefabs, chosen by index, with _FakeBattleShipItem attached.
 */
using UnityEngine;


public class _CityGuideShip
{
    private Transform _modelRoot;

    private GameObject gameObject;

    private GameObject _pfbResuce;

    private GameObject _pfbAttack1;

    private GameObject _pfbAttack2;

    private static _CityGuideShip _instance;

    public static _CityGuideShip Instance
    {
        get
        {
            // The object is created on first access, so SetVisible, which reads _instance
            // directly, does nothing until something has read Instance.
            if (_instance == null)
            {
                GameObject go = GameObject.Instantiate(JDResources.Load<GameObject>("pfb_CityGuide"));
                Transform root = _GameSceneManager.Instance.FindScene("City").transform;
                go.transform.SetParent(root, true);

                _instance = new _CityGuideShip(go);
            }

            return _instance;
        }
    }

    /// <summary>
    /// Battle effect system living on the guide's BattleRuntime child. It is installed again as the
    /// global instance each time the scene switches to City.
    /// </summary>
    private _BattleEffectSystem _battleEffectSystem;
    
    private _CityGuideShip(GameObject go)
    {
        gameObject = go;
        this._modelRoot = go.transform.Find("guide_action");

        //加载飞船
        this._pfbResuce = JDResources.Load<GameObject>("PFB_city_Rescue");
        this._pfbAttack1 = JDResources.Load<GameObject>("PFB_city_Attack01");
        this._pfbAttack2 = JDResources.Load<GameObject>("PFB_city_Attack02");
        
        _battleEffectSystem = gameObject.transform.Find<GameObject>("BattleRuntime", true).AddBehaviour<_BattleEffectSystem>();

        EventCenter.Instance.SceneSwitch.AddListener((from, to) =>
        {
            if (to == "City")
            {
                _BattleEffectSystem.SetInstance(_battleEffectSystem);
            }
        });
        
        // Clearing the static reference on logout makes the next Instance access build a new guide
        // object.
        EventCenter.Instance.Logout.AddListener(() =>
        {
            _instance = null;
        });
    }

    public static void SetVisible(bool visible)
    {
        if(_instance != null)
            _instance.gameObject.SetActive(visible);
    }

    public void OnGuideShip(int type, int index)
    {
        // A ship already under guide_action is reused by activating it, so a hidden ship reappears
        // with its existing state. Only a missing ship is created.
        Transform _fakeShip = FindGuideShip(type, index);
        if (_fakeShip != null)
        {
            _fakeShip.gameObject.SetActive(true);
        }
        else
        {
            this.CreateGuideShip(type, index);
        }
    }

    public void DeleteGuideShip(int type, int index)
    {
        Transform _fakeShip = FindGuideShip(type, index);
        if (_fakeShip != null)
        {
            // Removing the child means a later OnGuideShip with the same type and index creates a
            // fresh ship.
            JDBehaviour.Destroy(_fakeShip.gameObject);
        }
    }

    private GameObject CreateGuideShip(int type, int index)
    {
        GameObject gPrefab = GetPrefab(type, index);
        Transform parent = _modelRoot;
        GameObject _fakeShip = GameObject.Instantiate(gPrefab);

        _fakeShip.transform.SetParent(parent, false);
        // Instantiate gives the clone a '(Clone)' suffix. Restoring the prefab name is what lets
        // FindGuideShip find the ship later.
        _fakeShip.name = gPrefab.name;

        // For type 1, index is handed on as the ship id for _RescueShipItem. For attack ships,
        // index 1 selects the six-cannon setup and any other index the three-laser setup, matching
        // GetPrefab.
        if (type == 1)
        {
            _RescueShipItem.Create(_fakeShip, index);
        }
        else
        {
            //创建攻击飞船
            _FakeBattleShipItem fakeboat = _fakeShip.AddBehaviour<_FakeBattleShipItem>();
            if (index == 1)
            {
                fakeboat.InitWeaponController1();
            }
            else
            {
                fakeboat.InitWeaponController2();
            }
        }

        return _fakeShip;
    }


    public Transform FindGuideShip(int type, int index)
    {
        GameObject gPrefab = GetPrefab(type, index);
        // Transform.Find with a plain name matches a direct child and returns null when no such
        // ship exists.
        Transform childTrans = _modelRoot.Find(gPrefab.name);
        return childTrans;
    }

    private GameObject GetPrefab(int type, int index)
    {
        if (type == 1)
        {
            return _pfbResuce;
        }
        else
        {
            if (index == 1)
            {
                return _pfbAttack1;
            }
            else
            {
                return _pfbAttack2;
            }
        }
    }
}
