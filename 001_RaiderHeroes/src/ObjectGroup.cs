/*
 * Gives a component name-based access to objects in its hierarchy through a cache keyed by
 * GetInterName. Init seeds the cache from the serialized injection and reference lists, and
 * GameObject lookups that miss it search the hierarchy depth-first and record the result. Typed
 * getters such as Image and Button delegate to GetObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Type = System.Type;

public partial class ObjectGroup : MonoBehaviour
{
    [SerializeField] private List<Injection> _injections;

    [SerializeField] private List<Reference> _references;

    private bool inited = false;

    void Init()
    {
        // Walking from the end with a ContainsKey guard makes the last entry of a duplicated name
        // win; injections run first, so they beat references of the same name, and null values are
        // skipped.
        for (int i = _injections.Count - 1; i >= 0; i--)
        {
            var injection = _injections[i];
            var key = GetInterName<GameObject>(injection.name);
            if (null != injection.value && !_dicObj.ContainsKey(key))
            {
                _dicObj.Add(key, injection.value.gameObject);
            }
        }

        for (int i = _references.Count - 1; i >= 0; i--)
        {
            var reference = _references[i];
            var key = GetInterName<GameObject>(reference.name);
            if (null != reference.value && !_dicObj.ContainsKey(key))
                _dicObj.Add(key, reference.value);
        }
    }

    public GameObject GetGO(string objName)
    {
        return GetObject<GameObject>(objName);
    }

    public Image Image(string objName)
    {
        return GetObject<Image>(objName);
    }

    public Button Button(string objName)
    {
        return GetObject<Button>(objName);
    }

    public Transform Transform(string objName)
    {
        return GetObject<Transform>(objName);
    }

    public GameObject this[string objName] => GetGO(objName);

    public Sprite Sprite(string objName)
    {
        return GetObject<Sprite>(objName);
    }

    private GameObject SeekWithRecord(string objName)
    {
        // A cached GameObject that Unity has destroyed compares equal to null, which triggers a
        // new search whose result replaces the stale entry.
        var key = GetInterName<GameObject>(objName);
        if (_dicObj.TryGetValue(key, out var result) && result != null)
        {
            return result as GameObject;
        }

        // On a cache miss the group's own hierarchy is searched.
        var go = SeekChildWithName(gameObject, objName);
        if (go != null)
        {
            _dicObj[key] = (result = go) as Object;
            return result as GameObject;
        }

        return null;
    }
    

    #region  静态方法
    
    private static readonly Type TypeGo = typeof(GameObject);
    private static string GetInterName<T>(string objName) where T : Object
    {
        // Example: the name "Icon" gives key "Icon" for GameObject and "Icon[Image" for Image, so
        // one name can hold one entry per type.
        Type type = typeof(T);
        if (type == TypeGo)
        {
            return GetGameObjectName(objName);
        }
        else
            return objName + "[" + type.Name;
    }

    private static String GetGameObjectName(String objName) {
        return objName;
    }
    
    public static ObjectGroup AddOrGet(GameObject go)
    {
        return go.GetComponent<ObjectGroup>()
               ?? go.AddComponent<ObjectGroup>();
    }

    private static Transform SeekChildWithName(Transform trs, string name)
    {
        // Pre-order search that includes the starting transform: the first match in sibling order
        // wins, so a deep match in an earlier child beats a shallow one in a later child.
        if (trs.name == name)
        {
            return trs;
        }
        for (int i = 0; i < trs.childCount; i++)
        {
            var t = trs.GetChild(i);
            var r = SeekChildWithName(t, name);
            if (r != null)
                return r;
        }
        return null;
    }

    public static GameObject SeekChildWithName(GameObject obj, string name)
    {
        var t = SeekChildWithName(obj.transform, name);
        if (t == null)
        {
            return null;
        }
        return t.gameObject;
    }
    
    public static bool HasComponent<T>(Transform trs) where T : Component
    {
        return trs.GetComponent<T>() != null;
    }

    #endregion

    private readonly Dictionary<string, Object> _dicObj = new Dictionary<string, Object>(5);

    public int GetPatternNameRefCount(string pattern)
    {
        int count = 0;
        // Ordinal substring match over every key, so the pattern "Icon" counts both "Icon" and
        // "MyIcon".
        foreach (var pair in _dicObj)
        {
            if (pair.Key.Contains(pattern))
            {
                count += 1;
            }
        }

        return count;
    }
}
