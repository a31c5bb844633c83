/*
 * Holds the single city UI root and keeps it alive across scene loads through DontDestroyOnLoad.
 */
using UnityEngine;

public static class SceneDontDestroyOnLoad
{
    public static GameObject CityUIRoot { get; private set; }

    public static GameObject CreateRootCityUI(GameObject cityUIRoot)
    {
        // A second registration throws while the first root still exists, so CityUIRoot only ever
        // refers to one object.
        if (CityUIRoot != null)
        {
            throw new System.Exception("CityUIRoot has existed");
        }

        CityUIRoot = cityUIRoot.gameObject;
        GameObject.DontDestroyOnLoad(cityUIRoot);
        return CityUIRoot;
    }
    /// <summary>
    /// 清除 CityUIRoot
    /// </summary>
    public static void Destroy()
    {
        if (CityUIRoot != null)
        {
            GameObject.Destroy(CityUIRoot);
        }
    }
}
