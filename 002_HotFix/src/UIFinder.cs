/*
 * Wraps a root Transform so that lookups pass a path relative to it. Button also takes the Button
 * component of the node it finds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 在界面根节点下按路径查找节点
/// </summary>
public class UIFinder
{
    private readonly Transform _root;

    public UIFinder(Transform root)
    {
        _root = root;
    }

    public Button Button(string path)
    {
        return _root.Find(path).GetComponent<Button>();
    }

    public Transform Transform(string path)
    {
        return _root.Find(path);
    }
}
