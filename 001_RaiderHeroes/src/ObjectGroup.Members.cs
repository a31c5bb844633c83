using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public partial class ObjectGroup
{
    public T Get<T>(string objName) where T : Object
    {
        return GetObject<T>(objName);
    }

    /// <summary>
    /// A referenced asset (sprite, font, ...) listed in the group by name.
    /// </summary>
    public T Ref<T>(string objName) where T : Object
    {
        return GetObject<T>(objName);
    }

    public Text Text(string objName)
    {
        return GetObject<Text>(objName);
    }

    /// <summary>
    /// Looks in the injected and referenced entries first, then finds the GameObject by name and,
    /// for a component type, its component. Found components are kept under GetInterName's key.
    /// </summary>
    private T GetObject<T>(string objName) where T : Object
    {
        if (!inited)
        {
            inited = true;
            // Lists the inspector never filled are empty, as the engine's serializer leaves them.
            _injections ??= new System.Collections.Generic.List<Injection>();
            _references ??= new System.Collections.Generic.List<Reference>();
            Init();
        }

        var key = GetInterName<T>(objName);
        if (_dicObj.TryGetValue(key, out var found) && found != null)
        {
            return found as T;
        }
        if (_dicObj.TryGetValue(objName, out found) && found is T asset)
        {
            return asset;
        }
        // Assets (sprites, fonts, ...) come only from the references.
        if (typeof(T) != TypeGo && !typeof(Component).IsAssignableFrom(typeof(T)))
        {
            return null;
        }

        var go = SeekWithRecord(objName);
        if (go == null)
        {
            // Not in the hierarchy: a child of that name, if any (a placeholder prefab makes one).
            var child = transform.Find(objName);
            go = child == null ? null : child.gameObject;
        }
        if (go == null || typeof(T) == TypeGo)
        {
            return go as T;
        }
        var component = go.GetComponent<T>();
        if (component != null)
        {
            _dicObj[key] = component;
        }
        return component;
    }
}
