using System;
using System.Collections.Generic;
using System.IO;
using Object = UnityEngine.Object;
using File = System.IO.File;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// 资源管理类
/// </summary>
public partial class JDResources
{
    /// <summary>
    /// AssetBundle内存加载器
    /// </summary>
    public class AssetBundleLoader
    {
        /// <summary>
        /// 使用AssetBundleCreateRequest时用到
        /// </summary>
        public readonly string AssetBundleName;
        public readonly AssetBundleCreateRequest Request;
        public Action<AssetBundle> OnLoaded;

        internal AssetBundleLoader(string abName, AssetBundleCreateRequest request, Action<AssetBundle> onLoaded)
        {
            AssetBundleName = abName;
            Request = request;
            OnLoaded = onLoaded;
        }
    }

    public class MultiBundleLoader
    {
        public readonly string Name;
        public readonly List<AssetBundleLoader> Loaders;
        public Action OnAllLoaded;

        internal MultiBundleLoader(string name, Action onAllLoaded)
        {
            Name = name;
            OnAllLoaded = onAllLoaded;
            Loaders = new List<AssetBundleLoader>();
        }

        public bool IsDone()
        {
            return Math.Abs(GetProgress() - 1f) < 0.01f;
        }

        public float GetProgress()
        {
            int count = Loaders.Count;
            float prog = 0;
            for (int i = 0; i < count; i++)
            {
                prog += Loaders[i].Request.progress;
            }
            return prog / count;
        }
    }

    public static AssetBundle LoadSceneAssetBundle(string sceneName)
    {
        return LoadAssetBundle(NAME_OF_AB(sceneName)); //加载场景的AssetBundle
    }

#region 静态函数

    private static AssetBundleManifest _mainManifest;
    private static AssetBundleManifest MainManifest {
        get
        {
            if (_mainManifest == null)
            {
                AssetBundle assetBundle = LoadAssetBundle(NAME_OF_EDITOR); //unity不同平台使用不同的AB包
                _mainManifest = (AssetBundleManifest)LoadAssetFromAssetBundle(assetBundle, "AssetBundleManifest", typeof(AssetBundleManifest));
            }
            return _mainManifest;
        }
    }
    
    private static JDResourcesLookup _resLookup;
    private static JDResourcesLookup ResLookup
    {
        get
        {
            if (!_assetChecked)
            {
                AssetChecked();
                _resLookup = LoadAssetFromAssetBundle(LoadAssetBundle(NAME_OF_R), "ResLookup", typeof(JDResourcesLookup)) as JDResourcesLookup;
            }
            return _resLookup;
        }
    }

    //AB包依赖关系缓存
    private static readonly Dictionary<string, string[]> _depsCache = new Dictionary<string, string[]>();
    //检查资源
    private static bool _assetChecked = false;
    //断线重连防止重复加载等待断线重连、或重新进入app时，需要加载的AB包列表
    private static HashSet<string> _abUnloadInfo = null;
    //常用的资源缓存
    private static readonly Dictionary<string, Object> CachedAssets = new Dictionary<string, Object>();
    //已加载的AB包缓存
    private static readonly Dictionary<string, AssetBundle> loadedAssetBundle = new Dictionary<string, AssetBundle>();
    //正在异步加载的AB包缓存
    private static readonly List<AssetBundleLoader> asynBundleLoaders = new List<AssetBundleLoader>();
    //正在异步加载的多个AB包缓存
    private static readonly List<MultiBundleLoader> multiBundleLoaders = new List<MultiBundleLoader>();

    public static bool USING_ENCRYPT;
    //AB包引用计数
    private static Dictionary<string, int> abRefCount = new Dictionary<string, int>();
    private static HashSet<string> directLoadAB = new HashSet<string>();

    private static string[] GetDependenceWithCache(string assetBundleName)
    {
        if (!_depsCache.TryGetValue(assetBundleName, out string[] deps))
        {
            deps = MainManifest.GetAllDependencies(assetBundleName);
            _depsCache[assetBundleName] = deps;
        }

        return deps;
    }

