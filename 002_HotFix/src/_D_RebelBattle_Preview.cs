/*
 * Shows a non-full-screen dialog over a blurred background, with a fixed localized rules text in a
 * scrolling grid and a countdown to a start timestamp. InitRef sizes the grid cell by language.
 * OnShow stores the timestamp and resets the scroll, Update rewrites the countdown each frame, and
 * the next-page button tweens the content to its end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_RebelBattle_Preview : Dialog
{
    Text _txtTime;
    Text _txtMain;


    Button _btnConfirm;
    Button _btnNextPage;

    long _startTs;

    RectTransform _viewContent;
    RectTransform _viewPort;

    Vector3 _contentDefaultPos;

    GridLayoutGroup _textContent;

    protected override void InitRef()
    {
        _txtTime = cuh.Get<Text>("_txtTime");
        _btnConfirm = cuh.Get<Button>("_btnConfirm");
        _btnNextPage = cuh.Get<Button>("_btnNextPage");
        _viewContent = cuh.Get<RectTransform>("Content");
        _textContent = cuh.Get<GridLayoutGroup>("Content");
        _viewPort = cuh.Get<RectTransform>("ViewPoint");

        // Taken once, before any tween, so OnShow can put the content back at its default
        // position.
        _contentDefaultPos = _viewContent.transform.localPosition;

        string languageCode = LangManager.GetCurrentLangCode();
        // The three Chinese language codes get a 794-high cell; every other code gets 1024.
        if (languageCode == "zh" || languageCode == "zh-HK" || languageCode == "zh-TW")
            _textContent.cellSize = new Vector2(564, 794);
        else
           _textContent.cellSize = new Vector2(564, 1024);


        _txtMain = cuh.Get<Text>("_txtMain");
        _txtMain.text = Lang.Get("星际叛军卷土重来，妄图摧毁我们的家园，请各位指挥官尽量储备战斗资源，迎接叛军的袭击。\n\n活动阶段一：叛军来袭\n1.活动备战期间地图将会出现活动叛军，击败叛军可获得<color=#FFCC00FF>和平勋章</color>。\n2.指挥官可以用和平勋章购买BUFF道具，该BUFF<color=#FFCC00FF>仅对活动叛军</color>有效。\n\n活动阶段二：叛军进攻\n1.叛军将于活动当晚19:30发起第一波攻击，随后每5分钟进攻一次，最多可进行<color=#FFCC00FF>25次</color>攻击。\n2.成功抵御叛军进攻将获得丰厚资源奖励，每抵御<color=#FFCC00FF>5波</color>攻击将会获得<color=#FFCC00FF>额外积分芯片</color>奖励。\n3.若抵御失败，我方不会遭受击飞或资源损失的惩罚，但叛军也将<color=#FFCC00FF>停止</color>对基地的<color=#FFCC00FF>再次进攻</color>。\n4.同势力指挥官可互相驻防支援，支援他人者每成功抵御一波攻击均可获得一定资源奖励。\n5.若有任一指挥官成功抵御<color=#FFCC00FF>25波</color>攻击，则与其同势力的指挥官也将获得额外积分芯片奖励。\n6.积分芯片可在活动商店兑换活动礼包，且<color=#FFCC00FF>不会</color>因本次活动结束而<color=#FFCC00FF>消除</color>，下次活动开放后未使用的积分芯片依旧可用于兑换。");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return true;
    }

    protected override void OnCreate()
    {
        _btnConfirm.onClick.AddListener(Close);
        _btnNextPage.onClick.AddListener(() =>
        {

            // Any running move is killed first so two tweens do not overlap. The target is the
            // default Y plus the part of the content taller than the viewport: content 1024 and
            // viewport 600 move it up 424 over one second.
            _viewContent.DOKill();
            _viewContent.transform.DOLocalMoveY(_contentDefaultPos.y + _viewContent.sizeDelta.y - _viewPort.sizeDelta.y, 1);
        });
    }

    public void OnShow(long startTs)
    {
        _startTs = startTs;
        // Each show stops a running tween and puts the content back at its default position.
        _viewContent.DOKill();
        _viewContent.transform.localPosition = _contentDefaultPos;
    }


    public override void Update()
    {
        // Runs every frame, so the remaining time counted from _startTs keeps updating.
        _txtTime.text = string.Format(Lang.Get("开启倒计时 {0}"), WorldUtils.getLastTime_HMS(this._startTs));
    }


}
