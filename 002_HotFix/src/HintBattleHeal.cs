/*
 * Floating heal number built on a pooled prefab. Show places it at a world position, sets the
 * FontHeal font and starts a sequence that drifts it up and to the left. The sequence's kill
 * callback sets IsDone for the owner to poll, and MoveDeltaY nudges a running number upward and
 * leftward to separate stacked ones.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HintBattleHeal {
    private ObjectGroup _objGroup;
    private Text _text;
    public bool IsDone = false;

    public GameObject gameObject{ get; private set; }

    public int uuid { get; set; }

    public Transform transform {
        get { return gameObject == null ? null : gameObject.transform; }
    }

    public HintBattleHeal(GameObject go) {
        gameObject = go;
        InitRef();
    }

    public Transform Root { get; set; }

    private void InitRef() {
        Root = transform;
        _objGroup = transform.GetComponent<ObjectGroup>();
        _text = transform.Find<Text>("Text");
    }

    /// <summary>
    /// Drifts (-10,20) over 0.4s while scaling from 0.8 to 1 over 0.4s, then drifts (-20,60)
    /// linearly over 0.8s, for about 1.2s in total.
    /// </summary>
    public void Show(Vector3 worldPos, string str) {
        Root.position = worldPos;
        _text.text = str;
        _text.font = _objGroup.Ref<Font>("FontHeal");
        var seq = DOTween.Sequence();
        var tweener1 = Root.DOBlendableLocalMoveBy(new Vector3(-10f, 20f, 0), 0.4f).SetRelative(true).SetEase(Ease.OutCubic);
        var tweener2 = Root.DOBlendableLocalMoveBy(new Vector3(-20f, 60f, 0), 0.8f).SetRelative(true).SetEase(Ease.Linear);
        Root.localScale = Vector3.one * 0.8f;
        var tweener3 = Root.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutCubic);
        seq.Append(tweener1).Join(tweener3).Append(tweener2);
        seq.OnKill(() => {
            IsDone = true;
        });
    }

    /// <summary>
    /// This mirrors the damage version but moves to the left. For example, y = 16 moves the number
    /// up 16 and left 4.
    /// </summary>
    public void MoveDeltaY(float y) {
        var pos = Root.localPosition;
        pos.y += y;
        pos.x += -0.25f * y;
        Root.localPosition = pos;
    }
}
