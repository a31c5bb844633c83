using System;
using System.Reflection;
using System.Collections;
using System.IO;
using UnityEngine;
using DG.Tweening;
using LitJson;

public partial class __Game__ : MonoBehaviour
{
    public static bool Release;
    /// <summary> Project入口开关 </summary>
    [SerializeField, Tooltip("是否走dll中TestClass的入口: TestILR.Awake()")]
    private bool _isTest;

    [SerializeField, Tooltip("是否走热更dll")]
    private AppMode _appmode;

    [Tooltip("是否在Play时自动拷贝Library/ScriptAssemblies/Assembly-CSharp.dll到热更目录")]
    [SerializeField]
    private bool _autoCopyDll;

    [Tooltip("fps显示")]
    [SerializeField]
    private string fpsCounter;

    [Tooltip("资源解压模块")]
    [SerializeField]
    private string assetManager;

    enum AppMode
    {
        None,
        ReflectionHotFix,
        HybridHotFix
    }

    private object _game;
    private object _methodUpdate;
    private object _methodCoroutine;
    private object _methodAppFocus;
    private static bool _firstEntryGame;
    private bool _stop;

    /// <summary> 单例 </summary>
    private static __Game__ _instance;
    public static __Game__ Instance
    {
        get
        {
            return _instance;
        }
        private set
        {
            _instance = value;
        }
    }

