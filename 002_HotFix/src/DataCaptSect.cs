/*
 * Answers captain sect queries from the sect config: which sect and team page holds a captain,
 * each sect's pages of tactics, names, icons and descriptions. Page data is picked by the
 * shipyard's MaxShipSlots, raised to at least 2, as the key into each sect's tacticsData, so
 * results change as slots grow. Some lookups fall back to sect 1 for icons or to localized
 * placeholder names; others throw through the dictionary indexers. Captain ownership comes from
 * CaptainInfo and a captain's configured sect from Cfg.Captain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataCaptSect
{
    private Dictionary<int,cfg_captain_sect> _captSect;

    public void Init(Dictionary<int, cfg_captain_sect> captainSect)
    {
        _captSect = captainSect;
    }

    public SectAndPage GetSectIdByCaptain(int cid)
    {
        // Searches sects in dictionary order and returns the first page holding the captain, with
        // the page key as page.
        foreach (var captSect in _captSect.Values)
        {
            // Slot counts below 2 are raised to 2 so they match a tacticsData key.
            var pos = Singleton<ShipYardInfo>.Instance.MaxShipSlots;
            if (pos < 2)
            {
                pos = 2;
            }
            foreach (var pagePair in captSect.tacticsData[pos])
            {
                var data = pagePair.Value;
                var page = pagePair.Key;
                foreach (var captLocal in data.Values)
                {
                    if (captLocal.Cid == cid)
                    {
                        return new SectAndPage()
                        {
                            sect = captSect.id,
                            page = page
                        };
                    }
                }
            }
        }
        // Fallback when no tactics page lists the captain: a configured sect above 0 is returned
        // with page 0; otherwise null.
        int sect = GetSectId(cid);
        if (sect > 0)
        {
            return new SectAndPage()
            {
                sect = sect,
                page = 0
            };
        }
        return null;
    }

    public Dictionary<int, Dictionary<int, cfg_captain_sect.CidAndRid>> GetPages(int sect)
    {
        int pos = Singleton<ShipYardInfo>.Instance.MaxShipSlots;
        if (pos < 2)
        {
            pos = 2;
        }
        // The indexers throw KeyNotFoundException for an unknown sect or a slot count missing from
        // tacticsData.
        return _captSect[sect].tacticsData[pos];
    }

    public Dictionary<int, cfg_captain_sect> GetSectData()
    {
        return _captSect;
    }

    public bool ContainSect(int sectId)
    {
        return _captSect.ContainsKey(sectId);
    }
    
    public Sprite GetSectSprite(int sectId)
    {
        const int defaultSect = 1;
        if(!_captSect.ContainsKey(sectId))
        {
            // Unknown sect ids use sect 1's icon.
            sectId = defaultSect;
        }
        var icon = _captSect[sectId].icon;
        return JDResources.Load<Sprite>("Sect/" + icon);
    }

    public List<int> GetOpenSectTypes()
    {
        var result = new List<int>();
        var captHold = Singleton<CaptainInfo>.Instance.CaptainDic;
        // Checks sect ids 1–7 only; a sect is added once per held captain entry, so it can appear
        // several times in the result.
        for (var sectType = 1; sectType <= 7; sectType++)
        {
            foreach (var page in GetPages(sectType).Values)
            {
                foreach (var pair in page)
                {
                    if (captHold.ContainsKey(pair.Value.Cid))
                    {
                        result.Add(sectType);
                    }
                }
            }
        }
        return result;
    }

    public cfg_captain_sect GetSectDataById(int sectId,bool canBeNull = false)
    {
        cfg_captain_sect data;
        _captSect.TryGetValue(sectId, out data);
        // With canBeNull set, an unknown id returns null instead of throwing.
        if (data == null && !canBeNull)
        {
            throw new Exception("cant find sect id=" + sectId);
        }
        return data;
    }
    
    public string GetSectNameBySectId(int sectId)
    {
        if (!_captSect.ContainsKey(sectId))
        {
            return Lang.Get("无定形硅");
        }
        return _captSect[sectId].description;
    }

    public Dictionary<int,cfg_captain_sect.CidAndRid> GetCaptainTactics(int sectId,int teamPage)
    {
        var pages = GetPages(sectId);
        // Treats page keys as 0 to Count-1; a teamPage outside that count falls back to page 0,
        // e.g. 5 with 3 pages returns page 0.
        if (teamPage < pages.Count)
        {
            return pages[teamPage];
        }
        return pages[0];
    }

    public int GetTeamNumBySect(int sectId)
    {
        return GetPages(sectId).Count;
    }

    public string GetCaptainSectDesc(int type)
    {
        if (!_captSect.ContainsKey(type))
        {
            return "";
        }
        return _captSect[type].sect_desc;
    }

    public string GetSectNameByCid(int cid)
    {
        var sectId = GetSectId(cid);
        // Sect ids missing from the table, such as 0, yield a localized placeholder.
        if (!_captSect.ContainsKey(sectId))
        {
            return Lang.Get("无流派");
        }
        return GetSectNameBySectId(sectId);
    }

    public int GetSectId(int cid)
    {
        var captInfo = Cfg.Captain.GetCaptainData(cid);
        return captInfo.sect;
    }

    //得到战术组 
    //don't worry about add a captain.because it is readonly
    public List<int> GetCaptainInSect(int type)
    {
        var result = new List<int>();
        foreach (var tacticsGroupData in GetPages(type).Values)
        {
            foreach (var teamData in tacticsGroupData)
            {
                var cDoubleId = teamData.Value.Cid;
                // Keeps first-seen order and drops repeats of a captain listed in several pages.
                if (!result.Contains(cDoubleId))
                {
                    result.Add(cDoubleId);
                }
            }
        }
        return result;
    }

    public class SectAndPage
    {
        public int sect;
        public int page;
    }

}
