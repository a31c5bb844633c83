/*
 * Keeps one attack warning object under a root that survives scene loads, reusing the root's first
 * child or instantiating "pfb_attack_warning", and pulses its Image alpha with a looping DOTween
 * sequence. ShowAttackWarning also plays a sound twice, ShowWarningTip closes itself after half a
 * second, CloseAttackWarning hides the object and stops the pulse, and Destory removes the root.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class WarningUI
{
    private static Transform _warningRoot;

    private static Sequence _seq;

    public static void Init()
    {
        CreateWarningRoot();
    }

    public static void ShowAttackWarning()
    {
        // Unity's null check also reports a destroyed root as null, so the root is recreated
        // lazily after Destory.
        if (_warningRoot == null)
        {
            CreateWarningRoot();
        }
        GameObject gameObject = FindAttackWarning();
        if (gameObject != null)
        {
            gameObject.SetActive(value: true);
        }
        else
        {
            gameObject = Object.Instantiate(JDResources.Load<GameObject>("pfb_attack_warning"));
            gameObject.transform.SetParent(_warningRoot);
            gameObject.SetActive(value: true);
        }
        DoBreathAction(gameObject);
        float num = 1.7f;
        // The two sounds play at 0 and 1.7 seconds.
        for (int i = 0; i < 2; i++)
        {
            _Scheduler.Instance.PerformWithDelay(num * i, delegate
            {
                Game.Instance.AudioManager.PlaySound(AudioType.UISound, 31);
            });
        }
    }

    private static void DoBreathAction(GameObject go)
    {
        // Only one sequence runs at a time; while _seq exists, repeated shows reuse it. It fades
        // from 0.1 to 1 over a second, back to 0.1 over a second, and loops without end (-1).
        if (_seq == null)
        {
            Image image = go.transform.Find<Image>("Image", true);
            image.color = new Color(1f, 1f, 1f, 0.1f);
            Tweener t = image.DOFade(1f, 1f).SetEase(Ease.Linear);
            Tweener t2 = image.DOFade(0.1f, 1f).SetEase(Ease.Linear);
            _seq = DOTween.Sequence().Append(t).Append(t2)
                .SetLoops(-1);
        }
    }

    public static void CloseAttackWarning()
    {
        if (_warningRoot == null)
        {
            CreateWarningRoot();
        }
        GameObject gameObject = FindAttackWarning();
        if (gameObject != null)
        {
            gameObject.SetActive(value: false);
        }
        if (_seq != null)
        {
            // Killing stops the endless loop, and clearing _seq lets the next show build a new
            // one.
            _seq.Kill();
            _seq = null;
        }
    }

    private static GameObject FindAttackWarning()
    {
        // Only the first child is treated as the warning object.
        if (_warningRoot.childCount > 0)
        {
            return _warningRoot.GetChild(0).gameObject;
        }
        return null;
    }

    private static void CreateWarningRoot()
    {
        _warningRoot = new GameObject("WarningRoot").transform;
        Object.DontDestroyOnLoad(_warningRoot);
    }

    public static void ShowWarningTip()
    {
        if (_warningRoot == null)
        {
            CreateWarningRoot();
        }
        GameObject gameObject = FindAttackWarning();
        if (gameObject != null)
        {
            gameObject.SetActive(value: true);
        }
        else
        {
            gameObject = Object.Instantiate(JDResources.Load<GameObject>("pfb_attack_warning"));
            gameObject.transform.SetParent(_warningRoot);
            gameObject.SetActive(value: true);
        }
        DoBreathAction(gameObject);
        // The tip closes after 0.5 seconds through CloseAttackWarning, which also stops the pulse.
        _Scheduler.Instance.PerformWithDelay(0.5f, CloseAttackWarning);
    }

    public static void Destory()
    {
        if (_warningRoot)
        {
            Object.Destroy(_warningRoot.gameObject);
        }
        // _seq is cleared so a later show builds a fresh sequence.
        _seq = null;
    }
}
