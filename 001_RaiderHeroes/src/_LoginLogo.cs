/*
 * Picks the login logo one frame after Awake. It builds a path from a PlayerPrefs counter and
 * loads that image as a texture when the file exists, then shows the static background unless the
 * city controller reports a first launch. When the file is missing, it falls back to the static
 * background. OnDestroy releases whatever textures it holds.
 */
using System.Collections;
using UnityEngine;

public class _LoginLogo : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private GameObject _staticBG;

    public const int LOGO_WIDTH = 688;
    public const int LOGO_HEIGHT = 252;
    public const int BG_WIDTH   = 720;
    public const int BG_HEIGHT  = 1280;
    Texture2D tex_logo;
    Texture2D tex_mask;
    Texture2D tex_bg;
    
    bool _usingMajia;

    void Awake()
    {
        StartCoroutine(DelayInit());
    }

    IEnumerator DelayInit()
    {
        // Waits one frame before reading CityController.Instance and the file system.
        yield return 1;

        string path = GetLogoPath();
        if (!LocalFile.Exists(path))
        {
            _usingMajia = true;
            _staticBG.SetActive(true);
        }
        else
        {
            tex_logo = LoadTextureFromFile(path, LOGO_WIDTH, LOGO_HEIGHT);

            bool bShowStaticBG = ShowStaticBG();
            _staticBG.SetActive(bShowStaticBG);
        }
    }
	
    Texture2D LoadTextureFromFile(string fileName, int width, int height)
    {
        Texture2D texture;

        byte[] imageBytes = LocalFile.ReadAllBytes(fileName);
        texture = new Texture2D(width, height, TextureFormat.ARGB32, false)
        {
            filterMode = FilterMode.Point
        };
        // LoadImage resizes the texture to the decoded image, so the 688 x 252 size only applies
        // until the image loads.
        texture.LoadImage(imageBytes);
        
        return texture;
    }

    bool ShowStaticBG()
    {
        return !CityController.Instance.isFirstTime;
    }

    string GetLogoPath()
    {
        var key     = LoadKeys.LOGIN_BG;
        // GetInt returns 0 when the key is missing, giving a path ending in /0.jpg; with 3 stored,
        // it ends in /3.jpg.
        int count   = PlayerPrefs.GetInt(key);
        string path = LocalFile.PathPreload_Logo + "/" + count + ".jpg";
        return path;
    }

    void OnDestroy()
    {
        if(tex_logo != null)
        {
            Destroy(tex_logo);
            tex_logo = null;
        }

        if(tex_mask != null)
        {
            Destroy(tex_mask);
            tex_mask = null;
        }

        if(tex_bg != null)
        {
            Destroy(tex_bg);
            tex_bg = null;
        }

        if (_usingMajia)
        {
            // The static background's texture is unloaded only in the fallback case.
            Resources.UnloadAsset(_staticBG.GetComponent<Renderer>().material.mainTexture);
        }
    }
}
