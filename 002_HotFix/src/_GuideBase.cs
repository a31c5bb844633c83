/*
 * Drives the on-screen guide that points toward the player's main base, a moon base and an
 * activity copy base when they are off screen. Init binds the UI, fills the sprite table and three
 * GuideIcon entries, wires the buttons and subscribes UpdateUI to camera, planet and moon events.
 * Each UpdateUI asks every GuideIcon whether its target is out of view; that call also turns its
 * arrow and updates its distance text. It then picks the main button sprite and fades the panel in
 * or out through Show and Hide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _GuideBase {

    private static _GuideBase _inst = null;
    /// <summary>
    /// Created lazily on first access; Init must still be called before any event reaches UpdateUI.
    /// </summary>
    public static _GuideBase Inst => _inst = _inst ?? new _GuideBase();

    /// <summary>
    /// Also true while Hide's fade-out runs, because the root stays active until that tween
    /// completes.
    /// </summary>
    public bool IsGuideBaseActive => _root != null && _root.gameObject.activeInHierarchy;

    bool _isShow = false;

    const int IndexBase = 0;
    const int IndexMoon = 1;
    const int IndexCopyBase = 2;

    int _moonPlanetId = 0;
    int _moonArea = 0;
    BaseType _moonType = BaseType.Undefined;

    bool _showBase;
    bool _showMoon;

    const float FADE_TIME = 0.5f;

    Color _invisibleColor = new Color(1, 1, 1, 0);

    Transform _root;

    Button _btnGuideBase;
    Button _btnCloseDetail;
    Button _btnGotoBase;
    Button _btnGotoMoon;
    Button _btnGotoCopyBase;

    Transform _arrowBase;
    Transform _arrowMoon;

    Image[] _arrowImg;

    Text _txtDistance;
    Text _txtBaseDistance;
    Text _txtMoonDistance;
    Text _txtCopyBaseDistance;

    int _viewArea = -1;
    ObjectGroup UI;

    Dictionary<BaseType, Sprite> _iconDict;
    GuideIcon[] _guideIcons;

    public void Init(ObjectGroup _ui) {
        UI = _ui;
        // Sprites for these five BaseType values; any other type reaching UpdateUI or ShowDetail
        // would throw on lookup.
        _iconDict = new Dictionary<BaseType, Sprite>() {
            {BaseType.Undefined,    UI.Get<Image>("_imgLocation").sprite},
            {BaseType.MainBase,     UI.Get<Image>("_imgBase").sprite},
            {BaseType.Moon1,        UI.Get<Image>("_imgMoon1").sprite},
            {BaseType.Moon2,        UI.Get<Image>("_imgMoon2").sprite},
            {BaseType.DeadStar,     UI.Get<Image>("_imgMoon3").sprite},
        };
        JDDebug.Dump(_iconDict, "iconInit");

        _root = UI.transform;

        _btnGuideBase = UI.Get<Button>("_btnGuideBase");
        _btnCloseDetail = UI.Get<Button>("_btnCloseDetail");
        _btnGotoBase = UI.Get<Button>("_btnGotoBase");
        _btnGotoMoon = UI.Get<Button>("_btnGotoMoon");
        _btnGotoCopyBase = UI.Get<Button>("_btnGotoCopyBase");

        _arrowBase = UI.Get<Transform>("_arrow0");
        _arrowMoon = UI.Get<Transform>("_arrow1");
        _arrowImg = new Image[2] { UI.Get<Image>("_imgArrow0"), UI.Get<Image>("_imgArrow1") };

        _txtDistance = UI.Get<Text>("_txtDistance");
        _txtBaseDistance = UI.Get<Text>("_txtBaseDst");
        _txtMoonDistance = UI.Get<Text>("_txtMoonDst");
        _txtCopyBaseDistance = UI.Get<Text>("_txtCopyBaseBaseDst");

        _btnGuideBase.gameObject.SetActive(true);
        _btnCloseDetail.gameObject.SetActive(false);
        // Button, arrows and distance text start fully transparent, so the first Show fades them
        // in.
        _btnGuideBase.image.color = _invisibleColor;

        _arrowImg[0].color = _invisibleColor;
        _arrowImg[1].color = _invisibleColor;
        _txtDistance.color = _invisibleColor;

        // Order matches IndexBase, IndexMoon and IndexCopyBase; the copy base entry has no arrow
        // or icon, so only its text updates.
        _guideIcons = new GuideIcon[3] {
            new GuideIcon() {
                _txt = _txtBaseDistance,
                _arrow = _arrowBase,
                _icon = _arrowImg[0],
            },
            new GuideIcon() {
                _txt = _txtMoonDistance,
                _arrow = _arrowMoon,
                _icon = _arrowImg[1],
            },
            new GuideIcon() {
                 _txt = _txtCopyBaseDistance,
                _arrow = null,
                _icon = null,
            }
        };

        _isShow = false;
        _root.gameObject.SetActive(false);

        // With both targets off screen the detail panel opens, with only the moon the view jumps
        // there, and any other case jumps to the main base.
        _btnGuideBase.onClick.AddListener(() => {
            if (_showMoon && _showBase) {
                ShowDetail();
            }
            else if (_showMoon) {
                JumpToMoon();
            }
            else {
                WorldConfig.WorldController.JumpToBase();
            }
        });

        _btnCloseDetail.onClick.AddListener(() => {
            HideDetail();
        });

        _btnGotoBase.onClick.AddListener(() => {
            HideDetail();
            WorldConfig.WorldController.JumpToBase();
        });

        _btnGotoMoon.onClick.AddListener(() => {
            HideDetail();
            JumpToMoon();
        });
        _btnGotoCopyBase.onClick.AddListener(() => {
            HideDetail();
            JumpToCopyBase();
        });
        InitEvent();
    }

    void InitEvent() {
        EventCenter.Instance.WorldCameraMove.AddListener(UpdateUI);
        EventCenter.Instance.MovePlanet.AddListener((fromPos, moveInfo) => {
            ForceUpdateUI();
        });
        EventCenter.Instance.EntryGalaxyArea.AddListener((areaIndex) => {
            ForceUpdateUI();
        });
        EventCenter.Instance.MoonPositionUpdate.AddListener(() => {
            ForceUpdateUI();
        });
    }

    void ShowDetail() {
        _btnGuideBase.gameObject.SetActive(false);
        _btnCloseDetail.gameObject.SetActive(true);

        _btnGotoMoon.image.sprite = _iconDict[_moonType];
    }

    void HideDetail() {
        _btnGuideBase.gameObject.SetActive(true);
        _btnCloseDetail.gameObject.SetActive(false);
    }

    void JumpToMoon() {
        WorldConfig.WorldController.JumpTo(_moonPlanetId, null);
    }

    void JumpToCopyBase() {
        // Does nothing outside the activity period checked by ActivityManager.
        if (!Singleton<ActivityManager>.Instance.IsActDuration((int)ActCfg.Base.ActId.ActId2108)) {
            return;
        }
        var actInfo2108 = ActInfo_2108.Instance;
        WorldConfig.WorldController.JumpTo(actInfo2108.BaseInfo.castle_id, null);
    }

    void Show() {
        if (_isShow) {
            return;
        }
        _isShow = true;
        _root.gameObject.SetActive(true);
        // DOKill stops a running fade-out, so its OnComplete cannot deactivate the root after this
        // fade-in starts.
        _btnGuideBase.image.DOKill();
        _btnGuideBase.image.DOFade(1, FADE_TIME);

        _txtDistance.DOKill();
        _txtDistance.DOFade(1, FADE_TIME);
    }

    void Hide() {
        if (!_isShow) {
            return;
        }
        _isShow = false;
        // The root stays active during the fade and is switched off only when the fade completes.
        _root.gameObject.SetActive(true);
        _btnGuideBase.image.DOKill();
        _btnGuideBase.image.DOFade(0, FADE_TIME).OnComplete(() => {
            _root.gameObject.SetActive(false);
        });

        _txtDistance.DOKill();
        _txtDistance.DOFade(0, FADE_TIME);
    }

    void ForceUpdateUI() {
        UpdateUI();
    }

    void UpdateUI() {
        var playerCastlePos = WorldPosition.GetPlayerCastlePosition();
        var cameraPos = WorldPosition.Inst.PositionV2();
        _showBase = _guideIcons[IndexBase].UpdateUI(playerCastlePos, cameraPos);

        // The moon chosen is the first listed one with a positive planet id, a defined type and a
        // position outside the view; if none qualifies, its arrow fades out and the moon is not
        // shown.
        _moonType = BaseType.Undefined;

        var moonList = Singleton<MoonsInSpace>.Instance.BaseList;
        for (int i = 0; i < moonList.Count; i++) {
            var item = moonList[i];
            if (item.PlanetId <= 0) {
                continue;
            }
            if (item.BaseType == BaseType.Undefined) {
                continue;
            }
            if (CheckBaseInView(WorldPosition.PlanetId_to_WorldPos_V2(item.PlanetId), cameraPos)) {
                continue;
            }
            _moonType = item.BaseType;
            _moonPlanetId = item.PlanetId;
            break;
        }

        if (_moonType != BaseType.Undefined) {
            var moonPos = WorldPosition.PlanetId_to_WorldPos_V2(_moonPlanetId);
            _showMoon = _guideIcons[IndexMoon].UpdateUI(moonPos, cameraPos);
        } else {
            _guideIcons[IndexMoon].UpdateImage(false);
            _showMoon = false;
        }
        // 更新跳转背景城

        if (ActInfo_2108.Instance != null && ActInfo_2108.Instance.BaseInfo.castle_id > 0) {
            _btnGotoCopyBase.gameObject.SetActive(true);
            var copyBasePos = WorldPosition.PlanetId_to_WorldPos_V2(ActInfo_2108.Instance.BaseInfo.castle_id);
            // The result is ignored here; the call only refreshes the copy base distance text.
            _guideIcons[IndexCopyBase].UpdateUI(copyBasePos, cameraPos);
        } else {
            _btnGotoCopyBase.gameObject.SetActive(false);
        }

        // The label prefers the main base; when neither is shown it keeps its last text while
        // fading out.
        if (_showBase) {
            _txtDistance.text = _guideIcons[IndexBase].DistanceString;
        }
        else if (_showMoon) {
            _txtDistance.text = _guideIcons[IndexMoon].DistanceString;
        }

        // When only one target is shown, the button uses that target's sprite; both or neither
        // fall back to the location sprite.
        if (_showBase && !_showMoon) {
            _btnGuideBase.image.sprite = _iconDict[BaseType.MainBase];
        }
        else if (!_showBase && _showMoon) {
            _btnGuideBase.image.sprite = _iconDict[_moonType];
        }
        else {
            _btnGuideBase.image.sprite = _iconDict[BaseType.Undefined];
        }

        if (_showBase || _showMoon) {
            Show();
        } else {
            Hide();
        }
    }

    // 判断是否视野内，是否靠近太远
    bool CheckBaseInView(Vector2 targetPos, Vector2 cameraPos) {
        var pos = cameraPos - targetPos;
        var dx = Mathf.Abs(pos.x);
        var dy = Mathf.Abs(pos.y);
        // The three tests reduce to |dx| + |dy| <= 4 being in view, since either axis above 6
        // already exceeds the sum limit: a 3 by 2 offset sums to 5 and counts as out of view.
        if (dx > 6f || dy > 6f || (dx + dy) > 4f) {
            return false;
        }
        return true;
    }

    internal class GuideIcon {
        internal Text _txt;
        internal Image _icon;
        internal Transform _arrow;

        /// <summary>
        /// Remembers the current fade target so fades start only on change.
        /// </summary>
        bool _isShow = false;
        int _distance = -1;
        public string DistanceString { get; set; }

        public bool UpdateUI(Vector2 targetPos, Vector2 cameraPos) {
            bool ifShow = false;
            var rel = cameraPos - targetPos;
            float dx = Mathf.Abs(rel.x);
            float dy = Mathf.Abs(rel.y);
             
            // Distance is the truncated length of the camera-to-target offset: an offset of (3,4)
            // gives 5.
            SetDistance((int)rel.magnitude);

            // 不在视口里
            if (dx > 6f || dy > 6f || (dx + dy) > 4f) {

                var tg = WorldPosition.WorldPosToScenePos(targetPos);
                var cm = WorldPosition.WorldPosToScenePos(cameraPos);
                // The arrow is rotated about z by the camera-to-target angle taken in scene
                // coordinates.
                var angle = WorldPosition.CalLineAngle_XZ(cm, tg);
                Vector3 v3 = new Vector3() { z = angle };

                if (_arrow != null) {
                    _arrow.localEulerAngles = v3;
                }
                ifShow = true;
            }

            UpdateImage(ifShow);
            return ifShow;
        }

        void SetDistance(int dis) {
            // The string and label are rebuilt only when the whole-number distance changes;
            // Lang.Get supplies the localized format.
            if (dis != _distance) {
                _distance = dis;
                DistanceString = string.Format(Lang.Get("{0} LY"), _distance);
                _txt.text = DistanceString;
            }
        }


        public void UpdateImage(bool show) {
            // Entries without an icon, such as the copy base, never fade.
            if (_icon == null) {
                return;
            }
            if (show != _isShow) {
                if (show) {
                    ShowImg();
                } else {
                    HideImg();
                }
                _isShow = show;
            }
        }
        /// <summary>
        /// Icons fade in over 1 s and out over 0.25 s.
        /// </summary>
        void ShowImg() {
            _icon.DOKill();
            _icon.DOFade(1, 1);
        }

        void HideImg() {
            _icon.DOKill();
            _icon.DOFade(0, 0.25f);
        }
    }
}
