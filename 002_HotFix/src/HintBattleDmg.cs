/*
 * Shows one pooled floating number that pops up for damage or for a buff. The constructor caches
 * the prefab's two texts, the font holder and the gradient on the buff text. ShowDmg or ShowBuff
 * then places the root at a world position, shows one of the two texts and starts a DOTween
 * sequence. When that sequence is killed, which DOTween does by default once it completes, IsDone
 * is set so the owner can recycle the instance. MoveDeltaY lets the owner shift a running popup to
 * keep it from overlapping others.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HintBattleDmg
{
    private ObjectGroup _objGroup;
    private Text _textDmg;
    private Text _textBuff;
    private EffectTextGradient _gradient;
    /// <summary>
    /// Only the sequence kill callbacks set this to true, so the owner must reset it before reusing
    /// the instance.
    /// </summary>
    public bool IsDone = false;

    public GameObject gameObject{ get; private set; }

    public int uuid { get; set; }

    public Transform transform {
        get { return gameObject == null ? null : gameObject.transform; }
    }

    public HintBattleDmg(GameObject go) {
        gameObject = go;
        InitRef();
    }

    public Transform Root { get; set; }

    private void InitRef() {
        Root = transform;
        _objGroup = transform.GetComponent<ObjectGroup>();
        _textDmg = transform.Find<Text>("Text");
        _textBuff = transform.Find<Text>("Text_buff");
        // The gradient belongs to the buff text, so ShowBuff can recolour it without changing the
        // damage font.
        _gradient = _textBuff.GetComponent<EffectTextGradient>();
    }

    public void ShowDmg(Vector3 worldPos, string str, int damageType) {
        Root.position = worldPos;
        _textDmg.gameObject.SetActive(true);
        _textBuff.gameObject.SetActive(false);
        // Types 0 and 1 use FontDamage at full scale, type 3 uses FontShield at 0.7, and types 4
        // and 5 use FontExplode at 0.7. Any other value, such as 2, keeps whatever font and scale
        // the pooled text last had.
        switch (damageType) {
            case 0:
            case 1:
                _textDmg.font = _objGroup.Ref<Font>("FontDamage");
                _textDmg.transform.localScale = Vector3.one;
                break;
            case 3:
                _textDmg.font = _objGroup.Ref<Font>("FontShield");
                _textDmg.transform.localScale = Vector3.one * 0.7f;
                break;
            case 4:
                _textDmg.font = _objGroup.Ref<Font>("FontExplode");
                _textDmg.transform.localScale = Vector3.one * 0.7f;
                break;
            case 5:
                _textDmg.font = _objGroup.Ref<Font>("FontExplode");
                _textDmg.transform.localScale = Vector3.one * 0.7f;
                break;
        }
        _textDmg.text = str;
        // Only type 0 gets the elastic pop in FlowUpNormalDmg. Every other type uses the shorter
        // FlowUp.
        if (damageType == 0) {
            FlowUpNormalDmg();
        } else {
            FlowUp();
        }
    }

    public void ShowBuff(Vector3 worldPos, string str, int colorType) {
        Root.position = worldPos;
        _textDmg.gameObject.SetActive(false);
        _textBuff.gameObject.SetActive(true);
        _gradient.colorTop = GetColorTop(colorType);
        _gradient.colorBottom = GetColorBottom(colorType);
        _textBuff.text = str;
        _textBuff.fontSize = 24;
        FlowUp();
    }

    /// <summary>
    /// RGB on a 0-255 scale: type 1 gives (23,255,0), type 2 gives (255,99,0), and any other value
    /// gives (0,184,255).
    /// </summary>
    private Color GetColorTop(int colorType) {
        if (colorType == 1) {
            return new Color(23f / 255f, 1, 0);
        }
        if (colorType == 2) {
            return new Color(1, 99f / 255f, 0);
        }
        return new Color(0, 184 / 255f, 1);
    }

    /// <summary>
    /// Paler partners of GetColorTop for the same types: (215,255,215), (255,234,215), and
    /// (215,246,255) for the rest.
    /// </summary>
    private Color GetColorBottom(int colorType) {
        if (colorType == 1) {
            return new Color(215f / 255f, 1, 215 / 255f);
        }
        if (colorType == 2) {
            return new Color(1, 234 / 255f, 215 / 255f);
        }
        return new Color(215f / 255f, 246 / 255f, 1);
    }

    /// <summary>
    /// Raised 24 units first, then scaled from zero to 0.8 over 1s with an elastic ease, then
    /// drifts (20,60) over 0.8s, about 1.8s in total.
    /// </summary>
    private void FlowUpNormalDmg() {
        Root.localPosition += new Vector3(0f, 24f, 0f);
        var seq = DOTween.Sequence();
        var tweener1 = Root.DOBlendableLocalMoveBy(new Vector3(20f, 60f, 0), 0.8f).SetRelative(true).SetEase(Ease.InCubic);
        Root.localScale = Vector3.zero;
        var tweener0 = Root.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 1f).SetEase(Ease.OutElastic);
        seq.Append(tweener0).Append(tweener1);
        seq.OnKill(() => {
            IsDone = true;
        });
    }

    /// <summary>
    /// Drifts (10,20) over 0.4s while scaling from 0.7 to 1 over 0.5s. The (20,60) drift is
    /// appended after the longer 0.5s tween, so the whole run lasts about 1.3s.
    /// </summary>
    public void FlowUp() {
        var seq = DOTween.Sequence();
        var tweener1 = Root.DOBlendableLocalMoveBy(new Vector3(10f, 20f, 0), 0.4f).SetRelative(true).SetEase(Ease.OutCubic);
        var tweener2 = Root.DOBlendableLocalMoveBy(new Vector3(20f, 60f, 0), 0.8f).SetRelative(true).SetEase(Ease.Linear);
        Root.localScale = Vector3.one * 0.7f;
        var tweener3 = Root.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);
        seq.Append(tweener1).Join(tweener3).Append(tweener2);
        seq.OnKill(() => {
            IsDone = true;
        });
    }

    /// <summary>
    /// The running moves are blendable relative tweens, so this direct offset adds to them and is
    /// not overwritten. For example, y = 16 moves the popup up 16 and right 4.
    /// </summary>
    public void MoveDeltaY(float y) {
        var pos = Root.localPosition;
        pos.y += y;
        pos.x += 0.25f * y;
        Root.localPosition = pos;
    }
}
