/*
 * Shows a transition object when the World scene is entered or WorldTrigger requests one. It plays
 * music and hides the object again 3 seconds later. Init hides the root and registers both
 * listeners. The timer is built once, on the first show, and later shows restart it. When
 * WorldTrigger asks to skip the world entry, the object is hidden straight away and no music
 * plays.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 世界动画控制器
/// </summary>
public class WorldTransitionsController : HelperBase
{
    private const float ShowDelay = 0.5f;
    private const float HideGameObjectDelayTime = 3f;
    public GameObject gameObject { get; private set; }
    private JDLoopTimer _delayTimer;

    private readonly List<GameObject> _hideWhenTransition = new List<GameObject>();

    public void Init(GameObject root)
    {
        gameObject = root;
        Hide();
        Awake();
    }

    private void Awake()
    {
        RegisterEvents();
    }
    
    private void RegisterEvents()
    {
        EventCenter.Instance.SceneSwitch.AddListener((str1, str2) =>
        {
            // Reacts only when the second argument, the target scene, is "World".
            if (str2 == "World") ShowTransitions();
        }); // 场景转换发动动画
        WorldTrigger.Inst.WorldTrasitionTriggerEventHandler += OnWorldTransitionTrigger;
    }
    
    private void UnregisterEvents()
    {
        WorldTrigger.Inst.WorldTrasitionTriggerEventHandler -= OnWorldTransitionTrigger;
    }

    private void OnWorldTransitionTrigger()
    {
        ShowTransitions();
    }

    private void SetItemVisible(bool visible)
    {
        for (int i = 0, imax = _hideWhenTransition.Count; i < imax; i++)
        {
            _hideWhenTransition[i].SetActive(visible);
        }
    }

    public void ShowTransitions()
    {
        if (WorldTrigger.Inst.CheckSkipWorldEnter())
        {
            Hide();
            return;
        }
        
        Game.Instance.AudioManager.PlaySound(AudioType.Music, 5);
        DelayHideGameObjectByTimer();
    }
    
    private void DelayHideGameObjectByTimer()
    {
        // The timer shows the object, waits HideGameObjectDelayTime, then hides it. Later calls
        // reuse the same timer through Restart instead of adding steps again.
        if (_delayTimer == null)
        {
            _delayTimer = JDLoopTimer.Create(gameObject);
            _delayTimer.AddStep(Show);
            _delayTimer.AddWaitStep(HideGameObjectDelayTime);
            _delayTimer.AddStep(Hide);
            _delayTimer.Start();
        }
        else
        {
            _delayTimer.Restart();
        }
    }
    
    
    private void Hide()
    {
        // Guarded so that Hide and Show are harmless before Init sets the root.
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }

    private void Show()
    {
        if (gameObject != null)
        {
            gameObject.SetActive(true);
        }
    }
}
