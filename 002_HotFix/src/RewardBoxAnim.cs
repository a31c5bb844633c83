/*
 * Drives a treasure box model through three states: frozen closed, opening, and idle loop. Awake
 * caches three grid objects and two particle systems in one list and requires the Animator on the
 * box body, throwing if it is missing. Each public method then sets the clip, the animator speed
 * and which of those objects are visible.
 */
using UnityEngine;

/// <summary>
/// 宝箱动画播放显示
/// </summary>
public class RewardBoxAnim : JDBehaviour
{
    private Animator _anim;
    private GameObject[] _hideList;
    private GameObject _par1;
    private GameObject _par2;

    public override void Awake()
    {
        _par1 = transform.Find("Box body_diffuse/Particle System").gameObject;
        _par2 = transform.Find("Box body_diffuse/Particle System (1)").gameObject;
        _hideList = new GameObject[] {
                transform.Find("Box body_diffuse/Box_Grid").gameObject,
                transform.Find("Box body_diffuse/Box_Grid2").gameObject,
                transform.Find("Box body_diffuse/Box_Grid3").gameObject,
                _par1,
                _par2 };

        _anim = transform.Find<Animator>("Box body_diffuse");
        if (_anim == null)
            throw new System.Exception("Box body_diffuse Animator should not null");
    }

    /// <summary>
    /// 关箱 0~0.086无任何表现，0.34开始开宝箱
    /// </summary>
    public void SetBoxClose(float ts = 0.34f)
    {
        // Layer -1 and a normalized time pin the clip at ts, and speed 0 freezes it there, so the
        // box stays closed with all listed objects hidden.
        _anim.Play("ani_box_body", -1, ts);
        _anim.speed = 0;
        for (int i = 0; i < _hideList.Length; i++)
        {
            _hideList[i].SetActive(false);
        }
    }

    /// <summary>
    /// 开宝箱
    /// </summary>
    public void SetBoxOpen()
    {
        _anim.Play("ani_box_body_loop");
        _anim.speed = 1f;
        for (int i = 0; i < _hideList.Length; i++)
        {
            _hideList[i].SetActive(true);
        }
        // The loop keeps the grids visible but turns off both particle systems that the list has
        // just enabled.
        _par1.SetActive(false);
        _par2.SetActive(false);
    }

    /// <summary>
    /// 播放开箱动画
    /// </summary>
    /// <param name="fromTs">开始播放点，取值0~1</param>
    public void OpenBox(float fromTs = 0f)
    {
        for (int i = 0; i < _hideList.Length; i++)
        {
            _hideList[i].SetActive(true);
        }
        // Unlike SetBoxClose, speed 1 lets the clip run on from fromTs with the particles visible,
        // and a UI sound starts at the same moment.
        _anim.Play("ani_box_body", -1, fromTs);
        _anim.speed = 1f;
        Game.Instance.AudioManager.PlaySound(AudioType.UI, 80, 1);
    }
}
