/*
 * Shows two army counters, ours and the enemy's, which grow through AddArmy and AddArmy_enemy and
 * are zeroed on Show and Hide, plus a pulsing attack button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _SBG_joinPanel : MonoBehaviour 
{
    [SerializeField]
    private _TextCountNumber _txtArmy;
    [SerializeField]
    private _TextCountNumber _txtArmy_Enemy;
    [SerializeField]
    private Image _btnAttack;
    private int countTime = 0;

    public void Show()
    {
        gameObject.SetActive(true);
        _btnAttack.gameObject.SetActive(false);
        Reset();
        RightLayer.Instance.RemoveNextUiAction();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        Reset();
    }

    public void AddArmy(int army)
    {
        _txtArmy.TargetNum += army;
    }

    public void AddArmy_enemy(int army)
    {
        _txtArmy_Enemy.TargetNum += army;
    }

    private void Reset()
    {
        _txtArmy.TargetNum = 0;
        _txtArmy.Input(_txtArmy.TargetNum, 0);

        _txtArmy_Enemy.TargetNum = 0;
        _txtArmy_Enemy.Input(_txtArmy_Enemy.TargetNum, 0);

        countTime = 0;
    }

    void Update()
    {
        if (_btnAttack.gameObject.activeSelf)
        {
            countTime++;
            // Integer division makes 15-frame phases. While countTime / 15 is even, the button
            // grows toward 1.1 and takes clicks; on odd phases it shrinks to 1 and ignores them.
            // Each Lerp covers half the remaining gap.
            if ((countTime / 15) % 2 == 0)
            {
                _btnAttack.raycastTarget = true;
                _btnAttack.transform.localScale = Vector3.Lerp(_btnAttack.transform.localScale, Vector3.one * 1.1f ,0.5f);
            }
            else
            {
                _btnAttack.raycastTarget = false;
                _btnAttack.transform.localScale = Vector3.Lerp(_btnAttack.transform.localScale, Vector3.one,0.5f);
            }
        }
    }
}
