/*
 * Loads every game scene additively and tracks which one is current. LoadScene first loads a
 * scene's asset bundle asynchronously, then in its callback starts LoadSceneAsync and records a
 * SceneLoader. Unity's sceneLoaded event reaches OnSceneLoaded, which creates and hides the scene,
 * and once all scenes are loaded the finish callback and dialog listeners run in the next frame.
 * ActiveAllScene, hooked to LoadingFinish, starts all scenes, and SwitchScene then moves
 * visibility and Unity's active scene between them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class _GameSceneManager
{
  public class SceneLoader
  {
    internal SceneLoader(GameScene scene, AsyncOperation asyncOperation)
    {
      Scene = scene;
      AsyncOperation = asyncOperation;
    }

    public GameScene Scene { get; private set; }
    public AsyncOperation AsyncOperation { get; private set; }
  }

  /// <summary>
  /// Starts as SceneNone so name checks and HideCurrentScene work before the first switch.
  /// </summary>
  private GameScene _currentScene = new SceneNone();
  private readonly GameScene[] _scenes = new GameScene[] {
    new GameSceneLoading(),
    new GameSceneCity(),
    new GameSceneWorld(),
    new GameSceneBattle(),
    new GameSceneGalaxy(),
    new GameSceneDeadStar(),
  };

  private readonly List<SceneLoader> _sceneLoaders = new List<SceneLoader>(6);
  private readonly List<JDResources.MultiBundleLoader> _sceneBundleLoaders = new List<JDResources.MultiBundleLoader>(6);

  public BaseType GetCurrentBaseType()
  {
    return GameRules.SceneNameToBaseType(_currentScene.Name);
  }

  public int GetCurrentBasePos()
  {
    return GameRules.SceneNameToBasePos(_currentScene.Name);
  }

  private static _GameSceneManager _instance;

  public static _GameSceneManager Instance
  {
    get
    {
      // Built on first access; Destroy nulls it, so a later access builds a new manager with new
      // scene objects.
      return _instance ?? (_instance = new _GameSceneManager());
    }
  }

  private _GameSceneManager()
  {
    CanShowPlayerLvUpMessage = true;
    EventCenter.Instance.LoadingFinish.AddListener(ActiveAllScene);
  }

  public GameScene CurrentScene
  {
    get
    {
      return _currentScene;
    }
  }

  public GameScene LastScene { get; private set; }

  public bool CanShowPlayerLvUpMessage { get; set; }

  private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
  {
    GameScene gamescene = FindScene(scene.name);
    if (gamescene == null)
    {
      return;
    }

    if (IsLoading(gamescene))
    {
      HandleLoadedScene(scene);

      // True only once every scene in _scenes is loaded, so after PreLoadLoadingScene alone this
      // stays false.
      if (HasAllSceneLoaded())
      {
        _sceneLoaders.Clear();
        _Scheduler.Instance.PerformInNextFrame(OnAllScenesLoaded);
      }
    }
  }

  public GameScene FindScene(string name)
  {
    for (int i = 0, c = _scenes.Length; i < c; i++)
    {
      if (_scenes[i].Name == name)
      {
        return _scenes[i];
      }
    }
    return null;
  }

  private void HandleLoadedScene(Scene s)
  {
    string sceneName = s.name;
    JDDebug.TimeStart(2);
    GameScene scene = FindScene(sceneName);
    CreateScene(s, scene);
    for (var i = _sceneLoaders.Count - 1; i >= 0; i--)
    {
      if (_sceneLoaders[i].Scene == scene)
      {
        _sceneLoaders.RemoveAt(i);
        break;
      }
    }
    JDDebug.TimeEnd(2, "handle scene");
  }

  private void CreateScene(Scene s, GameScene scene)
  {
    scene.Scene = s;
    scene.State = GameScene.SceneState.Loaded;
    string sceneName = scene.Name;
    // The scene's root must be a top-level GameObject named exactly as the scene's Name.
    scene.transform = GameObject.Find("/" + sceneName).transform;
    if (!scene.transform)
    {
      throw new System.Exception("Can't find the scene Root: " + scene.Name);
    }
    scene.OnCreate();

    scene.State = GameScene.SceneState.Created;

    // Every scene starts hidden, which also calls its OnHide.
    SetSceneVisible(scene, false);
  }

  private void OnAllScenesLoaded()
  {
    if (_callback != null)
    {
      _callback();
      _callback = null;
    }
    InitEventListeners();
    Game.IsLoadingSceneAsyn = false;
  }

  /// <summary>
  /// Each loaded scene adds 1/N, each pending bundle half its progress over N, and each pending
  /// scene load one half plus half its operation progress, over N. With N = 6, two loaded scenes,
  /// one bundle at 0.5 and one scene load at 0.9: 0.333 + 0.042 + 0.158 = 0.533, giving 53.
  /// </summary>
  public int GetLoadingProgress()
  {
    float progress = 0.0f;
    int loadedSceneCount = 0;
    for (int i = 0, c = _scenes.Length; i < c; i++)
    {
      if (HasLoaded(_scenes[i]))
      {
        loadedSceneCount++;
      }
    }
    progress += (float)loadedSceneCount / _scenes.Length;

    for (int i = 0; i < _sceneBundleLoaders.Count; i++)
    {
      var bundle = _sceneBundleLoaders[i];
      progress += bundle.GetProgress() / 2f / _scenes.Length;
    }

    for (int i = 0; i < _sceneLoaders.Count; i++)
    {
      AsyncOperation ao = _sceneLoaders[i].AsyncOperation;
      progress += (ao.progress + 1.0f) / 2 / _scenes.Length;
    }

    // Snaps near-complete float sums to exactly 100 rather than 99.
    if (progress > 0.999f)
    {
      progress = 1f;
    }

    return Mathf.FloorToInt(progress * 100);
  }

  public bool HasAllSceneLoaded()
  {
    for (int i = 0, c = _scenes.Length; i < c; i++)
    {
      if (!HasLoaded(_scenes[i]))
      {
        return false;
      }
    }
    return true;
  }

  private bool HasLoaded(GameScene scene)
  {
    return scene.State >= GameScene.SceneState.Loaded;
  }

  public void PreLoadLoadingScene()
  {
    // Removing before adding keeps a single subscription across repeated calls.
    SceneManager.sceneLoaded -= OnSceneLoaded;
    SceneManager.sceneLoaded += OnSceneLoaded;

    Game.IsLoadingSceneAsyn = true;
    LoadScene(FindScene("Loading"));
  }

  private Action _callback;

  public void LoadAllScenes(Action onFinish = null)
  {
    // When everything is already loaded, onFinish runs at once and no callback is stored.
    if (HasAllSceneLoaded())
    {
      if (onFinish != null)
      {
        onFinish();
      }
      return;
    }

    SceneManager.sceneLoaded -= OnSceneLoaded;
    SceneManager.sceneLoaded += OnSceneLoaded;

    Game.IsLoadingSceneAsyn = true;
    for (int i = _scenes.Length, c = 0; c < i; c++)
    {
      LoadScene(_scenes[c]);
    }
    // A second call before loading finishes replaces the earlier callback.
    _callback = onFinish;
  }

  public void ActiveAllScene()
  {
    // Calls OnStart on every scene regardless of its current state.
    for (int i = 0, c = _scenes.Length; i < c; i++)
    {
      _scenes[i].OnStart();
      _scenes[i].State = GameScene.SceneState.Started;
    }
  }

  /// <summary>
  /// Adds the listeners each time it runs; the dialog ones hide or reshow the current scene, and
  /// the level-up message is skipped in the World scene or while CanShowPlayerLvUpMessage is false.
  /// </summary>
  private void InitEventListeners()
  {
    EventCenter.Instance.DialogShow.AddListener((dialog) =>
    {
      if (dialog.IfHideBelow() && dialog.ShouldHideScene())
      {
        HideCurrentScene();
      }
    });

    EventCenter.Instance.DialogClose.AddListener((dialog) =>
    {
      if (dialog.IfHideBelow() && !DialogManager.HasFullScreenDialogShow())
      {
        ReShowCurrentScene();
      }
    });

    EventCenter.Instance.PlayerLvUp.AddListener(() =>
    {
      if (CanShowPlayerLvUpMessage && CurrentScene.Name != "World")
      {
        MessageManager.Show(Lang.Get("指挥官升级: Lv.{0}"), Uinfo.Instance.Player.Info.ulevel);
      }
    });
  }

  private void SetSceneVisible(GameScene scene, bool visible)
  {
    scene.SetVisible(visible);
    if (visible)
    {
      // OnFirstShow runs once, before the first OnShow, tracked by the FirstShowed state.
      if (scene.State != GameScene.SceneState.FirstShowed)
      {
        scene.OnFirstShow();
        scene.State = GameScene.SceneState.FirstShowed;
      }

      scene.OnShow();
    }
    else
    {
      scene.OnHide();
    }
  }

  public void HideCurrentScene()
  {
    SetSceneVisible(CurrentScene, false);
  }

  public void ReShowCurrentScene()
  {
    SetSceneVisible(CurrentScene, true);
  }

  public void SwitchToLastScene()
  {
    // Runs next frame and reads LastScene at that point, not at call time.
    _Scheduler.Instance.PerformInNextFrame(() =>
    {
      if (LastScene != null)
      {
        SwitchScene(LastScene.Name);
      }
    });
  }

  /// <summary>
  /// Returns null without switching when the name is already current or is None, and throws for
  /// unknown names. The old scene is hidden before the swap; the new one is shown unless the dialog
  /// root is visible and a full-screen dialog is up.
  /// </summary>
  public GameScene SwitchScene(string sceneName)
  {
    if (_currentScene.Name == sceneName)
    {
      return null;
    }
    if (sceneName == "None")
    {
      return null;
    }

    GameScene targetScene = FindScene(sceneName);
    if (targetScene == null)
    {
      throw new System.Exception("Undefiend game scene " + sceneName);
    }

    HideCurrentScene();

    LastScene = _currentScene;
    LastScene.OnSwitchOut();
    _currentScene = targetScene;

    if (!DialogManager.IsDialgRootVisible() || !DialogManager.HasFullScreenDialogShow())
    {
      ReShowCurrentScene();
    }

    // Unity's active scene follows the switch, using the Scene assigned in CreateScene.
    SceneManager.SetActiveScene(_currentScene.Scene);
    _currentScene.OnSwitchIn();

    // LastScene is now the old scene, so listeners receive the old and new names.
    EventCenter.Instance.SceneSwitch.Broadcast(LastScene.Name, sceneName);
    MainEventCenter.Instance.SceneSwitch.Broadcast(LastScene.Name, sceneName);

    return _currentScene;
  }

  public void SwitchBaseScene(BaseType baseType)
  {
    string sceneName;
    switch (baseType)
    {
      case BaseType.MainBase:
        sceneName = "City";
        break;
      case BaseType.Moon1:
        sceneName = "Asteroid";
        break;
      case BaseType.Moon2:
        sceneName = "Moon";
        break;
      case BaseType.DeadStar:
        sceneName = "DeadStar";
        break;
      default:
        throw new AccessViolationException("can't find base type = " + baseType.ToString());
    }
    SwitchScene(sceneName);
  }

  public void Destroy()
  {
    if (_instance != null)
    {
      SceneManager.sceneLoaded -= _instance.OnSceneLoaded;
    }
    _instance = null;
    Game.IsLoadingSceneAsyn = false;
    for (int i = 0, c = _scenes.Length; i < c; i++)
    {
      GameScene scene = _scenes[i];
      // Scenes that never reached Created never ran OnCreate, so they get no OnDestroy.
      if (scene.State >= GameScene.SceneState.Created)
      {
        scene.OnDestroy();
      }
    }
  }

  private bool IsLoading(GameScene scene)
  {
    // A finished bundle loader does not count; the search falls through to the scene loaders.
    for (int i = 0; i < _sceneBundleLoaders.Count; i++)
    {
      var bundleLoaderItem = _sceneBundleLoaders[i];
      if (bundleLoaderItem.Name == scene.Name)
      {
        if (bundleLoaderItem.IsDone())
        {
          break;
        }
        return true;
      }
    }

    for (int i = 0; i < _sceneLoaders.Count; i++)
    {
      if (_sceneLoaders[i].Scene == scene)
      {
        return true;
      }
    }
    return false;
  }

  private void LoadScene(GameScene scene)
  {
    if (HasLoaded(scene))
    {
      return;
    }

    if (IsLoading(scene))
    {
      return;
    }

    try
    {
      // The callback runs when the bundle is ready; only then is the additive scene load started
      // and tracked.
      var bundleLoaderItem = JDResources.LoadSceneAssetBundleAsyn(scene.Name, () =>
      {
        OnSceneBundleLoaded();
        var asyncOperation = SceneManager.LoadSceneAsync(scene.Name, LoadSceneMode.Additive);
        _sceneLoaders.Add(new SceneLoader(scene, asyncOperation));
      });
      _sceneBundleLoaders.Add(bundleLoaderItem);
    }
    catch (Exception e)
    {
      // Failures are reported and handed on instead of thrown, leaving the scene unloaded and
      // untracked.
      e.ShowAlert();
      __Game__.Instance.TryFixMissingResource(e);
    }
  }

  private void OnSceneBundleLoaded()
  {
    // Removes at most one finished loader, scanning from the end and matching by IsDone rather
    // than by name.
    for (var i = _sceneBundleLoaders.Count - 1; i >= 0; i--)
    {
      var loaderItem = _sceneBundleLoaders[i];
      if (loaderItem.IsDone())
      {
        _sceneBundleLoaders.RemoveAt(i);
        break;
      }
    }
  }

  public void Update()
  {
    _currentScene.Update();
  }
}
