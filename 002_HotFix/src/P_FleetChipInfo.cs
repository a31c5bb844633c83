/*
 * One owned chip instance. id identifies the instance, and chip_id is the config entry that
 * quality, the dog-food flag and the suit data are read from. team_id and slot_id place the chip
 * in a fleet, and team_id 0 means it is in no team.
 */
using System.Collections.Generic;

public class P_FleetChipInfo
{
    public int chip_id;
    public int id;
    public int lv;
    public int team_id;
    public int slot_id;
    public int exp;
    public string captain_group;
    public List<P_FleetChipAttri> attr_list;
    public int num;

    public int qua
    {
        get
        {
            return Cfg.FleetChip.GetQuality(chip_id);
        }
    }

    public bool isDogFood
    {
        get { return Cfg.FleetChip.GetChipData(chip_id).is_dog_food > 0; }
    }

    private int _captain_id;
    /// <summary>
    /// Returns 0 when captain_group is empty. Otherwise it parses captain_group on first read and
    /// caches the result, so a later change to captain_group is not seen. A parsed 0 is not cached,
    /// and a non-numeric value throws.
    /// </summary>
    public int captain_id
    {
        get
        {
            if (string.IsNullOrEmpty(captain_group))
            {
                return 0;
            }
            if (_captain_id == 0)
            {
                _captain_id = int.Parse(captain_group);
            }
            return _captain_id;
        }
    }

    /// <summary>
    /// Leaves num at 0, while FullCopy copies it. Both copies share the same attr_list instance as
    /// the source.
    /// </summary>
    public P_FleetChipInfo Copy()
    {
        return new P_FleetChipInfo()
        {
            chip_id = this.chip_id,
            id = this.id,
            lv = this.lv,
            team_id = this.team_id,
            exp = this.exp,
            slot_id = this.slot_id,
            captain_group = this.captain_group,
            attr_list = this.attr_list
        };
    }

    public P_FleetChipInfo FullCopy()
    {
        return new P_FleetChipInfo()
        {
            chip_id = this.chip_id,
            id = this.id,
            lv = this.lv,
            team_id = this.team_id,
            exp = this.exp,
            slot_id = this.slot_id,
            captain_group = this.captain_group,
            attr_list = this.attr_list,
            num = this.num,
        };
    }
}