    //资源检测
    public static void AssetChecked()
    {
        _assetChecked = true;
    }
    
    public static bool HasStarted()
    {
        return _assetChecked;
    }

    private static void InitAbUnloadInfo()
    {
        _abUnloadInfo ??= new HashSet<string>(Resources.Load<AbUnloadInfo>("AbUnloadInfo").List);
    }

    private static void TryCacheAsset(string abName, string assetName, Object ret, AssetBundle ab)
    {
        if (_abUnloadInfo == null)
        {
            InitAbUnloadInfo();
        }

        if (_abUnloadInfo.Contains(abName))
        {
            CachedAssets[abName] = ab;
        }
        else
        {
            CachedAssets[assetName] = ret;
        }
    }
    
    //从AssetBundle中加载某个资源
    public static Object LoadAsset(AssetBundle assetBundle, string assetName, Type type)
    {
        if (CachedAssets.TryGetValue(assetName, out Object ret) && ret != null)
        {
            HandleRefCount(assetBundle.name);
            return ret;
        }
        
        if (ResLookup.TryGetVal(assetName, out string abName))
        {
            ret = LoadAssetFromAssetBundle(LoadAssetBundle(abName), assetName, type);
            HandleRefCount(abName);
            TryCacheAsset(abName, assetName, ret, assetBundle);
            return ret;
        }
        if (USING_ENCRYPT)
        {
#if !UNITY_EDITOR && UNITY_ANDROID
            return LoadAssetFromAssetBundle(assetBundle, GameVersion.DeCryptNormalAssetName(assetName), type);
#endif
        }
        ret = LoadAssetFromAssetBundle(assetBundle, assetName, type);
        HandleRefCount(assetBundle.name);
        TryCacheAsset(assetBundle.name, assetName, ret, assetBundle);
        return ret;
    }
    
    //加载一个实例对象
    public static T LoadInstance<T>(string assetName) where T : Object
    {
        return Object.Instantiate(Load<T>(assetName));
    }

    public static int GetHeadOffset(string assetBundleName)
    {
        int headOffset = 0;

        if (USING_ENCRYPT)
        {
#if !UNITY_EDITOR && UNITY_ANDROID
            string encryptPath;

            if (Directory.Exists(GameConst.ABSOLUTE_RUNTIME_PATH)) //map到独立目录
                encryptPath = GameConst.ABSOLUTE_RUNTIME_PATH_AOT_ANDROID + GetEncryptAssetName(assetBundleName);
            else
                encryptPath = GameConst.RELATIVE_RUNTIME_PATH_AOT_ANDROID + GetEncryptAssetName(assetBundleName);

            byte[] bytes = new byte[4];

            using (FileStream fs = new FileStream(encryptPath, FileMode.Open))
            {
                fs.Read(bytes, 0, 4);
            }

            char[] key = Codec.GetJediKey();
            Codec.Decrypt(ref key, ref bytes, 0, 4, bytes);
            headOffset = BitConverter.ToInt32(bytes, 0);
#endif
        }
        else
        {

#if UNITY_EDITOR
            if (!Directory.Exists(GameConst.ABSOLUTE_RUNTIME_PATH))
            {
                Directory.CreateDirectory(GameConst.ABSOLUTE_RUNTIME_PATH);
            }
#else
            //发生更新后，资源会被放到单独目录里面
            if (Directory.Exists(GameConst.ABSOLUTE_RUNTIME_PATH))
            {
                byte[] headInfo = new byte[14];
                FileStream fs = new System.IO.FileStream(GameConst.ABSOLUTE_RUNTIME_PATH + GetEncryptAssetName(assetBundleName), FileMode.Open);
                headOffset = fs.Read(headInfo, 0, 14);
                fs.Close();


            }
#endif
        }
        return headOffset;

    }

