/*
 * Snapshots the local transforms of the camera rig and of every attacking and defending ship node
 * at construction, and Reset restores them after stopping every animator it drives. The
 * constructor runs InitRef, then Awake, then Start. InitRef resolves the scene children by path.
 * Awake saves ship nodes and then the camera, and Start attaches touch handlers to the root's
 * _CameraMove. Entry, camera-rotation and per-ship move animations are played through Animator
 * components, and the leave animation is a DOTween slide. Side 1 means attackers and 2 means
 * defenders, though PlayShipMoveAnimation treats any value other than 1 as defenders. Touch
 * handlers call _Battle.Instance to show ship name text after a 0.3 second hold and to hide it on
 * release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class _BattleAnimationSystem
{
    /// <summary>
    /// Filled by InitRef from the root's "Camera" child. InitCamera reads its first two child
    /// levels.
    /// </summary>
    [SerializeField] private Transform _cameraRoot;
    [SerializeField]
    [Tooltip("攻方入场相机动画")]
    private Animator _aniCameraAtk;
    [SerializeField] [Tooltip("相机自动旋转动画")]
    private Animator _aniCameraAutoRotate;

    [SerializeField] 
    [Tooltip("攻方战舰入场动画")]
    private Animator _aniShipAtk;
    [SerializeField] 
    [Tooltip("守方战舰入场动画")]
    private Animator _aniShipDef;
    [SerializeField]
    [Tooltip("战舰位置节点")]
    private Transform[] _shipRoot;
    /// <summary>
    /// Index 0 is the attacking side and index 1 the defending side. Each is appended at the end of
    /// that side's ship node array.
    /// </summary>
    private Transform[] _bossRoot;
    private Transform[] _backRoot;

    /// <summary>
    /// The attacking ship root's children in order, followed by the attack boss root and then the
    /// attack back root.
    /// </summary>
    public Transform[] AtkShipNodes
    {
        get;
        private set;
    }

    public Transform[] DefShipNodes
    {
        get;
        private set;
    }

    /// <summary>
    /// Hold time accumulated across TouchMove events. Both TouchDown and TouchUp zero it.
    /// </summary>
    private float _touchTime;
    private _CameraMove _cameraMove;

    /// <summary>
    /// The root passed to the constructor. InitRef searches under it, and Start looks for
    /// _CameraMove on it.
    /// </summary>
    public Transform transform
    {
        get;
        private set;
    }

    /// <summary>
    /// Needs InitRef to have run first, because both steps read _shipRoot, _bossRoot, _backRoot and
    /// _cameraRoot.
    /// </summary>
    private void Awake()
    {
        InitShipNodes();
        InitCamera();
    }

    private void InitCamera()
    {
        _camera = _cameraRoot.GetComponentInChildren<Camera>();
        if (_camera == null)
        {
            throw new Exception("_camerRoot must have Camera component in children!");
        }
        // The rig is three levels deep: the camera root, its first child, and that child's first
        // child, saved in that order for ResetCameraPosition.
        _cameraTransforms = new Transform[3];
        _cameraTransforms[0] = _cameraRoot.transform;
        _cameraTransforms[1] = _cameraRoot.GetChild(0);
        _cameraTransforms[2] = _cameraTransforms[1].GetChild(0);
        _cameraTransformsInit = new TransformData[3]
        {
            new TransformData(),
            new TransformData(),
            new TransformData(),
        };
        for (int i = 0; i < 3; i++)
        {
            SaveTransFormData(_cameraTransforms[i], _cameraTransformsInit[i]);
        }
    }

    private TransformData[] _atkShipsInit;
    private TransformData[] _defShipsInit;
    private TransformData[] _shipRootInit;
    private Transform[] _cameraTransforms;
    private TransformData[] _cameraTransformsInit;

    /// <summary>
    /// A mutable holder that SaveTransFormData fills in place, so each instance must be allocated
    /// before it is saved into.
    /// </summary>
    internal class TransformData
    {
        public Vector3 LocalPosition;
        public Quaternion LocalRotation;
        public Vector3 LocalScale;
    }
    
    /// <summary>
    /// Expects _shipRoot, _bossRoot and _backRoot to hold exactly the attack entry at 0 and the
    /// defend entry at 1. The node array and the snapshot array for each side are built in
    /// parallel, with the same indices.
    /// </summary>
    private void InitShipNodes()
    {
        _shipRootInit = new TransformData[2];
        for (int i = 0; i < 2; i++)
        {
            Transform shipRoot = _shipRoot[i];
            _shipRootInit[i] = new TransformData();
            SaveTransFormData(shipRoot, _shipRootInit[i]);
            // Two extra slots hold the boss and back roots. For example, 5 ship children give
            // count 7: indices 0 to 4 are children, 5 is the boss root and 6 is the back root.
            var count = shipRoot.childCount + 2;
            if (i == 0)
            {
                AtkShipNodes = new Transform[count];
                _atkShipsInit = new TransformData[count];
            }
            else
            {
                DefShipNodes = new Transform[count];
                _defShipsInit = new TransformData[count];
            }
            for (int j = 0; j < count; j++)
            {
                Transform node;
                if (j == count - 2)
                {
                    node = _bossRoot[i];
                }
                else if (j == count - 1)
                {
                    node = _backRoot[i];
                }
                else
                {
                    node = shipRoot.GetChild(j);
                }
                if (i == 0)
                {
                    AtkShipNodes[j] = node;
                    _atkShipsInit[j] = new TransformData();
                    SaveTransFormData(node, _atkShipsInit[j]);
                }
                else
                {
                    DefShipNodes[j] = node;
                    _defShipsInit[j] = new TransformData();
                    SaveTransFormData(node, _defShipsInit[j]);
                }
            }
        }
    }

    /// <summary>
    /// Throws if the root has no _CameraMove. Without one, the touch handlers could not be attached
    /// and PlayEntryAnimation could not disable camera control.
    /// </summary>
    private void Start()
    {
        _cameraMove = transform.GetComponent<_CameraMove>();
        if (_cameraMove == null)
        {
            throw new Exception("_battleAnimationSystem must have _CameraMove component!");
        }
        InitCameraMoveListener();
    }

    /// <summary>
    /// The order matters: InitRef must set references before Awake reads them, and Start needs the
    /// transform property set on the line above.
    /// </summary>
    public _BattleAnimationSystem(Transform t)
    {
        transform = t;
        InitRef(t);
        Awake();
        Start();
    }

    private void InitRef(Transform t)
    {
        // Transform.Find returns null for a missing path. A missing "Camera" child then fails with
        // a null reference at the _cameraRoot.Find call below.
        _cameraRoot = t.Find("Camera");
        _bossRoot = new Transform[]
        {
            t.Find("Background/BossRoot/AtkBoss"),
            t.Find("Background/BossRoot/DefBoss")
        };
        _backRoot = new Transform[]
        {
            t.Find("BackRoot/AtkBack"),
            t.Find("BackRoot/DefBack")
        };
        var cameraRotateAuto = _cameraRoot.Find("Camera_rotate_manu/Camera_rotate_auto").transform;
        _aniCameraAtk = cameraRotateAuto.GetChild(0).GetComponent<Animator>();
        _aniCameraAutoRotate = cameraRotateAuto.GetComponent<Animator>();
        _aniShipAtk = t.Find<Animator>("Atk/atkShips", true);
        _aniShipDef = t.Find<Animator>("Def/defShips", true);
        // Each side's ship root is the first child of its "Atk" or "Def" node.
        _shipRoot = new Transform[]
        {
            t.Find("Atk").transform.GetChild(0),
            t.Find("Def").transform.GetChild(0)
        };
    }

    private void InitCameraMoveListener()
    {
        _cameraMove.TouchDown += () =>
        {
            _touchTime = 0;
        };
        // Shows names only on the event where the hold first crosses 0.3 seconds. With 0.1 second
        // steps, the move from 0.2 to 0.3 triggers it, and later moves in the same hold do not.
        _cameraMove.TouchMove += () =>
        {
            float oldTouchTime = _touchTime;
            _touchTime += Time.deltaTime;
            if (oldTouchTime < 0.3f && _touchTime >= 0.3f
                                    && _Battle.Instance != null)
            {
                _Battle.Instance.ShowNameText();
            }
        };
        _cameraMove.TouchUp += () =>
        {
            _touchTime = 0;
            if (_Battle.Instance != null)
            {
                _Battle.Instance.HideNameText();
            }
        };
    }

    private void ResetTransform(Transform t, TransformData data)
    {
        t.localPosition = data.LocalPosition;
        t.localRotation = data.LocalRotation;
        t.localScale = data.LocalScale;
    }

    /// <summary>
    /// Works in local space, so restoring returns each node to its place relative to its parent
    /// even if the parent has moved.
    /// </summary>
    private void SaveTransFormData(Transform t, TransformData data)
    {
        data.LocalPosition = t.localPosition;
        data.LocalRotation = t.localRotation;
        data.LocalScale = t.localScale;
    }

    /// <summary>
    /// The data array must be at least as long as the transform array. The index pairs come from
    /// InitShipNodes and InitCamera.
    /// </summary>
    private void ResetTransforms(Transform[] trans, TransformData[] datas)
    {
        for (int i = 0; i < trans.Length; i++)
        {
            ResetTransform(trans[i], datas[i]);
        }
    }

    /// <summary>
    /// Restores the two side roots first and then each node, and resets any
    /// AlwaysLookAtNextPosition component found on a node.
    /// </summary>
    public void ResetShipPosition()
    {
        ResetTransforms(_shipRoot, _shipRootInit);
        ResetTransforms(AtkShipNodes, _atkShipsInit);
        ResetTransforms(DefShipNodes, _defShipsInit);
        for (int i = 0; i < AtkShipNodes.Length; i++)
        {
            var node = AtkShipNodes[i];
            var lookNext = node.GetComponent<AlwaysLookAtNextPosition>();
            if (lookNext != null)
            {
                lookNext.Reset();
            }
        }
        for (int i = 0; i < DefShipNodes.Length; i++)
        {
            var node = DefShipNodes[i];
            var lookNext = node.GetComponent<AlwaysLookAtNextPosition>();
            if (lookNext != null)
            {
                lookNext.Reset();
            }
        }
    }

    private void ResetCameraPosition()
    {
        ResetTransforms(_cameraTransforms, _cameraTransformsInit);
    }

    /// <summary>
    /// Only disables the animators; poses stay where the animation left them until
    /// ResetShipPosition runs.
    /// </summary>
    public void StopEntryAnimation()
    {
        _aniCameraAtk.enabled = false;
        _aniShipAtk.enabled = false;
        _aniShipDef.enabled = false;
    }

    public void StopCameraAutoRotateAnimation()
    {
        _aniCameraAutoRotate.enabled = false;
    }

    /// <summary>
    /// Restarts the static rotation clip from normalized time 0 at normal speed on every layer.
    /// </summary>
    public void PlayCameraAutoRotateAnimation()
    {
        _aniCameraAutoRotate.speed = 1;
        _aniCameraAutoRotate.enabled = true;
        _aniCameraAutoRotate.Play("ani_camera_rotate_static", -1, 0);
    }

    public void StopShipMoveAnimation()
    {
        for (int i = 0; i < AtkShipNodes.Length; i++)
        {
            var node = AtkShipNodes[i];
            Animator anim = node.GetComponent<Animator>();
            if (anim != null)
            {
                anim.enabled = false;
            }
        }
        
        for (int i = 0; i < DefShipNodes.Length; i++)
        {
            var node = DefShipNodes[i];
            Animator anim = node.GetComponent<Animator>();
            if (anim != null)
            {
                anim.enabled = false;
            }
        }
    }

    /// <summary>
    /// Plays the "start" clip from the beginning on every node of one side that has an Animator.
    /// </summary>
    public void PlayShipMoveAnimation(int side)
    {
        if (side == 1)
        {
            for (int i = 0; i < AtkShipNodes.Length; i++)
            {
                var node = AtkShipNodes[i];
                Animator anim = node.GetComponent<Animator>();
                if (anim != null)
                {
                    anim.enabled = true;
                    anim.Play("start", -1, 0.0f);
                }
            }
        }
        else
        {
            for (int i = 0; i < DefShipNodes.Length; i++)
            {
                var node = DefShipNodes[i];
                Animator anim = node.GetComponent<Animator>();
                if (anim != null)
                {
                    anim.enabled = true;
                    anim.Play("start", -1, 0.0f);
                }
            }
        }
    }

    /// <summary>
    /// Plays the camera intro and turns off touch camera control only on round 0. Each listed side
    /// still gets its node animations and group slide-in. The returned duration is always the first
    /// clip of the camera animator's controller, whatever the round.
    /// </summary>
    public float PlayEntryAnimation(List<int> sides, int roundIndex, Action callback = null)
    {
        if (roundIndex == 0)
        {
            _aniCameraAtk.enabled = true;
            _aniCameraAtk.Play("ani_cam_battle_start", -1, 0.0f);
            _cameraMove.enabled = false;
        }

        for (int i = 0; i < sides.Count; i++)
        {
            var animShip = _aniShipAtk;
            var side = sides[i];
            // Only 2 selects the defending animator; any other value uses the attacking one.
            if (side == 2)
            {
                animShip = _aniShipDef;
            }
            PlayShipMoveAnimation(side);

            animShip.enabled = true;
            animShip.Play("ani_ship_battle_start", -1, 0.0f);
        }
        if (Game.Instance != null)
        {
            Game.Instance.AudioManager.PlaySound(AudioType.SFX, 34, 1.0f, 0, 0, 1, true);/*ShowTransitionSFXId*/
        }
        return _aniCameraAtk.runtimeAnimatorController.animationClips[0].length;
    }
    
    /// <summary>
    /// Animators are stopped before transforms are restored, since an enabled Animator would write
    /// its poses back over the snapshot values.
    /// </summary>
    public void Reset()
    {
        StopEntryAnimation();
        StopShipMoveAnimation();
        StopCameraAutoRotateAnimation();
        ResetShipPosition();
        ResetCameraPosition();
    }

    /// <summary>
    /// Slides the whole side group to local Z 75 over one second, easing in cubically. The duration
    /// is returned so the caller can wait for it.
    /// </summary>
    public float PlayLeaveAnimation(int side)
    {
        float t = 1;
        if (side == 2)
        {
            _aniShipDef.transform.DOLocalMoveZ(75, t).SetEase(Ease.InCubic);
        }
        else
        {
            _aniShipAtk.transform.DOLocalMoveZ(75, t).SetEase(Ease.InCubic);
        }
        return t;
    }

    private Camera _camera;
}
