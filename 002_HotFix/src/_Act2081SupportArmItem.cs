/*
 * Shows one support-arm entry in a scrolling list and lets the player unlock or upgrade it.
 * `OnCreate` wires the widgets and handlers once. `Refresh` is then called for each entry, setting
 * `_supportId`, `_info`, `_price` and `_showSkillCallback`, which those handlers read later. Both
 * button handlers check the cost item against the same `_price` before calling the 2081 activity
 * info. The skill text carries a link that `Refresh` builds and the hyperlink handler parses back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using msg.proto.SmallStarActivity;

/// <summary>
///     武装辅助滚动条的上的辅助武装项
/// </summary>
public class _Act2081SupportArmItem : ListItem
{
    /// <summary>
    ///     名字
    /// </summary>
    private JDText _textName;

    private JDText _textBattleSkill;

    private JDText _textSupportAttri;

    /// <summary>
    ///     图片
    /// </summary>
    private Image _icon;
    private Image _iconQua;

    private Button _btnUnlock;
    private Button _btnUpgrade;

    private GameObject _objMaxLv;

    private JDText _textCostCrystal;
    private JDText _textUnlockCrystal;

    private int _supportId;
    /// <summary>
    /// Server state for this arm; null or a level of 0 or less means it is still locked.
    /// </summary>
    private P_2081SupportArm _info;

    /// <summary>
    /// Cost shown on whichever button is visible, set by `Refresh` and reused by both click
    /// handlers for the item-count check.
    /// </summary>
    private int _price;

    /// <summary>
    /// Set on each `Refresh`, so a link click always goes to the callback of the latest entry.
    /// </summary>
    private Action<int> _showSkillCallback;

    private const string SUPPORT_SKILL_TAG = "SupportSkill";

    public override void OnCreate()
    {
        _textName = transform.Find<JDText>("Text_name");
        _textBattleSkill = transform.Find<JDText>("TextSkill");
        _textSupportAttri = transform.Find<JDText>("TextAttri");
        _icon = transform.Find<Image>("Icon/Img_Icon");
        _iconQua = transform.Find<Image>("Icon/Img_qua");

        _btnUnlock = transform.Find<Button>("BtnUnlock");
        _btnUpgrade = transform.Find<Button>("BtnUpgrade");

        _objMaxLv = transform.Find("MaxLv").gameObject;

        _textCostCrystal = transform.Find<JDText>("BtnUpgrade/TextBattleCrystal");
        _textUnlockCrystal = transform.Find<JDText>("BtnUnlock/TextBattleCrystal");

        _textBattleSkill.AddHyperlinkCallback((text, url) =>
        {
            // The link is built in `Refresh` as "type|SupportSkill|supportId", so exactly three
            // fields are expected. For support id 5 the third field is "5", and 5 is passed to the
            // callback.
            var param = url.Split('|');
            if (param.Length != 3 || JDText.GetHyperLinkType(url) != UiHyperLinkType.Action)
            {
                return;
            }

            if (param[1] != SUPPORT_SKILL_TAG)
            {
                return;
            }

            var skillId = int.Parse(param[2]);
            _showSkillCallback?.Invoke(skillId);
        });

        _btnUnlock.onClick.AddListener(() =>
        {
            // Stops here when the cost item is short. The null passed as the third argument is
            // left as it stands.
            if (!ItemHelper.IsCountEnoughWithFalseHandle(70040, _price, null))
            {
                return;
            }

            ((ActInfo_2081)ActivityManager.Instance.GetActivityInfo(2081)).UnlockSupportArm(_supportId, () =>
            {
                MessageManager.Show(Lang.Get("{0}已解锁"), Cfg.Activity2081.GetSupportArmName(_supportId));
            });
        });

        _btnUpgrade.onClick.AddListener(() =>
        {
            if (!ItemHelper.IsCountEnoughWithFalseHandle(70040, _price, null))
            {
                return;
            }

            // `_info` is read here without a null check, so this button only works after `Refresh`
            // has been given a non-null info. The locked branch hides this button.
            var actInfo = (ActInfo_2081)ActivityManager.Instance.GetActivityInfo(2081);

            actInfo.UpgradeSupportArm(_info.sid, () =>
            {
                // Re-reads the arm from the activity info so that `_info.lv` in the message
                // reflects the new level. Only `_info` changes here; the widgets are not redrawn
                // by this callback.
                _info = actInfo.GetSupportArmInfo(_supportId);
                MessageManager.Show(Lang.Get("辅助武装{0}升级至{1}级"), Cfg.Activity2081.GetSupportArmName(_supportId), _info.lv);
            });
        });
    }

    public void Refresh(int supportId, P_2081SupportArm info, Action<int> showSkillCallback)
    {
        _supportId = supportId;
        _info = info;
        _showSkillCallback = showSkillCallback;

        var cfg = Cfg.Activity2081;

        // Level used for display. A locked arm is shown as level 1.
        var lv = 1;

        // Reset first because only the max-level branch turns it back on.
        _objMaxLv.SetActive(false);

        if (info == null || info.lv <= 0)
        {
            lv = 1;
            _iconQua.color = _ColorConfig.GetQuaColorHSV(lv);

            //未解锁
            _btnUnlock.gameObject.SetActive(true);
            _btnUpgrade.gameObject.SetActive(false);

            // A locked arm shows only the unlock button, and its price comes from the unlock item
            // count.
            _price = cfg.GetSupportArmUnlockItem(supportId).count;
            _textUnlockCrystal.text = _price.ToString();
        }
        else
        {
            lv = info.lv;
            _iconQua.color = _ColorConfig.GetQuaColorHSV(lv);

            // At max level both buttons are hidden and the max-level marker is shown instead.
            // `_price` and the cost text are still filled from the current level.
            if (cfg.IsSupportArmMaxLv(info.id, lv))
            {
                //满级
                _btnUnlock.gameObject.SetActive(false);
                _btnUpgrade.gameObject.SetActive(false);
                _objMaxLv.SetActive(true);

                _price = cfg.GetSupportArmUpGradeItem(supportId, lv).count;
                _textCostCrystal.text = _price.ToString();
            }
            else
            {
                _btnUnlock.gameObject.SetActive(false);
                _btnUpgrade.gameObject.SetActive(true);

                _price = cfg.GetSupportArmUpGradeItem(supportId, lv).count;
                _textCostCrystal.text = _price.ToString();
            }
        }

        _textName.text = Lang.Get("Lv.{0} {1}", lv, cfg.GetSupportArmName(supportId));
        // Wraps the skill name in a link whose url is "Action type value|SupportSkill|supportId".
        // The handler in `OnCreate` matches this format when the link is clicked.
        _textBattleSkill.text = string.Format("<MixType = link color = #ffaa00 url = {1}|{2}|{3}>{0}</MixType>",
            Lang.Get("战斗技能：[{0}]", cfg.GetSupportArmSkillName(supportId, lv)),
            (int)UiHyperLinkType.Action,
            SUPPORT_SKILL_TAG,
            supportId);
        _textSupportAttri.text = Lang.Get("辅助属性：{0}", cfg.GetSupportAttriDesc(supportId, lv));
        _icon.sprite = cfg.GetSupportArmIcon(supportId);
    }
}
