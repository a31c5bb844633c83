/*
 * Fills a ship property tooltip, either from the local player's ship looked up by id or from a
 * target player's ship payload. Base stats go into one rich-text block, followed by optional
 * captain, radar and plating sections and a growth section. For local ships the radar, captain and
 * plating come from player singletons and the plating-unlock check; for target ships they come
 * from the payload after init(). All text goes into _propText apart from the name, rate, type and
 * trait fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

// 显示战舰属性详情的窗口
public class _D_ShipPropertyTip : Dialog
{
    Text _nameText, _typeText, _pointText, _atkrateText, _txtTrait;
    Image _imgType;
    Text _furstAtkText, _propText;
    Image _shipIcon;

    public override DialogDestroyPattern DestroyPattern { get { return DialogDestroyPattern.Delay; } }

    protected override void InitRef()
    {
        _nameText = transform.Find<Text>("Main/TextName");
        _typeText = transform.Find<Text>("Main/TextType");
        _pointText = transform.Find<Text>("Main/TextPoint");
        _atkrateText = transform.Find<Text>("Main/TextAtkRate");
        _propText = transform.Find<Text>("Main/TextProperty");
        _shipIcon = transform.Find<Image>("Main/Icon/Img_icon");
        _txtTrait = transform.Find<Text>("Main/TextTrait");
        _imgType = transform.Find<Image>("Main/Image01");
        _furstAtkText = transform.Find<Text>("Main/TextFurstAtk");
    }


    /// <summary>
    /// The shipId argument is replaced by shipInfo.ship_id below, so for a target ship the id
    /// passed in is not used.
    /// </summary>
    public void OnShow(int shipId, P_TargetPlayerShip targetInfo = null)
    {
        P_ShipInfo shipInfo;
        if (targetInfo == null)
        {
            shipInfo = Uinfo.Instance.ShipYard.FindShip(shipId);
        }
        else
        {
            shipInfo = targetInfo.ship_info;
        }

        shipId = shipInfo.ship_id;

        _shipIcon.sprite = Cfg.Ship.GetShipIcon(shipId);
        var _hit = Cfg.Ship.GetPlayerShipData(shipId).hit;
        var _miss = Cfg.Ship.GetPlayerShipData(shipId).miss;
        int weaponDmg = Uinfo.Instance.ShipYard.GetWeaponDmg(shipInfo);
        // Constans.ReformNum is indexed by star_lv, so star_lv must lie within that array.
        _nameText.text = string.Format(Lang.Get("<Color={0}>{1} {2} Lv.{3}</Color>"), _ColorConfig.GetQuaColorText(shipInfo.qua), Cfg.Ship.GetShipName(shipId), Constans.ReformNum[shipInfo.star_lv], shipInfo.ship_lv);
        _atkrateText.text = string.Format(Lang.Get("<Color={2}>{0}</Color>: {1} 秒"), Lang.Get("攻击间隔"), string.Format("{0:0.0}", Cfg.Ship.GetShipAtkInterval(shipInfo.ship_id)), "#00ccffff");
        _furstAtkText.text = string.Format(Lang.Get("<Color={2}>{0}</Color>: {1} 秒"), Lang.Get("首次攻击"), string.Format("{0:0.0}", Cfg.Ship.GetShipFirstAtk(shipId)), "#00ccffff");
        _typeText.text = Cfg.Ship.GetShipTypeNameByType(Cfg.Ship.GetShipType(shipId));
        _imgType.sprite = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(shipId));
        string attackType = shipInfo.GetEquipTypeName();
        _pointText.text = string.Format("<Color=#ff33ffff>" + Lang.Get("{0}: {1}") + "</Color>", Lang.Get("战舰评分"), Cfg.Ship.GetShipScore(shipId));
        // Hit shows 100 plus the configured hit, then the ship's bonus over that; example: config
        // hit 5 and ship hit 12 give "105%+7%". Miss shows the configured miss plus shipInfo.miss
        // minus it.
        string textprop =
            string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), attackType, weaponDmg, "#00ffccff") + "\n" +
            string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("激光防御"), shipInfo.shield, "#00ffccff") + "\n" +
            string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("制空防御"), shipInfo.anti_aircraft, "#00ffccff") + "\n" +
            string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("士兵载量"), shipInfo.hp_max, "#00ffccff") + "\n" +
            string.Format(Lang.Get("<Color={3}>{0}</Color>: {1}%+<Color={4}>{2}%</Color>"), Lang.Get("命中"), 100 + _hit, shipInfo.hit - _hit, "#00ffccff", "#CCFF33FF") + "\n" +
            string.Format(Lang.Get("<Color={3}>{0}</Color>: {1}%+<Color={4}>{2}%</Color>"), Lang.Get("闪避"), _miss, shipInfo.miss - _miss, "#00ffccff", "#CCFF33FF");
        _txtTrait.text = "<Color=#FFB80CFF>[" + Cfg.Ship.GetShipTypeNameByType((shipInfo.type)) + "]  " + Lang.Get("特点") + "：" + Cfg.Ship.GetShipTypeTrait(shipId) + "</Color>" + "\n" + Cfg.Ship.GetShipTypeTraitDetail(shipId);

        string textTeqi, textCaptain, textGilding;

        //雷达信息
        P_RadarInfo radarInfo;
        P_Captain captainInfo;
        if (targetInfo == null)
        {
            radarInfo = Singleton<RadarInfo>.Instance.GetShipRadarInfo(shipId);
            // A ship with no ShipToCaptain entry gets no captain section; a mapped key is then
            // read from CaptainDic.
            if (Singleton<CaptainInfo>.Instance.ShipToCaptain.ContainsKey(shipId))
            {
                captainInfo = Singleton<CaptainInfo>.Instance.CaptainDic[Singleton<CaptainInfo>.Instance.ShipToCaptain[shipId]];
            }
            else
            {
                captainInfo = null;
            }
        }
        else
        {
            // init() runs before radar_info and captain_info are read from the payload.
            targetInfo.init();
            radarInfo = targetInfo.radar_info;
            captainInfo = targetInfo.captain_info;
        }
        if (radarInfo == null)
        {
            textTeqi = "";
        }
        else
        {
            string teqiBig = Lang.Get("无");
            string teqiSmall = Lang.Get("无");
            bool bLargerAvailable, bSmallAvailable;
            string quailtyCode = _ColorConfig.GetQuaColorText(Cfg.Radar.GetQuailty(radarInfo.radar_id));
            // An empty main or vice attribute name means that skill is absent; the radar header is
            // added only when at least one is present, so a radar with neither adds no text.
            if (Cfg.RadarAttribute.GetMainAttrName(radarInfo._extraAttr).Equals(string.Empty))
            {
                bLargerAvailable = false;
            }
            else
            {
                teqiBig = Cfg.RadarAttribute.GetMainAttrName(radarInfo._extraAttr);
                bLargerAvailable = true;
            }
            if (Cfg.RadarAttribute.GetViceAttrName(radarInfo._extraAttr).Equals(string.Empty))
            {
                bSmallAvailable = false;
            }
            else
            {
                teqiSmall = Cfg.RadarAttribute.GetViceAttrName(radarInfo._extraAttr);
                bSmallAvailable = true;
            }
            textTeqi = ((bLargerAvailable || bSmallAvailable) ? (Lang.Get("<Color={1}>雷达：</Color><Color={2}>{0}</Color>", Cfg.Radar.GetName(radarInfo.radar_id), "#00ccff", quailtyCode)) + "\n" : "") +
                (bLargerAvailable ? (string.Format(Lang.Get("<Color={2}>{0}</Color>: <Color={3}>{1}</Color>"), Lang.Get("雷达主技能"), teqiBig, "#00ffccff", quailtyCode)) + "\n" : "") +
                (bSmallAvailable ? (string.Format(Lang.Get("<Color={2}>{0}</Color>: <Color={3}>{1}</Color>"), Lang.Get("雷达副技能"), teqiSmall, "#00ffccff", quailtyCode)) + "\n" : "");
        }

        textCaptain = "";
        if (captainInfo != null)
        {
            int quality = captainInfo.qua;
            string qualitync = "00ffccff";
            string qualityCode = _ColorConfig.GetQuaColorText(quality);
            // The captain header is added whenever any non-metal skill exists, but only skills
            // whose GetSkillType is 3 get a line below it.
            List<int> skillKeys = Cfg.Captain.GetCaptainSkillExcludeMetal(captainInfo.captain_id, captainInfo.captain_lv).Keys.ToList();
            if (skillKeys.Count > 0)
            {
                textCaptain = (Lang.Get("<Color={1}>舰长：</Color><Color={2}>{0}</Color>", Cfg.Captain.GetCaptainName(captainInfo.captain_id), "#00ccff", qualityCode)) + "\n";
                for (int i = 0, count = skillKeys.Count; i < count; i++)
                {
                    int skillID = skillKeys[i];
                    if (Cfg.Captain.GetSkillType(skillID) == 3)
                    {
                        string skillTypeName = Cfg.Captain.GetSkillTypeName(skillID);
                        string skillName = Cfg.Captain.GetSkillName(skillID);
                        textCaptain += Lang.Get("<Color={2}>{0}</Color>: <Color={3}>{1}</Color>", skillTypeName, skillName, qualitync, qualityCode) + "\n";
                    }
                }
            }
        }

        textGilding = "";
        List<int> suits = null;
        // Local ships get plating only once IconOpen 49 is unlocked; target ships only when
        // equip_plat_suit is non-empty. Otherwise suits stays null and the section is empty.
        if (targetInfo == null && Cfg.IconOpen.IsUnlock(49))
        {
            suits = Singleton<GildingInfo>.Instance.GetGildingSuit(shipInfo);
        }
        else if (targetInfo != null && !string.IsNullOrEmpty(targetInfo.equip_plat_suit))
        {
            suits = targetInfo.GetGildingSuit();
        }

        if (suits != null)
        {
            string titlesc = "#00ccff";
            string txtsc = "#00ffcc";
            if (suits.Count > 0)
            {
                // The first suit's line carries the header and later suits get plain lines; each
                // name comes from the first entry of that suit's data.
                textGilding = (Lang.Get("<Color={1}>镀层：\n</Color><Color={2}>{0}</Color>\n", Lang.Get("{0}镀层", Cfg.Gilding.GetSuitData(suits[0])[0].name), titlesc, txtsc));
                for (int i = 1; i < suits.Count; i++)
                {
                    string tmp = Lang.Get("{0}镀层", Cfg.Gilding.GetSuitData(suits[i])[0].name);
                    textGilding += string.Format("<Color={1}>{0}</Color>\n", tmp, txtsc);
                }
            }
        }

        // Growth values are rounded to two decimals.
        string textGrow = "<Color=#00ccff>" + Lang.Get("战舰成长属性") + " </Color>\n" +
                        string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), string.Format(Lang.Get("{0}成长"), attackType), System.Math.Round(shipInfo.GetAttackGrowth(shipInfo.qua, shipInfo.star_lv), 2), "#00ffccff") + "\n" +
                        string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("激光防御成长"), System.Math.Round(shipInfo.GetShieldGrowth(shipInfo.qua, shipInfo.star_lv), 2), "#00ffccff") + "\n" +
                        string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("制空防御成长"), System.Math.Round(shipInfo.GetAircraftGrowth(shipInfo.qua, shipInfo.star_lv), 2), "#00ffccff") + "\n" +
                        string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("士兵载量成长"), System.Math.Round(shipInfo.GetHpGrowth(shipInfo.qua, shipInfo.star_lv), 2), "#00ffccff");

        // The extra newline is added only when a captain, radar or plating section is present, so
        // the growth block always sits one blank line below the last section.
        _propText.text = textprop + "\n\n" + textCaptain + textTeqi + textGilding + ((string.IsNullOrEmpty(textTeqi + textCaptain + textGilding)) ? "" : "\n") + textGrow;
    }

    public override bool IsFullScreen() { return (false); }
    protected override void OnCreate()
    {
    }
}