    private GameState _currentGameState;
    public GameState CurrentGameState
    {
        get
        {
            return _currentGameState;
        }
        set
        {
            _currentGameState = value;
        }
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void Update()
    {
        if (_methodUpdate != null) {
            _appmode.Switch(
                (AppMode.None, () =>
                    ((GameBase)_game).Update()),
                (AppMode.ReflectionHotFix, () => ((IMethod)_methodUpdate).Invoke(_game)),
                (AppMode.HybridHotFix, () =>
                    ((MethodInfo)_methodUpdate).Invoke(_game, null))
            );
        }
    }
    
    IEnumerator CoroutineUpdate()
    {
        yield return null;
        while (true) {
            if (_methodCoroutine != null) {
                IEnumerator _res = null;
                _appmode.Switch(
                    (AppMode.None, () =>
                        _res = ((GameBase)_game).Coroutine()),
                    (AppMode.ReflectionHotFix, () => _res = ((IMethod)_methodCoroutine).Invoke(_game)),
                    (AppMode.HybridHotFix, () =>
                        _res = (IEnumerator)((MethodInfo)_methodCoroutine).Invoke(_game, null))
                );
                while (_res.MoveNext()) {
                    yield return _res.Current;
                }
            }
            else {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    private void InitFpsShow()
    {
        var counter = gameObject.Child(this.fpsCounter).GetComponent<CustomFpsCounter>();
        if (counter == null) {
            gameObject.AddComponent<CustomFpsCounter>();
        }
    }
    
    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        InitEngineConfig();
        InitManagers();
        InitFpsShow();
        StartCoroutine(DelayStart());
    }

    IEnumerator DelayStart()
    {
        yield return new WaitForEndOfFrame();
        CheckAssets();

        yield return new WaitForSeconds(.33f);
        // step : check assets

        StartGame();
        _TouchBlockLayer.Instance.SetBlock(false);
    }

    /// <summary> 解压StreamingAssets包 </summary>
    private void CheckAssets()
    {
        AssetManager.Instance.OnHotFix += () => {
            EventDispatcher.TriggerEvent(EventEnum.CORE_CHECK_STREAMING_ASSETS_CLEAR.GetHashCode());
        };
    }
    
    /// <summary> 检查热更(街机环境强制热更) </summary>
    private void CheckUpdate()
    {
        var cfg = ClientConfig.Instance;
        LangMgr.Ins.Init(cfg.MajorData().Lang, cfg.SubData().Lang);
        if (!cfg.IsCheckUpdate()) {
            StartGame();
            return;
        }

        HttpClient.CheckUpdate(cfg.Major, delegate(string message) {
            JsonData data;
            try {
                data = JsonMapper.ToObject(message);
            }
            catch (Exception e) {
                Debugger.LogError(e.Message);
                ShowUpdateError("Parsing json error", true, UpdateType.JSON);
                return;
            }
            if (!data.HasKey("code") || !data.HasKey("msg")) {
                ShowUpdateError("No field error code or message",true,UpdateType.JSON);
                return;
            }
            int code = (int)data["code"];
            string msg = (string)data["msg"];
            var updateType = ClientConfig.Instance.UpdateType;
            if (code == 418) {
                var isForce = true;
                if (updateType == UpdateType.MAJOR) {
                    isForce = false;
                }
                ShowUpdateError(msg, isForce, updateType);
            }
            else if (code == 0) {
                if (data.HasKey("data")) {
                    if ((bool)data["data"]["force"]) {
                        ShowUpdateError(msg,true, updateType);
                    }
                    else {
                        StartGame();
                    }
                }
                else {
                    StartGame();
                }
            }
            else {
                StartGame();
            }
        });
    }
    
    // hotfix, reflection
    public void TryFixMissingResource(Exception e)
    {
#if UNITY_EDITOR
        var match = System.Text.RegularExpressions.Regex.Match(e.Message, @"'(\w*.\w*)'");
        if (match.Success) {
            var path = match.Groups[1].Value;
            if (!File.Exists(path)) {
                var name = path.Split('.')[0];

                var dlls = Directory.GetFiles(Application.persistentDataPath + "/" + $"Update_Apk_{ClientConfig.Instance.Major}", "*.dll",
                    SearchOption.AllDirectories);
                for (int i = 0, len = dlls.Length; i < len; i++) {
                    var realPath = dlls[i].Replace("\\", "/");
                    var filename = Path.GetFileNameWithoutExtension(realPath);
                    if (string.Equals(name, filename, StringComparison.OrdinalIgnoreCase)) {
                        var ext = Path.GetExtension(realPath);
                        File.Copy(realPath, path.Replace($".{ext}", ext), true);
                        break;
                    }
                }
            }
        }
#endif
    }

    private void InitLang()
    {
        var cfg = ClientConfig.Instance;
        LangMgr.Ins.Init(cfg.MajorData().Lang, cfg.SubData().Lang);
    }

    private void StartGame()
    {
        Debugger.Log("start game");
        InitGame();
        if (_methodCoroutine != null) {
            StartCoroutine(CoroutineUpdate());
        }

        _stop = false;
        
        if (!_firstEntryGame) {
            GameMgr.Initialize();
        }
        
        PackageManager.SetCsharpReloaded(); // UGUI text resources

        if (GameMgr.LoginMgr.IsLogin) {
            SceneManager.Instance.LoadGameScene(SceneEnum.World.GetHashCode());
        }
        else {
            LoginModel.Instance.OnLoadLoginScene();
        }
        
        _firstEntryGame = true;
        PackageManager.Initialization();
    }
    
    void InitEngineConfig()
    {
        DOTween.defaultAutoKill = true;
        DOTween.logBehaviour = LogBehaviour.ErrorsOnly;

        QualitySettings.vSyncCount = 0;
        QualitySettings.maxQueuedFrames = 1;
        // 只有双缓存和三缓存时才取样，单缓存时async is not effective
        QualitySettings.asyncUploadBufferSize = 1;
        QualitySettings.asyncUploadTimeSlice = 3;
        
        // 是否自动切换到App为前台状态，然后后台继续运行。
        Application.runInBackground = true;
        
        // 屏幕呼出的状态
        UnityEngine.TouchScreenKeyboard.hideInput = true;
        Input.multiTouchEnabled = false;
        
        GarbageCollector.GCMode = GarbageCollector.Mode.Enabled;

        // 设置游戏目标帧数。
        Application.targetFrameRate = 60;
    }

    void InitManagers()
    {
        // --------- Hotfix Customize ---------  
        ARPG_Hotfix.MethodCaller.Init();
        // --------- Customize ---------

        ResourcesManager.Init();
    }
    
    void OnApplicationFocus(bool hasFocus)
    {
        // 光标显示状态，解除光标的固定。
        UnityEngine.Cursor.visible = hasFocus;
        if (_methodAppFocus != null) {
            _appmode.Switch(
                (AppMode.None, () =>
                    ((GameBase) _game).OnApplicationFocus(hasFocus)),
                (AppMode.ReflectionHotFix, () => ((IMethodOne<bool>) _methodAppFocus).Invoke(_game, hasFocus)),
                (AppMode.HybridHotFix, () =>
                    ((MethodInfo)_methodAppFocus).Invoke(_game, new object[] { hasFocus }))
            );
        }
    }
}
