/*
 * Ranking records and a page cache for ranking lists. P_LocalRank holds one player's identity plus
 * a rank/power pair per base, and GetBaseRank turns the pair for base 0 to 3 into a P_WorldRank,
 * copying ustate into league_id. P_BaseRankList accumulates pages: Add keeps the latest totals and
 * my_rank and appends player or league rows only for a page number not seen before. It remembers
 * each page by number so pages can be read back individually or as a range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class P_WorldRank 
{
    public string uname;
    public int upower;
    public int league_id;
    public int ulevel;
    public int uoffice_lv;
    public int rank;
    public int uid;
    public int @base;
}

public class P_LocalRank
{
    public string uname;
    public int ustate;
    public int ulevel;
    public int uoffice_lv;
    public int uid;

    public P_LocalRankPower baseRank;
    public P_LocalRankPower moon1Rank;
    public P_LocalRankPower moon2Rank;
    public P_LocalRankPower moon3Rank;

    /// <summary>
    /// Returns null when the requested base has no data, e.g. baseId 2 with moon2Rank null. Any id
    /// outside 0..3 throws.
    /// </summary>
    public P_WorldRank GetBaseRank(int baseId)
    {
        switch (baseId)
        {
            case 0:
                if (baseRank == null)
                    return null;
                // A new object is built on each call, so edits to the result leave this record
                // unchanged.
                return new P_WorldRank
                {
                    uid = this.uid,
                    ulevel = this.ulevel,
                    uoffice_lv = this.uoffice_lv,
                    league_id = ustate,
                    uname = uname,
                    rank = baseRank.rank,
                    upower= baseRank.power,
                    @base = baseId,
                };
            case 1:
                if (moon1Rank == null)
                    return null;
                return new P_WorldRank
                {
                    uid = this.uid,
                    ulevel = this.ulevel,
                    uoffice_lv = this.uoffice_lv,
                    league_id = ustate,
                    uname = uname,
                    rank = moon1Rank.rank,
                    upower = moon1Rank.power,
                    @base = baseId,
                };
            case 2:
                if (moon2Rank == null)
                    return null;
                return new P_WorldRank
                {
                    uid = this.uid,
                    ulevel = this.ulevel,
                    uoffice_lv = this.uoffice_lv,
                    league_id = ustate,
                    uname = uname,
                    rank = moon2Rank.rank,
                    upower = moon2Rank.power,
                    @base = baseId,
                };
            case 3:
                if (moon3Rank == null)
                    return null;
                return new P_WorldRank
                {
                    uid = this.uid,
                    ulevel = this.ulevel,
                    uoffice_lv = this.uoffice_lv,
                    league_id = ustate,
                    uname = uname,
                    rank = moon3Rank.rank,
                    upower = moon3Rank.power,
                    @base = baseId,
                };
            default:
                // An unknown base id throws instead of returning null, so callers cannot confuse
                // it with a base that merely lacks data.
                throw new AccessViolationException("can't find base type " + baseId);
        }
    }
}
public class P_LocalRankPower
{
    public int rank;
    public int power;
}



public class P_BaseRankList
{
    public int total_count;

    public P_WorldRank my_rank;
    public P_LocalRank my_all_base_pos_rank;
    public List<P_WorldRank> rank_list;

    public List<P_SimpleLeagueInfo> league_rank_list;

    /// <summary>
    /// Maps page number to the rows that page added. It is used both to reject repeated pages and
    /// to read pages back.
    /// </summary>
    private readonly Dictionary<int, List<P_WorldRank>> listPage = new Dictionary<int, List<P_WorldRank>>();
    private readonly Dictionary<int, List<P_SimpleLeagueInfo>> leagueListPage = new Dictionary<int, List<P_SimpleLeagueInfo>>();
    /// <summary>
    /// Returns true if the page's rows were appended and false if that page number was already
    /// stored. The target list depends only on whether the incoming rank_list is null; null routes
    /// the page to the league list.
    /// </summary>
    public bool Add(int page, P_BaseRankList nextList)
    {
        // total_count holds the server's overall total as reported by the latest page.
        total_count = nextList.total_count;
        my_rank = nextList.my_rank;

        if (nextList.rank_list != null)
        {
            // Refreshed only from player pages, so a league page keeps the previous value.
            my_all_base_pos_rank = nextList.my_all_base_pos_rank;
            if (rank_list == null)
            {
                rank_list = new List<P_WorldRank>();
            }
            // Example: pages 1, 2, 1 arriving in that order leave rank_list holding page 1 rows
            // then page 2 rows. The second page 1 returns false and is dropped.
            if (!listPage.ContainsKey(page))
            {
                rank_list.AddRange(nextList.rank_list);
                listPage.Add(page, nextList.rank_list);
                return true;
            }
            return false;
        }
        else
        {
            if (league_rank_list == null)
            {
                league_rank_list = new List<P_SimpleLeagueInfo>();
            }
            if (!leagueListPage.ContainsKey(page))
            {
                league_rank_list.AddRange(nextList.league_rank_list);
                leagueListPage.Add(page, nextList.league_rank_list);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Both bounds are inclusive and missing pages are skipped. Asking for 1..3 with only pages 1
    /// and 3 cached returns those two pages' rows, in page order.
    /// </summary>
    public List<P_WorldRank> GetPageList(int startPage, int endPage)
    {
        List<P_WorldRank> list = new List<P_WorldRank>();
        for (int i = startPage; i <= endPage; i++)
        {
            if (listPage.ContainsKey(i))
            {
                list.AddRange(listPage[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns the stored list itself rather than a copy, or a new empty list when the page is
    /// absent.
    /// </summary>
    public List<P_WorldRank> GetPageList(int page)
    {
        List<P_WorldRank> list = null;
        if (listPage.ContainsKey(page))
        {
            list = listPage[page];
        }
        return list ?? new List<P_WorldRank>();
    }

    public List<P_SimpleLeagueInfo> GetLeaguePageList(int page)
    {
        List<P_SimpleLeagueInfo> list = null;
        if (leagueListPage.ContainsKey(page))
        {
            list = leagueListPage[page];
        }
        return list ?? new List<P_SimpleLeagueInfo>();
    }

    /// <summary>
    /// total_count, my_rank and my_all_base_pos_rank survive Clear and stay until the next Add
    /// overwrites them.
    /// </summary>
    public void Clear()
    {
        if (rank_list != null)
            rank_list.Clear();
        if (listPage != null)
            listPage.Clear();
        if (league_rank_list != null)
            league_rank_list.Clear();
        if (leagueListPage != null)
            leagueListPage.Clear();
    }
}
