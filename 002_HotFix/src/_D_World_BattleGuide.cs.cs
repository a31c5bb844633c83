/*
 * Shows a non-blurred dialog that explains planet battle rules with fixed localized text.
 * Alongside the text, ResetShow runs a looping DOTween slideshow over four screenshot images.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;


public class _D_World_BattleGuide : Dialog
{
    private Text _txtTitle;
    private Text _txtBattleType;
    private Text _txtDesc;
    private List<Image> _imgScreens;
    /// <summary>
    /// This is the length of each fade-in, while _durationTime2 is the hold on each image.
    /// </summary>
    private float _durationTime = 2f;
    private float _durationTime2 = 3f;
    private Color _invisibleColor;
    private Color _defaultColor;

    protected override void InitRef()
    {
        _txtTitle = cuh.Get<Text>("_txtTitle");
        _txtBattleType = cuh.Get<Text>("_txtBattleType");
        _txtDesc = cuh.Get<Text>("_txtDesc");

        _imgScreens = new List<Image>();
        _invisibleColor = new Color(1, 1, 1, 0);
        _defaultColor = new Color(1, 1, 1, 1);
        // Expects four children named _imgScreenShoot0 to _imgScreenShoot3. ResetShow indexes
        // exactly these four.
        for (int i = 0; i < 4; ++i)
        {
            _imgScreens.Add(cuh.Get<Image>("_imgScreenShoot" + i));
        }
    }

    public override bool IsFullScreen() { return false; }
    public override bool NeedBlurBackground() { return false; }

    protected override void OnCreate()
    {
        _txtTitle.text = Lang.Get("星球战玩法说明");
        _txtBattleType.text = Lang.Get("星球战");
        _txtDesc.text = Lang.Get("1.指挥官等级达到45级可以攻打星球。\n2.攻打星球需要多名指挥官协同作战。\n3.星球每隔一定时间,产出装备图纸和材料。\n4.己方占领的星球,受到攻击时,可以邀请本势力指挥官协助防守。");
    }

    public void ResetShow()
    {
        for (var i = 0; i < 4; ++i)
        {
            // DOKill(false) stops running tweens without completing them, so no old OnComplete
            // fires and starts a second chain.
            _imgScreens[i].DOKill(false);
            if (i == 0)
                _imgScreens[i].color = _defaultColor;
            else
                _imgScreens[i].color = _invisibleColor;
        }
        // Fading to 1 an image already at alpha 1 works as a pure wait. One cycle is a 3 s hold,
        // then a 2 s fade-in and a 3 s hold for each of three images, so 3 + 3 × 5 = 18 s.
        _imgScreens[0].DOFade(1, _durationTime2).OnComplete(() =>
        {
            _imgScreens[1].DOFade(1, _durationTime).OnComplete(() =>
            {
                _imgScreens[1].DOFade(1, _durationTime2).OnComplete(() =>
                {
                    _imgScreens[2].DOFade(1, _durationTime).OnComplete(() =>
                    {
                        _imgScreens[2].DOFade(1, _durationTime2).OnComplete(() =>
                        {
                            _imgScreens[3].DOFade(1, _durationTime).OnComplete(() =>
                            {
                                _imgScreens[3].DOFade(1, _durationTime2).OnComplete(() =>
                                {
                                    // Each cycle restarts from a tween callback, so the loop
                                    // repeats with no stack growth. The only kill in this code is
                                    // at the start of ResetShow.
                                    ResetShow();
                                });
                            });
                        });
                    });
                });
            });
        });
    }
}
