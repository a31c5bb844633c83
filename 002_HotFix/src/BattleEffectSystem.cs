/*
 * Acts as the battle's effect hub. Awake publishes the instance, finds the bullet, pool and UI
 * layers, and builds the hint, tip, line, buff and scene helpers that the public methods forward
 * to. Update ticks the hint and line helpers each frame. Clear resets every helper and stops the
 * delayed removals started on the bullet layer. Hint methods project world positions onto the UI
 * canvas before display.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleEffectSystem : JDBehaviour, IUpdate
{
    public static BattleEffectSystem Instance {get; private set;}
    
    public Transform BulletLayer;
    public Transform PoolLayer;
    public Transform BattleUI;
    public Canvas UICanvas;
    public HintSupport HintSupport {get; private set;}
    private BuffEffectSupport _buffEffectSupport {get; set;}
    public BuffTipSupport BuffTipSupport {get; private set;}
    public LineEffectSupport LineEffectSupport {get; private set;}
    public SceneEffectSupport SceneEffectSupport { get; private set; }
    Transform hintLayer;
    Transform buffHintLayer;
    Transform uiPoolLayer;
    Transform tipLayer;
    public Camera CameraUI;
    
    public new GameObject gameObject{
        get{return base.gameObject;}
        set{base.gameObject = value;}
    }
    

    public override void Awake()
    {
        Instance = this;
        BulletLayer = transform.Find<Transform>("BulletLayer", true);
        PoolLayer = transform.Find<Transform>("PoolLayer", true);
        // BattleUI must be available from _Battle when Awake runs, since every UI layer and the
        // canvas camera are read from it.
        BattleUI = _Battle.Instance.BattleUI;
        hintLayer = BattleUI.Find("HintLayer");
        buffHintLayer = BattleUI.Find("BuffHintLayer");
        uiPoolLayer = BattleUI.Find("PoolLayer");
        tipLayer = BattleUI.Find("TipLayer");
        UICanvas = BattleUI.GetComponent<Canvas>();
        CameraUI = UICanvas.worldCamera;

        // Helpers are built last because their constructors take the layers found above.
        InitSystems();
    }

    private void InitSystems()
    {
        HintSupport = new HintSupport(hintLayer, buffHintLayer, uiPoolLayer);
        BuffTipSupport = new BuffTipSupport(tipLayer);
        LineEffectSupport = new LineEffectSupport(PoolLayer);
        _buffEffectSupport = new BuffEffectSupport(PoolLayer);
        SceneEffectSupport = new SceneEffectSupport();
    }

    public void Update()
    {
        HintSupport.Update();
        LineEffectSupport.Update();
    }

    public void Clear()
    {
        
        _buffEffectSupport.Clear();
        HintSupport.Clear();
        BuffTipSupport.Clear();
        LineEffectSupport.Clear();
        SceneEffectSupport.Clear();
        // This stops pending RemoveSceneEffect calls, which are all started on BulletLayer's
        // GameObject.
        JDCoroutine.Instance.StopCoroutines(BulletLayer.gameObject);
    }

    public void ShowLineEffect(int effectLv, Transform transformA, Transform transformB)
    {
        LineEffectSupport.ShowLineEffect(effectLv, transformA, transformB, BulletLayer);
    }

    public void RemoveLineEffect(int effectLv, Transform transformA, Transform transformB)
    {
         LineEffectSupport.RemoveLineEffect(effectLv, transformA, transformB); 
    }

    public void ShowDmgHint(int dmg, int dmgType, Vector3 worldPosition,Camera ca, int uuid)
    {
        // Nothing is shown while IsAccToNextRound reports true; the same check guards the heal,
        // buff and hero head hints.
        if(_Battle.Instance.IsAccToNextRound()){
            return;
        }
        
        if(dmgType == (int)DmgType.eTime){
            return;
        }
        
        string dmgInfo = dmg.ToString();
        // A zero damage shows as "-0", and a miss overrides any number with "m".
        if (dmg == 0) {
            dmgInfo = "-" + dmgInfo;
        }
        if(dmgType == (int)DmgType.eMiss){
            dmgInfo = "m";
        }
        // Projects onto the canvas: the battle camera gives a screen point, its depth is set to
        // the canvas plane distance, and the UI camera turns it back into a world point on that
        // plane.
        var screenPos = ca.WorldToScreenPoint(worldPosition);
        screenPos.z = UICanvas.planeDistance;
        var worldPos = CameraUI.ScreenToWorldPoint(screenPos);
        HintSupport.ShowDmg(worldPos, dmgInfo, uuid, dmgType);
    }

    public void ShowHealHint(int heal, Vector3 worldPosition, Camera ca, int uuid)
    {
        if(_Battle.Instance.IsAccToNextRound()){
            return;
        }

        string healInfo = "+" + heal.ToString();
        var screenPos = ca.WorldToScreenPoint(worldPosition);
        screenPos.z = UICanvas.planeDistance;
        var worldPos = CameraUI.ScreenToWorldPoint(screenPos);
        HintSupport.ShowHeal(worldPos, healInfo, uuid);
    }

    public void ShowBuffHint(int[] actionArr, Transform shipTrans, int uuid)
    {
        if(_Battle.Instance.IsAccToNextRound()){
            return;
        }
        
        // actionArr[3] holds the buff type and actionArr[4] its signed value.
        int buffType = actionArr[3];
        int value = actionArr[4];
        cfg_buff_keyword buffData = Cfg.BuffKeyword.GetData(buffType);
        int colorType = 0;
        if (buffData == null) {
            return;
        }
        string name;
        // buffprop0 treats a non-negative value as a rise (name_up, up arrow, color 1) and a
        // negative one as a fall (name_down, down arrow, color 2). buffprop2 inverts this, and
        // other types show name_up with color 0.
        if (buffData.prop_type == (int)Buff_prop_type.buffprop0) {
            if (value >= 0) {
                name = string.Format("{0}↑", buffData.name_up);
                colorType = 1;
            } else {
                name = string.Format("{0}↓", buffData.name_down);
                colorType = 2;
            }
        } else if (buffData.prop_type == (int)Buff_prop_type.buffprop2) {
            if (value >= 0) {
                name = string.Format("{0}↓", buffData.name_down);
                colorType = 2;
            } else {
                name = string.Format("{0}↑", buffData.name_up);
                colorType = 1;
            }
        } else {
            name = buffData.name_up;
        }

        // Only keywords with show_buffTip equal to 1 produce a hint, though the name is built
        // either way.
        if(buffData.show_buffTip == 1) {
            HintSupport.ShowBuff(shipTrans, name, uuid, colorType);
        }
    }

    public void ShowHeroHead(Transform shipTrans, int cid, int uuid)
    {
        if(_Battle.Instance.IsAccToNextRound()){
            return;
        }

        HintSupport.ShowHeroHead(shipTrans, cid, uuid);
    }

    /// <summary>
    /// Unlike the other hint methods, this one does not check IsAccToNextRound.
    /// </summary>
    public void ShowString(Transform shipTrans, string text, int uuid, int colorType) {
        HintSupport.ShowBuff(shipTrans, text, uuid, colorType);
    }

    /// <summary>
    /// Plays only while the game is in the Battle state and a source is given.
    /// </summary>
    public static void PlayHitSound(AudioSource au)
    {
        if(__Game__.Instance == null || __Game__.Instance.CurrentGameState != GameState.Battle) 
            return;
        if(au != null)
            AudioManager.Instace.PlaySound(au, GetRandomHitSound());
            
    }

    static int GetRandomHitSound()
    {
        // The int overload excludes the upper bound, so 0, 1 and 2 each pick one of the three hit
        // sounds.
        int random = Random.Range(0, 3);
        switch (random)
        {
            case 0: return (int)Sound.Hit1;
            case 1: return (int)Sound.Hit2;
            case 2: return (int)Sound.Hit3;
        }
        return (int)Sound.Hit3;
    }

    public GameObject GetEffect(int effectId)
    {
        return _buffEffectSupport.GetEffect(effectId);
    }

    public void RemoveEffect(int effectId, GameObject go)
    {
        _buffEffectSupport.RemoveEffect(effectId, go);
    }

    /// <summary>
    /// With the default effectTime of -1, no removal is scheduled and the effect stays until
    /// RemoveSceneEffect is called with the same onlyId.
    /// </summary>
    public void ShowSceneEffect(int effectId, int onlyId, int destId, float effectTime = -1)
    {
        float t;
        SceneEffectSupport.ShowEffect(onlyId, effectId, destId, BulletLayer,out t);
        if (effectTime > 0) {
            JDCoroutine.Instance.StartCoroutine(BulletLayer.gameObject, JDCoroutine.Delay(effectTime, () => {
		        RemoveSceneEffect(onlyId);
		    }));
        }
    }

    public void RemoveSceneEffect(int onlyId)
    {
        SceneEffectSupport.RemoveEffect(onlyId);
    }

    public GameObject ShowSceneEffectAutoRemove(int effectId,int onlyId,int destId,out float effTs)
    {
        float t;
        var go = SceneEffectSupport.ShowEffect(onlyId,effectId,destId,BulletLayer,out t);
        // A non-positive reported duration falls back to one second, so removal is always
        // scheduled; the time used is returned through effTs.
        if (t <= 0)
            t = 1;
        JDCoroutine.Instance.StartCoroutine(BulletLayer.gameObject, JDCoroutine.Delay(t, () => {
		        RemoveSceneEffect(onlyId);
		    }));
        effTs = t;
        return go;
        }
}
