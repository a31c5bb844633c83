/*
 * Shows the outpost shield taken from `ActInfo_2108.BaseInfo`. `RefreshUI` caches that info and
 * writes the effect lines, the current value, the fill ratio and the free-repair count. The add
 * button checks the free repairs, requests a repair and calls `RefreshUI` again when the reply
 * comes. The help button opens a tip popup anchored at itself.
 */
using UnityEngine;
using UnityEngine.UI;

// 基地战 => 哨站 => 护盾
public class _OutpostShieldTab : TabViewBase
{
    private JDText _textEffect;
    private Button _btnTips;
    private JDText _textShieldValue;
    private Image _sliderShieldValue;
    private Button _btnAddShield;
    private JDText _textAddShieldLimit;

    /// <summary>
    /// Set only by `RefreshUI`. It stays null until the first `OnShow`, so clicking add before then
    /// does nothing.
    /// </summary>
    private P_2108BaseInfo _baseInfo;

    public override void OnCreate()
    {
        base.OnCreate();
        _textEffect = transform.Find<JDText>("Mid/Text_buffDesc");
        _btnTips = transform.Find<Button>("Mid/Btn_help");
        _textShieldValue = transform.Find<JDText>("Mid/ImageSlider/Text_shieldValue");
        _sliderShieldValue = transform.Find<Image>("Mid/ImageSlider/ImageValue");
        _btnAddShield = transform.Find<Button>("Mid/Btn_freeDraw");
        _textAddShieldLimit = transform.Find<JDText>("Mid/Text_tip_freeDraw");

        _btnAddShield.onClick.AddListener(() => {
            if (_baseInfo != null)
            {
                // Zero or negative free repairs show an alert and send no request.
                if (_baseInfo.free_repair_count <= 0)
                {
                    Alert.Ok(Lang.Get("免费次数不足"));
                    return;
                }

                ActInfo_2108.Instance.RepairCopyBaseShield((data) =>
                {
                    // The reply data is not used; `RefreshUI` re-reads `BaseInfo` instead.
                    RefreshUI();
                });
            }
        });

        _btnTips.onClick.AddListener(() => {
            var title = Lang.Get("哨站护盾");
            var desc = Lang.Get("若基地战失败，哨站护盾可以抵御并损耗敌方士兵，护盾值低至0后本基地被击破");
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(title, desc, _btnTips.transform.position, Direction.LeftDown, 350, new Vector2(-25, -25));
        });
    }

    public override void InitEventListener()
    {
    }

    public override void ClearEventListener()
    {
    }

    public override void OnShow()
    {
        RefreshUI();
    }

    private void RefreshUI()
    {
        _baseInfo = ActInfo_2108.Instance.BaseInfo;

        // The one builder is reused, and setting Length to 0 drops the previous text.
        _sb.Length = 0;
        _sb.AppendLine(Lang.Get("·当前护盾上限: {0}", _baseInfo.shield_max));
        _sb.AppendLine(Lang.Get("·当前护盾恢复效率: {0}/min", _baseInfo.shield_add));
        _sb.Append(Lang.Get("·每1点护盾可抵御士兵数：{0}", _baseInfo.shield_mass));
        _textEffect.text = _sb.ToString();

        _textShieldValue.text = _baseInfo.shield.ToString();
        // Fill is shield / shield_max; for example, 450 / 1000 gives 0.45. The float cast keeps
        // the division from truncating, and a shield_max of 0 yields Infinity or NaN rather than
        // an exception.
        _sliderShieldValue.fillAmount = (float)_baseInfo.shield / _baseInfo.shield_max;
        // The daily cap of 3 is written into the text; only the current count comes from the data.
        _textAddShieldLimit.text = Lang.Get("每日免费补充次数 <Color=#00ff00>{0}</Color>/3", _baseInfo.free_repair_count);
    }

    private System.Text.StringBuilder _sb = new System.Text.StringBuilder();
}
