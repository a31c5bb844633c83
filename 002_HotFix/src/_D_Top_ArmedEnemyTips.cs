/*
 * A tooltip for one monster ship described by a cfg_dungeon_monst row. The monst_equip field is
 * split on ';': the first part is parsed as a captain id and an optional second part as a radar
 * id. With a radar, the text lists the radar's name and its main and secondary skill names in the
 * radar's quality color, then the captain. Without one, only the captain line is shown. At most
 * two Metal-type skill names from the captain are appended after that.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

public class _D_Top_ArmedEnemyTips : Dialog
{
    Image _imgShipType;
    JDText _textShipName;
    JDText _textProperty;

    protected override void InitRef()
    {
        _imgShipType = UguiExtension.FindImage(transform, "Item/Icon");
        _textShipName = transform.Find<JDText>("Item/Name");
        _textProperty= transform.Find<JDText>("Item/TextProperty");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }
    protected override void OnCreate()
    {
    }

    public void OnShow(cfg_dungeon_monst data)
    {
        var shipTypeIcon = Cfg.Ship.GetShipTypeIcon(data.type);
        string name = data.name;
        var qualityColor = _ColorConfig.GetQuaColor(data.qua);

        string[] monst_equips = data.monst_equip.Split(';');
        List<string> metalSkillNames = new List<string>();
        // int.Parse throws if the first part of monst_equip is not a number.
        int captainId = int.Parse(monst_equips[0]);

        // Keeps the names of the returned skills whose type is Metal, in list order.
        var skills = Cfg.Captain.GetCaptainSkillExcludeMetal(captainId, 0).Keys.ToList();
        for (int i = 0, count = skills.Count; i < count; i++)
        {
            int id = skills[i];
            if (Cfg.Captain.GetSkillType(id) == (int)CaptainSkillType.Metal)
                metalSkillNames.Add(Cfg.Captain.GetSkillName(id));
        }

        // For example, "12;34" takes this branch with radar id 34, while "12" alone shows only the
        // captain.
        if(monst_equips.Length > 1)
        {
            int radarId = int.Parse(monst_equips[1]);
            string _radarMasterName = "";
            string _radarSecondName = "";
            // Both calls fill the local strings through ref, and they stay empty unless the config
            // sets them.
            Cfg.Radar.GetMasterSkill(radarId, ref _radarMasterName);
            Cfg.Radar.GetSecSkills(radarId, ref _radarSecondName);

            // One color, taken from the radar's quality, is used for all three radar values.
            string color = _ColorConfig.GetQuaColorText(Cfg.Radar.GetQuailty(radarId));
            _imgShipType.sprite = shipTypeIcon;
            _textShipName.text = name;
            _textShipName.color = qualityColor;
            _textProperty.text =
                Lang.Get("<Color={1}>雷达: </Color><Color={2}>{0}</Color>\n", Cfg.Radar.GetName(radarId),"#00ccff",color) +
                Lang.Get("<Color={1}>雷达主技能: </Color><Color={2}>{0}</Color>\n", _radarMasterName, "#00ffcc", color) +
                Lang.Get("<Color={1}>雷达副技能: </Color><Color={2}>{0}</Color>\n", _radarSecondName, "#00ffcc", color) +
                Lang.Get("<Color={1}>舰长: </Color>{0}\n", Cfg.Captain.GetCaptainName(captainId), "#00ccff");
        }
        else
        {
            _imgShipType.sprite = shipTypeIcon;
            _textShipName.text = name;
            _textShipName.color = qualityColor;
            _textProperty.text = Lang.Get("<Color={1}>舰长: </Color>{0}\n", Cfg.Captain.GetCaptainName(captainId), "#00ccff");
        }
        for (int i = 0, count = metalSkillNames.Count; i < count; i++)
        {
            // Only the first two entries are appended, so a third Metal skill is never shown.
            if (i < 2)
            {
                _textProperty.text += Lang.Get("<Color={1}>战斗技: </Color>{0}\n", metalSkillNames[i], "#00ffcc");
            }
        }

    }
}
