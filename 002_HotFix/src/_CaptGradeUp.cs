/*
 * Drives the captain grade-up section. RefreshGradeUp stores the captain id, enables the button
 * and its highlight effect only when the caller says grade-up is possible, and writes either the
 * next quality's name or the limit description. A click is debounced by 10 frames and stops for an
 * arrested captain or one for which IsCaptainTemp is true; otherwise it calls UpgradeCaptain with
 * no callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _CaptGradeUp : JDBehaviour
{
    private Button _btnGradeUp;

    private Text _desc;

    private int _lastClickFrame;

    private const int DeltaFrameCount = 10;


    public override void Awake()
    {
        base.Awake();

        _desc = transform.Find<Text>("Scroll View/Viewport/Text");
        _btnGradeUp = transform.Find<Button>("BtnGradeUp");
        _btnGradeUp.onClick.AddListener(() =>
        {
            if(!CheckDeltaFrame())
            {
                return;
            }

            if (Singleton<CaptainInfo>.Instance.CheckArrestedShowTip(_cid))
                return;
            if (Singleton<CaptainInfo>.Instance.IsCaptainTemp(_cid))
            {
                return;
            }
            Singleton<CaptainInfo>.Instance.UpgradeCaptain(_cid, null);
        });
    }

    /// <summary>
    /// Reuses an effect that FindEffect finds under the button's transform for this tag, and
    /// constructs one only when none is found.
    /// </summary>
    private RectBarBtnEffect GetBtnEffect(Button btn, int iconTag)
    {
        RectBarBtnEffect effect = EffectManager.FindEffect<RectBarBtnEffect>(btn.transform, iconTag);
        if (effect == null)
        {
            effect = new RectBarBtnEffect(btn.transform, 12, iconTag);
        }
        return effect;
    }

    private int _cid;

    public void RefreshGradeUp(CaptainLvLimit limit, bool canGradeUp, int cid)
    {
        _cid = cid;
        // Hiding first and then showing only when interactable makes the effect follow the current
        // state on every refresh.
        GetBtnEffect(_btnGradeUp, 1057).HideEffect();
        _btnGradeUp.interactable = canGradeUp;
        if (_btnGradeUp.interactable)
        {
            GetBtnEffect(_btnGradeUp, 1057).ShowEffect();
        }
        if (canGradeUp)
        {
            // The next quality is the current one plus one, e.g. quality 3 looks up
            // MatColorName[4], so that index must exist whenever canGradeUp is true.
            int nextQua = Singleton<CaptainInfo>.Instance.GetCaptainQua(_cid) + 1;
            _desc.text = Lang.Get("舰长品质可提升至{0}", Constans.MatColorName[nextQua]);
        }
        else
        {
            _desc.text = limit.desc;
        }
    }

    private bool CheckDeltaFrame()
    {
        int curFrame = Time.frameCount;
        if (curFrame - _lastClickFrame < DeltaFrameCount)
        {
            return false;
        }

        _lastClickFrame = curFrame;
        return true;
    }
}
