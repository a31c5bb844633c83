/*
 * Owns the scene objects of one ground plot and switches it between three looks: hidden under a
 * meteorite (locked), a clickable frame overlay with an effect (unlockable), or the plain plot
 * (unlocked). The helper objects named "_fr" and "_eats" are found beside the plot, and "_mete"
 * under the meteorite root, by name. Each is loaded from resources only when missing, so repeated
 * calls reuse it. Clicking the frame invokes the owner's callback, which calls PlayBlockUnlock.
 * Its timeline swaps the frame for the faded-in plot, then restores the materials and reports
 * completion.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class _BlockUnlockItem
{
    public readonly int ID;
    private GameObject _block;
    private Transform _meteRoot;
    private JDTimeLine _timeLine;
    private string _blockAssetName;
    /// <summary>
    /// Set by SetBlockUnlockable and cleared by ClearBlockFr and by the end of the unlock timeline.
    /// SetBlockLocked and SetBlockUnlocked only remove the frame while it is set.
    /// </summary>
    private bool _unlockable;

    public _BlockUnlockItem(Transform t, int blockID, Transform meteoriteRoot,string assetName)
    {
        ID = blockID;
        _block = t.gameObject;
        _meteRoot = meteoriteRoot;
        _blockAssetName = assetName;
    }

    /// <summary>
    /// Toggles each Animator returned by GetComponentsInChildren under root, including any on root
    /// itself.
    /// </summary>
    void SetAnimator(Transform root, bool enable)
    {
        Animator[] animators = root.GetComponentsInChildren<Animator>();
        foreach (Animator ck in animators)
        {
            ck.enabled = enable;
        }
    }

    //解锁后清除fr
    public void ClearBlockFr()
    {
        _unlockable = false;
        string fr = _block.name + "_fr";
        Transform trans = _block.transform.parent.Find(fr);
        if (trans != null)
            UnityEngine.Object.Destroy(trans.gameObject);
    }

    /// <summary>
    /// Returns the "&lt;plot name&gt;_fr" sibling. A newly loaded one copies the plot's local
    /// position and rotation, and its animators stay disabled until PlayBlockUnlock enables them.
    /// </summary>
    public GameObject GetBlockFr()
    {
        string fr = _block.name + "_fr";
        Transform trans = _block.transform.parent.Find(fr);
        GameObject blockFr;
        if (trans == null)
        {
            blockFr = JDResources.LoadInstance<GameObject>(string.Format("Ground_{0}_fr", _blockAssetName));
            blockFr.name = fr;
            blockFr.transform.SetParent(_block.transform.parent);
            blockFr.transform.localPosition = _block.transform.localPosition;
            blockFr.transform.localRotation = _block.transform.localRotation;
            SetAnimator(blockFr.transform, false);
        }
        else
        {
            blockFr = trans.gameObject;
        }
        return blockFr;
    }

    /// <summary>
    /// Returns the "_eats" sibling, creating it when missing. A new one sits 0.002 off the plot's
    /// local position on each axis.
    /// </summary>
    GameObject GetBlockEats()
    {
        string eats = _block.name + "_eats";
        Transform trans = _block.transform.parent.Find(eats);
        GameObject blockEats;
        if (trans == null)
        {
            blockEats = JDResources.LoadInstance<GameObject>(string.Format("Ground_{0}_eats", _blockAssetName));
            blockEats.name = eats;
            blockEats.transform.SetParent(_block.transform.parent);
            blockEats.transform.localPosition = _block.transform.localPosition + new Vector3(0.002f, 0.002f, 0.002f);
            blockEats.transform.localRotation = _block.transform.localRotation;
        }
        else
        {
            blockEats = trans.gameObject;
        }
        return blockEats;
    }

    /// <summary>
    /// Returns null when the item has no meteorite root, which is the case for GalaxyCenter and all
    /// moon-type plots. When createIfNot is false, a missing meteorite also gives null.
    /// </summary>
    GameObject GetBlockMeteorite(bool createIfNot)
    {
        if (_meteRoot == null)
            return null;
        string meteStr = _block.name + "_mete";
        Transform meteTrans = _meteRoot.Find(meteStr);
        GameObject mete;
        if (meteTrans == null)
        {
            if (createIfNot)
            {
                mete = JDResources.LoadInstance<GameObject>(string.Format("PFB_Meteorite_{0}", _blockAssetName));
                mete.name = meteStr;
                mete.transform.SetParent(_meteRoot);
            }
            else
                return null;
        }
        else
        {
            mete = meteTrans.gameObject;
        }
        return mete;
    }


    /// <summary>
    /// The plot is hidden and its renderers switched to transparent at alpha 0 before the overlays
    /// appear. At 2.4 the frame is destroyed and the plot fades from 0 to 1 over 1. At 3.5 the eats
    /// object is removed, the materials are restored, onFinish runs and the timeline reference is
    /// dropped. An existing timeline is cleared and reused.
    /// </summary>
    public JDTimeLine PlayBlockUnlock(Action onFinish = null)
    {
        AudioManager.Instace.PlaySound(AudioType.CityMaintain, 65);
        _block.SetActive(false);

        AddScript(_block.transform);

        GameObject blockFr = GetBlockFr();
        blockFr.SetActive(true);
        SetAnimator(blockFr.transform, true);

        GameObject blockEats = GetBlockEats();
        blockEats.SetActive(true);

        if (_timeLine != null)
            _timeLine.Clear();
        else
            _timeLine = new JDTimeLine();
        _timeLine.Add(new JDTimeLineArg()
        {
            Time = 2.4f,
            Callback = () =>
            {
                UnityEngine.Object.Destroy(blockFr);
                _block.SetActive(true);
                DoBlockFade(0, 1, 1.0f);
            }
        });
        _timeLine.Add(new JDTimeLineArg()
        {
            Time = 3.5f,
            Callback = () =>
            {
                _unlockable = false;
                UnityEngine.Object.Destroy(blockEats);
                //材质还原成原来的样子
                ModelAlpha[] alphas = _block.GetComponentsInChildren<ModelAlpha>();
                foreach (ModelAlpha alpha in alphas)
                {
                    alpha.ResetMaterial();
                }
                if (onFinish != null)
                    onFinish();
                _timeLine = null;
            }
        });
        _timeLine.Start();
        return _timeLine;
    }

    /// <summary>
    /// Only renderers without a ModelAlpha get one, so each material is saved once, before it is
    /// made transparent.
    /// </summary>
    void AddScript(Transform root)
    {
        MeshRenderer[] MRs = root.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mr in MRs)
        {
            if (mr.GetComponent<ModelAlpha>() == null)
            {
                ModelAlpha alpha = mr.gameObject.AddComponent<ModelAlpha>();
                alpha.SaveMaterial();
                alpha.SwitchRenderingMode(ModelAlpha.RenderingMode.Transparent);
                alpha.SetAlpha(0);
            }
        }
    }

    /// <summary>
    /// For every shared material with a _Color property, sets the alpha to startAlpha and tweens it
    /// to endAlpha over the duration.
    /// </summary>
    void DoFade(Transform root, float startAlpha, float endAlpha, float duration)
    {
        MeshRenderer[] MRs = root.GetComponentsInChildren<MeshRenderer>();
        foreach (var mr in MRs)
        {
            foreach (var m in mr.sharedMaterials)
            {
                if (m.HasProperty("_Color"))
                {
                    Color c = m.color;
                    m.color = new Color(c.r, c.g, c.b, startAlpha);
                    m.DOFade(endAlpha, duration);
                }
            }
        }
    }

    void DoBlockFade(float startAlpha, float endAlpha, float duration)
    {
        DoFade(_block.transform, startAlpha, endAlpha, duration);
    }

    //有陨石
    public void SetBlockLocked()
    {
        _block.SetActive(false);
        GameObject mete = GetBlockMeteorite(true);
        if (mete != null)
            mete.SetActive(true);
        if (_unlockable)
            ClearBlockFr();
    }

    //地块解锁
    public void SetBlockUnlocked()
    {
        _block.SetActive(true);
        if (_unlockable)
            ClearBlockFr();
    }

    //地块可解锁
    public void SetBlockUnlockable(Action callback, Vector3 pos)
    {
        _unlockable = true;
        _block.SetActive(false);
        GameObject mete = GetBlockMeteorite(false);
        if (mete != null)
            UnityEngine.Object.Destroy(mete);

        GameObject fr = GetBlockFr().transform.GetChild(0).gameObject;
        _ModelClickable script = fr.GetComponent<_ModelClickable>();
        if (script == null)
            script = fr.AddComponent<_ModelClickable>();
        script.OnClick = () =>
        {
            script.RemoveAllListener();
            RemoveClickabelEffect();
            if (callback != null)
                callback();
        };
        ShowClickabelEffect(pos);
    }

    //播放可点击序列帧动画
    public void ShowClickabelEffect(Vector3 pos)
    {
        if (EffectManager.FindEffect<EffectBlockFrameClickable>(GetBlockFr().transform, 1009) == null)
        {
            new EffectBlockFrameClickable(GetBlockFr().transform, pos, 1009);
        }
    }

    //关闭可点击序列帧动画
    public void RemoveClickabelEffect()
    {
        EffectBlockFrameClickable effect =
            EffectManager.FindEffect<EffectBlockFrameClickable>(GetBlockFr().transform, 1009);
        if (effect != null)
            effect.DestoryEffect();
    }

    /// <summary>
    /// The owner checks this to avoid setting up the unlockable state twice.
    /// </summary>
    public bool IsUnlockable()
    {
        return _unlockable;
    }
}
