/*
 * Plays interface sounds for game events. InitEvent subscribes EventCenter handlers for finished
 * construction, finished tech production and push code 2049. Each handler goes through PlaySound,
 * which the static flag gates.
 */
using UnityEngine;
using DG.Tweening;
/// <summary>
/// 战报音效播放
/// </summary>
public class TO_Report {

    /// <summary>
    /// While this is false, PlaySound does nothing, so every sound routed through this class is
    /// muted.
    /// </summary>
    private static bool _IS_ACTIVE = true;

    private static TO_Report _inst;
    public static TO_Report Inst {
        get {
            if (_inst == null) {
                _inst = new TO_Report();
            }
            return _inst;
        }
    }


    public void InitEvent() {
        EventCenter.Instance.ConstructingFinish.AddListener((data) => { PlaySound((int)SoundType.BUILD_COMPLETE); });
        EventCenter.Instance.ProduceFinish.AddListener((ProduceType type, P_ProduceItem data) => {
            if (type == ProduceType.Tech) PlaySound((int)SoundType.RES_COLLECT);
        });

        EventCenter.Instance.Push.AddListener((code, data) => {
            if (code == 2049) {
                PlaySound((int)SoundType.RECRUIT_HERO);
            }
        });
    }

    public void PlaySound(int type) {
        if (_IS_ACTIVE)
            Game.Instance.AudioManager.PlaySound(AudioType.Interface, type, 1.0f);
    }
}
