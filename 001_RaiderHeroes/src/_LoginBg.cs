/*
 * Shows, hides or destroys the login background object, and keeps the first instance as Instance.
 */
using UnityEngine;

public class _LoginBg : MonoBehaviour
{
    private static _LoginBg _instance;

    public static _LoginBg Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void Destroy()
    {
        // Resolves to Object.Destroy because of the argument, not to this method.
        Destroy(gameObject);
    }
}