    //加载AssetBundle
    private static AssetBundle LoadAssetBundle(string assetBundleName)
    {
        if (loadedAssetBundle.TryGetValue(assetBundleName, out AssetBundle assetBundle) && assetBundle != null)
        {
            return assetBundle;
        }

        if (USING_ENCRYPT)
        {
#if !UNITY_EDITOR && UNITY_ANDROID
            string encryptPath;

            if (Directory.Exists(GameConst.ABSOLUTE_RUNTIME_PATH)) //map到独立目录
                encryptPath = GameConst.ABSOLUTE_RUNTIME_PATH_AOT_ANDROID + GetEncryptAssetName(assetBundleName);
            else
                encryptPath = GameConst.RELATIVE_RUNTIME_PATH_AOT_ANDROID + GetEncryptAssetName(assetBundleName);

            assetBundle = AssetBundle.LoadFromFileAsync(encryptPath).assetBundle;
#endif
        }
        else
        {
#if UNITY_EDITOR
            string editorWritePath = GameConst.ABSOLUTE_RUNTIME_PATH + assetBundleName;
            if (File.Exists(editorWritePath))
                assetBundle = AssetBundle.LoadFromFileAsync(editorWritePath).assetBundle;
            else
                assetBundle = AssetBundle.LoadFromFileAsync(GameConst.RELATIVE_RUNTIME_PATH_AOT + assetBundleName).assetBundle;
#else
            //发生更新后，资源会被放到单独目录里面
            if (Directory.Exists(GameConst.ABSOLUTE_RUNTIME_PATH))
            {
                assetBundle = AssetBundle.LoadFromFileAsync(GameConst.ABSOLUTE_RUNTIME_PATH + GetEncryptAssetName(assetBundleName)).assetBundle;

            }
            else
            {
                assetBundle = AssetBundle.LoadFromFileAsync(GameConst.RELATIVE_RUNTIME_PATH_AOT + GetEncryptAssetName(assetBundleName)).assetBundle;
            }
#endif
        }

        loadedAssetBundle[assetBundleName] = assetBundle; //先记下再加载依赖, 否则清单包(MainManifest)会无限递归

        LoadDependenciesOf(assetBundle);

        return assetBundle;
    }

    //加载依赖ab
    private static void LoadDependenciesOf(AssetBundle assetBundle)
    {
        var deps = GetDependenceWithCache(assetBundle.name);
        foreach (var str in deps)
        {
            if (!loadedAssetBundle.TryGetValue(str, out var depBundle) || depBundle == null)
            {
                depBundle = LoadAssetBundle(str);
            }

            depBundle.LoadAllAssetsAsync();
        }
    }

    //管理引用计数
    private static void HandleRefCount(string abName)
    {
        if (!abRefCount.TryAdd(abName, 1))
        {
            abRefCount[abName]++;
        }
    }

    /// <summary>
    /// 卸载一个资源, 慎用, 特别是城建ui的冰晶石和物资
    /// </summary>
    public static void UnloadAsset(string assetName, bool isSprite)
    {
        CachedAssets.Remove(isSprite ? $"{assetName}[Sprite]" : assetName);
    }

    //异步加载场景及其依赖的AssetBundle
    public static MultiBundleLoader LoadSceneAssetBundleAsyn(string sceneName, Action onSceneLoaded)
    {
        MultiBundleLoader bundleLoader = new MultiBundleLoader(sceneName, onSceneLoaded);

        //先加载场景依赖的公共资源
        if (ResLookup.Lut.TryGetValue(sceneName, out var resList))
        {
            foreach (string abName in resList)
            {
                bundleLoader.Loaders.Add(LoadAssetBundleAsyn(abName, (ab) => {})); 
            }  
        }
        
        bundleLoader.Loaders.Add(LoadAssetBundleAsyn(NAME_OF_AB(sceneName), (ab) => {})); 

        //等公共资源和场景资源加载完后再执行onloadded
        bundleLoader.OnAllLoaded = onSceneLoaded;
        multiBundleLoaders.Add(bundleLoader);

        return bundleLoader;
    }


