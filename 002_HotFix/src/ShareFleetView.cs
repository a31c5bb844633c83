/*
 * ShareFleet is a plain record of one shared fleet slot, holding captain, radar and ship fields,
 * and ShareFleetItem draws it. _D_ShareShipShow is a small dialog that is not full screen and has
 * no background blur. It places a ship info panel beside a world point and fills the panel from a
 * P_ShipInfo. Both public Show overloads funnel into a private Show. That method plays a sound,
 * offsets the panel by GetShift, keeps it inside the dialog with RegularPos, and then fills the
 * texts and animates four sliders. OnCreate builds the slider array, so it must run before Show.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
/// <summary>
/// 分享界面
/// </summary>
public class ShareFleet
{
    public int seq;             // 槽位id
    public int captain_id;      // 舰长ID
    public int captain_lv;      // 舰长等级
    public int captain_qua;     // 舰长品阶
    public int radar_id;        // 雷达ID
    /// <summary>
    /// Comma-separated radar attribute ids, parsed by ShareFleetItem. It may be null or empty,
    /// which means there are no skills.
    /// </summary>
    public string radar_skills;  
    public int ship_id;         // 舰船ID
    public int ship_lv;         // 舰船等级
    public int ship_qua;        // 舰船品阶
}

public class _D_ShareShipShow : Dialog
{
    private RectTransform _shipNode;
    private Slider[] _slider;
    /// <summary>
    /// Seconds a slider takes to fill to 1. Each slider's tween time is this value scaled by its
    /// target.
    /// </summary>
    private float _baseTime;
    private Tween _hover;

    protected override void InitRef()
    {
        _shipNode = transform.Find<RectTransform>("ShipNode_1");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // The slider order matches Text_Num_1 to Text_Num_4: fire, shield, anti-air and hp.
        _baseTime = 2f;
        _slider = new Slider[]
            {cuh.Get<Slider>("Slider_1"), cuh.Get<Slider>("Slider_2"), cuh.Get<Slider>("Slider_3"), cuh.Get<Slider>("Slider_4")};
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    public void Show(int shipId, Vector3 worldPos, Direction direction = Direction.Up)
    {
        var shipInfo = Singleton<ShipYardInfo>.Instance.GetShipBaseInfo(shipId);
        Show(shipInfo, worldPos, direction);
    }

    public void Show(P_ShipInfo shipInfo, Vector3 worldPos, Direction direction = Direction.Up)
    {
        // Default gap of 30 units, vertical only. Left and right placements therefore offset by
        // just half the panel width.
        Show(shipInfo, worldPos, new Vector2(0, 30), direction);
    }


    private void Show(P_ShipInfo shipInfo, Vector3 worldPos, Vector2 shift2, Direction direction = Direction.Up)
    {
        Game.Instance.AudioManager.PlaySound(AudioType.OneShot, 75);
        // The world point is moved into the dialog's local space, so it can be added to the
        // panel's localPosition.
        var pos = transform.InverseTransformPoint(worldPos);
        // The shift is the panel's half scaled size plus the gap. Example: a 400x300 panel at
        // scale 1 placed Up with gap (0,30) gives (0,180), so its bottom edge sits 30 units above
        // the point.
        Vector3 shift = GetShift(direction, _shipNode.sizeDelta * (Vector2) _shipNode.localScale, shift2);
        _shipNode.localPosition = pos + shift;
        // The shift is passed along so RegularPos can mirror the panel to the opposite side of the
        // point.
        RegularPos(_shipNode, shift);
        var shipTraitConfig = Cfg.Ship.GetShipTrait(Cfg.Ship.GetPlayerShipData(shipInfo.ship_id).ship_trait);

        cuh.Get<Image>("Airship_Images").sprite = Cfg.Ship.GetShipIcon(shipInfo.ship_id);
        cuh.Get<Image>("ImageIcon").sprite = Cfg.Ship.GetShipTypeNewIcon(shipInfo.type);
        cuh.Get<Text>("TextName").text = GetShipText(shipInfo);
        cuh.Get<Text>("TextName").color = _ColorConfig.GetQuaColor(shipInfo.qua);
        cuh.Get<Text>("Text_Title_1").text = string.Format("{0}:", Cfg.Ship.GetShipPowerName(shipInfo.ship_id));
        cuh.Get<Text>("Text_Title_2").text = string.Format("{0}:", Lang.Get("激光防御"));
        cuh.Get<Text>("Text_Title_3").text = string.Format("{0}:", Lang.Get("制空防御"));
        cuh.Get<Text>("Text_Title_4").text = string.Format("{0}:", Lang.Get("士兵载量"));
        cuh.Get<Text>("Text_Num_1").text = shipInfo.GetFirePower().ToString();
        cuh.Get<Text>("Text_Num_2").text = shipInfo.shield.ToString();
        cuh.Get<Text>("Text_Num_3").text = shipInfo.anti_aircraft.ToString();
        cuh.Get<Text>("Text_Num_4").text = shipInfo.hp_max.ToString();

        // Trait values are divided by 100 to give slider targets. Example: fire 80 gives 0.8,
        // tweened over 2 × 0.8 = 1.6 seconds.
        float firePower = shipTraitConfig.fire / 100f;
        float shield = shipTraitConfig.shield / 100f;
        float airAttack = shipTraitConfig.anti_aircraft / 100f;
        float maxHp = shipTraitConfig.hp_max / 100f;

        // Each slider is reset to 0 first, and the tween getter also returns 0, so every Show
        // replays the fill from empty.
        _slider[0].value = 0;
        DOTween.To(() => 0f, (float x) => _slider[0].value = x, firePower, _baseTime * firePower);
        _slider[1].value = 0;
        DOTween.To(() => 0f, (float x) => _slider[1].value = x, shield, _baseTime * shield);
        _slider[2].value = 0;
        DOTween.To(() => 0f, (float x) => _slider[2].value = x, airAttack, _baseTime * airAttack);
        _slider[3].value = 0;
        DOTween.To(() => 0f, (float x) => _slider[3].value = x, maxHp, _baseTime * maxHp);

        Text score = cuh.Get<Text>("Text_rank");
        score.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("战舰评分"),
            Cfg.Ship.GetShipScore(shipInfo.ship_id));

        // Level 0 centres the score at x 0, clears the level text and returns. Any other level
        // moves the score to x 110 beside the level text.
        if (shipInfo.ship_lv == 0)
        {
            score.rectTransform.localPosition =
                new Vector3(0, score.rectTransform.localPosition.y, 0); //暂无评分这个字段   有参照图片 所以直接
            cuh.Get<Text>("Text_lv").text = string.Empty;
            return;
        }
        score.rectTransform.localPosition = new Vector3(110, score.rectTransform.localPosition.y, 0);
        cuh.Get<Text>("Text_lv").text = string.Format(Lang.Get("{0}: Lv.{1}"), Lang.Get("等级"), shipInfo.ship_lv);
    }

    /// <summary>
    /// Builds the coloured title from the type name in brackets, the ship name and a ReformNum
    /// entry. star_lv must be a valid index into ReformNum.
    /// </summary>
    private string GetShipText(P_ShipInfo info)
    {
        return string.Format(Lang.Get("<Color={1}>[{0}] {2} {3}</Color>"),
            Cfg.Ship.GetShipTypeNameByType(info.type), _ColorConfig.GetQuaColorText(info.qua),
            Cfg.Ship.GetShipName(info.ship_id),
            Constans.ReformNum[info.star_lv]);
    }

    /// <summary>
    /// On each axis where the panel is smaller than half the dialog, an overflowing panel is
    /// mirrored across the point by subtracting twice its shift. Example: shift y 180 with the top
    /// edge overflowing moves the panel 360 down, below the point. The final clamp then keeps it
    /// within the dialog's bounds.
    /// </summary>
    private void RegularPos(RectTransform tip, Vector3 shift)
    {
        //边界检测
        var reviseY = -2 * shift.y;
        var reviseX = -2 * shift.x;
        var tipSize = tip.sizeDelta * (Vector2) tip.localScale;
        var rootSize = GetComponent<RectTransform>().sizeDelta;
        if (tipSize.y < rootSize.y / 2)
        {
            if (tip.localPosition.y - tipSize.y / 2 < -rootSize.y / 2)
            {
                tip.localPosition = tip.localPosition + new Vector3(0, reviseY, 0);
            }
            else if (tip.localPosition.y + tipSize.y / 2 > rootSize.y / 2)
            {
                tip.localPosition = tip.localPosition + new Vector3(0, reviseY, 0);
            }
        }

        if (tipSize.x < rootSize.x / 2)
        {
            if (tip.localPosition.x - tipSize.x / 2 < -rootSize.x / 2)
            {
                tip.localPosition = tip.localPosition + new Vector3(reviseX, 0, 0);
            }
            else if (tip.localPosition.x + tipSize.x / 2 > rootSize.x / 2)
            {
                tip.localPosition = tip.localPosition + new Vector3(reviseX, 0, 0);
            }
        }

        //再次限定
        tip.localPosition = new Vector3(
            Mathf.Clamp(tip.localPosition.x, -rootSize.x / 2 + tipSize.x / 2, rootSize.x / 2 - tipSize.x / 2),
            Mathf.Clamp(tip.localPosition.y, -rootSize.y / 2 + tipSize.y / 2, rootSize.y / 2 - tipSize.y / 2),
            tip.localPosition.z
        );
    }

    #region 获得偏移量

    /// <summary>
    /// Each axis offset is the gap plus half the panel size on that axis, signed by direction.
    /// Diagonal directions combine both axes, and an unlisted direction gives zero.
    /// </summary>
    private Vector2 GetShift(Direction direction, Vector2 rootSize, Vector2 delta)
    {
        var shift = Vector2.zero;
        switch (direction)
        {
            case Direction.Up:
                shift += new Vector2(0, delta.y + rootSize.y / 2);
                break;
            case Direction.Down:
                shift += new Vector2(0, -(delta.y + rootSize.y / 2));
                break;
            case Direction.Left:
                shift += new Vector2(-(delta.x + rootSize.x / 2), 0);
                break;
            case Direction.Right:
                shift += new Vector2(delta.x + rootSize.x / 2, 0);
                break;
            case Direction.LeftDown:
                shift += new Vector2(0, -(delta.y + rootSize.y / 2));
                shift += new Vector2(-(delta.x + rootSize.x / 2), 0);
                break;
            case Direction.LeftUp:
                shift += new Vector2(0, (delta.y + rootSize.y / 2));
                shift += new Vector2(-(delta.x + rootSize.x / 2), 0);
                break;
            case Direction.RightDown:
                shift += new Vector2((delta.x + rootSize.x / 2), 0);
                shift += new Vector2(0, -(delta.y + rootSize.y / 2));
                break;
            case Direction.RightUp:
                shift += new Vector2((delta.x + rootSize.x / 2), 0);
                shift += new Vector2(0, (delta.y + rootSize.y / 2));
                break;
        }

        return shift;
    }

    #endregion

    /// <summary>
    /// Moves the panel linearly over 4 seconds to a random point within 16 units. OnComplete calls
    /// Hover again, so the drift repeats, and each new tween is stored in _hover.
    /// </summary>
    private void Hover()
    {
        Vector3 v3 = Random.insideUnitCircle * 16;
        Vector3 target = _shipNode.localPosition + v3;
        _hover = _shipNode.DOLocalMove(target, 4f)
            .SetEase(Ease.Linear)
            .OnComplete(Hover);
    }

    /// <summary>
    /// Stops the one-shot sound category that Show plays from, passing 0.25f.
    /// </summary>
    protected override void OnClose()
    {
        Game.Instance.AudioManager.StopSound(AudioType.OneShot, 0.25f);
    }
}
