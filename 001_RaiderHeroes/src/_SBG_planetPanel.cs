/*
 * Pulses the attack button while it is active, switching every 15 frames between growing toward
 * scale 1.1 with clicks allowed and shrinking to 1 with clicks blocked.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class _SBG_planetPanel : MonoBehaviour 
{
    [SerializeField]
    private Image _btnAttack;
    private int countTime = 0;

    void Start()
    {
    }

    void Update()
    {
        if (_btnAttack.gameObject.activeSelf)
        {
            countTime++;
            if ((countTime / 15) % 2 == 0)
            {
                _btnAttack.raycastTarget = true;
                _btnAttack.transform.localScale = Vector3.Lerp(_btnAttack.transform.localScale, Vector3.one * 1.1f, 0.5f);
            }
            else
            {
                _btnAttack.raycastTarget = false;
                _btnAttack.transform.localScale = Vector3.Lerp(_btnAttack.transform.localScale, Vector3.one, 0.5f);
            }
        }
    }
}