    /// <summary>
    /// 异步加载AssetBundle
    /// 1. 每个AB包只会执行一次LoadAssetBundle，因此需要在同一个AB中加载各种资源
    /// 2. 使用有回调onLoaded, 加载完成之后才会回调
    /// 3. 加载路径参考GameConst
    /// </summary>
    private static AssetBundleLoader LoadAssetBundleAsyn(string assetBundleName, Action<AssetBundle> onLoaded)
    {
        AssetBundleLoader loader;
        try
        {
            int i = 0;
            int count = asynBundleLoaders.Count;

            while (i < count)
            {
                loader = asynBundleLoaders[i];
                if (loader.AssetBundleName == assetBundleName)
                {
                    //上一次loader正在加载时，send这次的request算作加载了两次
                    loader.Request.assetBundle?.Unload(false);
                    asynBundleLoaders.RemoveAt(i);
                    break;
                }
                i++;
            }

            AssetBundleCreateRequest request = null;

            if (USING_ENCRYPT)
            {
#if !UNITY_EDITOR && UNITY_ANDROID
                string encryptPath;

                if (Directory.Exists(GameConst.ABSOLUTE_RUNTIME_PATH)) //map到独立目录
                    encryptPath = GameConst.ABSOLUTE_RUNTIME_PATH + GetEncryptAssetName(assetBundleName);
                else
                    encryptPath = GameConst.RELATIVE_RUNTIME_PATH_ANDROID + GetEncryptAssetName(assetBundleName);

                request = AssetBundle.LoadFromFileAsync(encryptPath);
#endif
            }
            else
            {
#if !UNITY_EDITOR
            if (Directory.Exists(GameConst.ABSOLUTE_RUNTIME_PATH))
            {
                request = AssetBundle.LoadFromFileAsync(GameConst.ABSOLUTE_RUNTIME_PATH + GetEncryptAssetName(assetBundleName));
            }
            else
#endif
                {
                    string editorWritePath = GameConst.ABSOLUTE_RUNTIME_PATH + GetEncryptAssetName(assetBundleName);
                    if (File.Exists(editorWritePath))
                        request = AssetBundle.LoadFromFileAsync(editorWritePath);
                    else
                        request = AssetBundle.LoadFromFileAsync(GameConst.RELATIVE_RUNTIME_PATH + assetBundleName);
                }
            }

            loader = new AssetBundleLoader(assetBundleName, request, onLoaded);
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("Error:{0} assetbundle:{1}", e.Message, assetBundleName);
            throw;
        }

        asynBundleLoaders.Add(loader);

        loader.Request.allowSceneActivation = true;

        return loader;

    }

    //在no monobehaviour组织中更新资源异步加载
    public static void Update()
    {
        foreach (AssetBundleLoader loader in asynBundleLoaders)
        {
            if (loader.Request.isDone)
            {
                //已加载的AB包不能再加载(返回null), 复用已加载的
                var assetBundle = loader.Request.assetBundle ?? loadedAssetBundle[loader.AssetBundleName];
                LoadDependenciesOf(assetBundle);
                loadedAssetBundle[assetBundle.name] = assetBundle;

                loader.OnLoaded(assetBundle);
                loader.OnLoaded = null;

                asynBundleLoaders.Remove(loader);
                break;
            }
        }

        //场景的公共资源和场景资源都加载完后执行onloadded
        foreach (MultiBundleLoader multiLoader in multiBundleLoaders)
        {
            if (multiLoader.IsDone())
            {
                multiBundleLoaders.Remove(multiLoader);
                multiLoader.OnAllLoaded();
                break;
            }
        }
    }

    //从内存中移除一个AssetBundle及其依赖，当不needAB时候调用, 慎用
    private static void UnloadAssetBundle(AssetBundle assetBundle)
    {
        if (assetBundle)
        {
            var deps = GetDependenceWithCache(assetBundle.name);
            foreach (var str in deps)
            {
                if (loadedAssetBundle.TryGetValue(str, out var ab) && ab)
                {
                    ab.Unload(false);
                    loadedAssetBundle.Remove(str);
                }
            }

            assetBundle.Unload(false);

            loadedAssetBundle.Remove(assetBundle.name);
        }
    }

#endregion
}
