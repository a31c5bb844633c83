/*
 * Holds the captain configuration tables and builds lookup indexes from them. The indexes cover
 * grade-up patch costs, per-captain skill unlock levels, free and gift captain lists,
 * buff-to-skill and tag-to-captain maps, and a cumulative experience table. Init must run before
 * any getter, because every derived map is created there and the getters read the fields directly.
 * Init first builds the per-captain skill lists, then merges skill rows by id and grade, then
 * derives tags and the captain-by-tag index from both, and builds the experience table last.
 * Getters turn a captain level into skill grades, training caps, experience progress and formatted
 * skill values. Some of them also read live player state from CaptainInfo, BagInfo and
 * ShipYardInfo, and the ship table for captains bound to a unique ship.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 保存舰长配置表数据
/// </summary>
public class DataCaptain
{
    /// <summary>
    /// Raw captain rows keyed by captain id; Init stores the dictionary it receives, not a copy.
    /// </summary>
    private Dictionary<int, cfg_captain> _captainData;
    private Dictionary<int, cfg_captain_story> _captainStoryData;
    /// <summary>
    /// Training rows keyed by captain level; the level-cap code indexes them as 1..Count, so keys
    /// must run consecutively from 1.
    /// </summary>
    private Dictionary<int, cfg_lv_captain_train> _captainTrainData;
    /// <summary>
    /// Skill rows merged by skill id; each entry's quaData holds one row per grade, keyed by that
    /// row's lv.
    /// </summary>
    private Dictionary<int, cfg_captain_skill_merge> _captainSkillData;
    private Dictionary<int, cfg_skill_tips> _captainSkillTipData;
    /// <summary>
    /// Parsed from upgrade_qua_medal: element i is the patch cost to go from grade i+1 to i+2, so a
    /// captain has Length+1 grades.
    /// </summary>
    private Dictionary<int, int[]> _captainQuaUpPatch; // 舰长进阶需要的补丁数量,用全局id索引
    private Dictionary<int, DicSkillGradeUpLv> _captainSkillLearn; // 舰长技能等级门槛记录，用全局舰长id索引,llistArray第一个值为等级门槛，第二个为品阶 
    /// <summary>
    /// Same shape as _captainSkillLearn but also holds the skill parsed from skill_qua, so it
    /// covers every skill the captain can reach; each list holds one unlock level per grade, in
    /// order.
    /// </summary>
    private Dictionary<int, DicSkillGradeUpLv> _captainAllSkillLearn; // 舰长技能等级门槛记录，用全局舰长id索引,llistArray第一个值为等级门槛，第二个为品阶 
    /// <summary>
    /// Maps a captain level to the total experience needed to reach it, starting with level 1 at 0;
    /// the entry past the last trainable level is dropped.
    /// </summary>
    private Dictionary<int, int> _captainExpCost; // 舰长升级记录经验等级映射
    private Dictionary<int, int> _captainFreeGet; // 可免费领取的舰长，舰长Id=>等级条件
    /// <summary>
    /// Filled with captains whose put_in_type is 1.
    /// </summary>
    private List<int> _captainGiftGet; // 御魂
    /// <summary>
    /// Filled with captains whose put_in_type is 2.
    /// </summary>
    private List<int> _captainFemaleGet; // 御魂
    /// <summary>
    /// Maps a buff id to each (skill id, grade) of a type 5 skill whose grade lists that buff in
    /// its attribute field; index is set to 0 in every entry.
    /// </summary>
    private Dictionary<int, cfg_buff_to_skill[]> _buffToSkillsMap; // buffMap
    /// <summary>
    /// Tag ids of each type 3 skill, read from its grade 1 row.
    /// </summary>
    private Dictionary<int, int[]> _captainSkillTag; // 技能tag映射技能的映射
    /// <summary>
    /// Each captain appears at most once per tag.
    /// </summary>
    private Dictionary<int, List<int>> _captainInTag; // tag 映射 舰长数组
    /// <summary>
    /// The skill rows exactly as passed to Init, one entry per row, before merging by id.
    /// </summary>
    private List<cfg_captain_skill> _captainSkillInitData; // 技能表只有初始数据列表
    private Dictionary<int, cfg_captain_temporary_card> _tempCaptain; // 舰长临时卡数据

    private readonly CaptainSpineRes _captainSpine = new CaptainSpineRes(CaptainSpineCacheType.Lock);

    /// <summary>
    /// Compared with captain ids in GetCaptainPhoto and GetCaptainSpineAssetPath to decide the path
    /// suffix.
    /// </summary>
    public readonly int OriginCaptainId = 1;
    /// <summary>
    /// Set at the end of Init to the number of training rows; levels at or above it count as maxed
    /// in GetTrainExpPercent.
    /// </summary>
    public int CaptainMaxLv { get; private set; }

    /// <summary>
    /// Skill type value that IsCaptainLearnBreakTrainSkill looks for among a captain's unlocked
    /// skills.
    /// </summary>
    public readonly int BreakTrainSkillType = 4; // 突破训练技能类型

    public List<int> CaptainGiftGet =>  _captainGiftGet;

    public List<int> CaptainFemaleGet => _captainFemaleGet;

    /// <summary>
    /// Stores the tables and rebuilds every derived index. The steps run in a fixed order because
    /// the tag-to-captain pass calls GetCaptainSkill, which needs the skill learn maps, and it
    /// reads _captainSkillTag built just before it. A malformed number in any parsed field makes
    /// int.Parse throw and leaves the object partly built.
    /// </summary>
    public void Init(Dictionary<int, cfg_captain> captainData, Dictionary<int, cfg_captain_story> captainStoryData,
        Dictionary<int, cfg_lv_captain_train> captainTrainData, List<cfg_captain_skill> captainSkillData,
        Dictionary<int, cfg_skill_tips> captainSkillTipData, Dictionary<int, cfg_captain_temporary_card> tmpCaptain)
    {
        _captainData = captainData;
        _captainStoryData = captainStoryData;
        _captainTrainData = captainTrainData;
        _captainSkillTipData = captainSkillTipData;
        _captainSkillInitData = captainSkillData;
        _tempCaptain = tmpCaptain;

        _captainQuaUpPatch = new Dictionary<int, int[]>();
        _captainSkillLearn = new Dictionary<int, DicSkillGradeUpLv>();
        _captainAllSkillLearn = new Dictionary<int, DicSkillGradeUpLv>();
        _captainFreeGet = new Dictionary<int, int>();
        _captainGiftGet = new List<int>();
        _captainFemaleGet = new List<int>();
        foreach (KeyValuePair<int, cfg_captain> kv in _captainData)
        {
            // upgrade_qua_medal is a pipe list of patch costs. For example "10|20|40" gives
            // [10,20,40]: 20 patches to go from grade 2 to 3, and a top grade of 4.
            string[] upMedals = kv.Value.upgrade_qua_medal.Split('|');
            int[] upLoadMax = new int[upMedals.Length];
            for (int i = 0, imax = upLoadMax.Length; i < imax; i++)
            {
                upLoadMax[i] = int.Parse(upMedals[i]);
            }
            _captainQuaUpPatch.Add(kv.Key, upLoadMax);

            // 等级技能数据
            _captainSkillLearn.Add(kv.Key, new DicSkillGradeUpLv { dic = new Dictionary<int, List<int>>() });
            _captainAllSkillLearn.Add(kv.Key, new DicSkillGradeUpLv { dic = new Dictionary<int, List<int>>() });
            Dictionary<int, List<int>> sData = _captainSkillLearn[kv.Key].dic;
            Dictionary<int, List<int>> all = _captainAllSkillLearn[kv.Key].dic;
            // skill_group is a semicolon list of "skillId,lv|lv|..." entries, where the level list
            // holds the captain level that unlocks each grade. For example "101,1|20|40" unlocks
            // grade 1 at level 1, grade 2 at 20 and grade 3 at 40. A skill id listed twice makes
            // Add throw.
            string[] split = kv.Value.skill_group.Split(';');
            for (int i = 0, imax = split.Length; i < imax; i++)
            {
                string[] data = split[i].Split(',');
                var id = int.Parse(data[0]);
                sData.Add(id, new List<int>());
                all.Add(id, new List<int>());
                string[] node = data[1].Split('|');
                for (int j = 0; j < node.Length; j++)
                {
                    sData[id].Add(int.Parse(node[j]));
                    all[id].Add(int.Parse(node[j]));
                }
            }
            // 特色技能
            if (!string.IsNullOrEmpty(kv.Value.skill_qua))
            {
                // skill_qua uses the same "skillId,lv|lv" form but goes only into the all-skills
                // map, which is how GetCaptainSkillExcludeMetal and GetCaptainNormalSkill leave it
                // out. A value without a comma is ignored, and a skill id that is also in
                // skill_group makes Add throw.
                string[] skillSp = kv.Value.skill_qua.Split(',');
                if (skillSp.Length > 1)
                {
                    var skillId = int.Parse(skillSp[0]);
                    string[] lvs = skillSp[1].Split('|');
                    all.Add(skillId, new List<int>());
                    for (int j = 0; j < lvs.Length; j++)
                    {
                        all[skillId].Add(int.Parse(lvs[j]));
                    }
                }
            }
            // 免费获得舰长生成
            if (kv.Value.open_lv > 0 && !kv.Value.IsHide)
            {
                // Hidden captains stay out of the free list even with an open level;
                // GetCaptainLvLimit instead treats any positive open_lv as free.
                _captainFreeGet.Add(kv.Key, kv.Value.open_lv);
            }
            // 5003 看需求改为御魂获得的将领
            if (kv.Value.put_in_type == 1)
            {
                // A captain can land in the gift list or the female list by put_in_type, but not
                // both.
                _captainGiftGet.Add(kv.Key);
            }

            if (kv.Value.put_in_type == 2)
            {
                _captainFemaleGet.Add(kv.Key);
            }
        }

        // 刷新技能数据
        _captainSkillData = new Dictionary<int, cfg_captain_skill_merge>();
        // Groups skill rows by id. The first row of an id supplies the shared id, type, icon and
        // name, and each grade is keyed by the row's lv. A later row with the same id and lv is
        // skipped, so the first one wins.
        for (int i = 0, imax = captainSkillData.Count; i < imax; i++)
        {
            cfg_captain_skill node = captainSkillData[i];

            // is_percentage is a comma list of 0/1 flags, one per value slot; it is stored on the
            // row so IsSkillValuePercent can index it by value position.
            string[] per = node.is_percentage.Split(',');
            var perArr = new int[per.Length];
            for (int j = 0, kmax = per.Length; j < kmax; j++)
            {
                perArr[j] = int.Parse(per[j]);
            }

            node.percentage = perArr;

            if (!_captainSkillData.ContainsKey(node.id))
            {
                _captainSkillData.Add(node.id, new cfg_captain_skill_merge());
                cfg_captain_skill_merge data = _captainSkillData[node.id];
                data.quaData = new Dictionary<int, cfg_captain_skill>();
                data.id = node.id;
                data.type = node.type;
                data.icon = node.icon;
                data.name = node.name;
            }

            Dictionary<int, cfg_captain_skill> skillData = _captainSkillData[node.id].quaData;
            if (!skillData.ContainsKey(node.lv))
            {
                skillData.Add(node.lv, node);
            }
        }

        // The buff map is created only when null, so it survives a later Init, and new pairs are
        // appended to the arrays already there.
        if (_buffToSkillsMap == null)
        {
            _buffToSkillsMap = new Dictionary<int, cfg_buff_to_skill[]>();
        }
        foreach (KeyValuePair<int, cfg_captain_skill_merge> kv in _captainSkillData)
        {
            // valueGrow[i] holds the parsed comma values of grade i+1. The loop reads quaData[1]
            // through quaData[Count], so a skill's grades must be numbered 1..n without gaps or
            // the indexer throws.
            List<float[]> valueString = kv.Value.valueGrow = new List<float[]>();
            for (int i = 0, imax = kv.Value.quaData.Count; i < imax; i++)
            {
                string[] split = kv.Value.quaData[i + 1].value.Split(',');
                var value = new float[split.Length];
                for (int j = 0, jmax = value.Length; j < jmax; j++)
                {
                    value[j] = GlobalUtils.ParseFloat(split[j]);
                }
                valueString.Add(value);
            }

            cfg_captain_skill_merge skill = kv.Value;

            // For type 5 skills, attribute is a comma list of buff ids; each buff collects one
            // (skill id, grade) pair per grade that names it.
            if (skill.type == 5)
            {
                for (int i = 0, imax = kv.Value.quaData.Count; i < imax; i++)
                {
                    string[] buffIdArr = kv.Value.quaData[i + 1].attribute.Split(',');
                    for (int j = 0; j < buffIdArr.Length; j++)
                    {
                        var buffId = int.Parse(buffIdArr[j]);
                        if (!_buffToSkillsMap.ContainsKey(buffId))
                        {
                            _buffToSkillsMap.Add(buffId, new[]
                            {
                                new cfg_buff_to_skill
                                {
                                    id = skill.id,
                                    lv = i + 1,
                                    index = 0
                                }
                            });
                        }
                        else
                        {
                            // Grows the array by one: it copies the existing pairs and puts the
                            // new pair last, so pairs stay in the order skills and grades were
                            // visited.
                            int l = _buffToSkillsMap[buffId].Length;
                            var newArr = new cfg_buff_to_skill[l + 1];
                            Array.Copy(_buffToSkillsMap[buffId], newArr, l);
                            newArr[newArr.Length - 1] = new cfg_buff_to_skill
                            {
                                id = skill.id,
                                lv = i + 1,
                                index = 0
                            };
                            _buffToSkillsMap[buffId] = newArr;
                        }
                    }
                }
            }
        }

        _captainSkillTag = new Dictionary<int, int[]>();
        for (int i = 0; i < captainSkillData.Count; i++)
        {
            cfg_captain_skill node = captainSkillData[i];
            // Tags come only from the grade 1 row of type 3 skills; two such rows with the same id
            // would make Add throw.
            if (node.type == 3 && node.lv == 1 && !string.IsNullOrEmpty(node.skill_tag))
            {
                string[] tags = node.skill_tag.Split(',');
                var tagArr = new int[tags.Length];
                for (int j = 0; j < tags.Length; j++)
                {
                    tagArr[j] = int.Parse(tags[j]);
                }
                _captainSkillTag.Add(node.id, tagArr);
            }
        }

        _captainInTag = new Dictionary<int, List<int>>();
        // Walks every skill a captain can reach, including the skill_qua skill, and registers the
        // captain once under each tag of those skills. This needs _captainAllSkillLearn and
        // _captainSkillTag from the steps above.
        foreach (var captainKv in _captainData)
        {
            int cid = captainKv.Key;
            List<int> skillLists = GetCaptainSkill(cid).Keys.ToList();
            for (int i = 0, imax = skillLists.Count; i < imax; i++)
            {
                int sid = skillLists[i];
                if (_captainSkillTag.ContainsKey(sid))
                {
                    int[] tags = _captainSkillTag[sid];
                    for (int j = 0, jmax = tags.Length; j < jmax; j++)
                    {
                        int tag = tags[j];
                        if (!_captainInTag.ContainsKey(tag))
                        {
                            _captainInTag.Add(tag, new List<int> { cid });
                        }
                        else if (!_captainInTag[tag].Contains(cid))
                        {
                            _captainInTag[tag].Add(cid);
                        }
                    }
                }
            }
        }

        // Builds the cumulative table. With training rows 1..3 costing 100, 200 and 300, it fills
        // 1→0, 2→100, 3→300, 4→600.
        _captainExpCost = new Dictionary<int, int>();
        int exp = 0;
        _captainExpCost.Add(1, exp);
        foreach (KeyValuePair<int, cfg_lv_captain_train> kv in _captainTrainData)
        {
            exp += kv.Value.exp;
            _captainExpCost.Add(kv.Key + 1, exp);
        }
        // Removes the key equal to the entry count, which is the last one added when training keys
        // run 1..n. In the example 4→600 goes, leaving 3→300 as the total for the top level.
        _captainExpCost.Remove(_captainExpCost.Count);
        CaptainMaxLv = _captainTrainData.Count;
    }

    /// <summary>
    /// 获取所有舰长数据
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, cfg_captain> GetAllCaptain()
    {
        return _captainData;
    }

    /// <summary>
    /// 获取舰长数据
    /// </summary>
    /// <param name="cid">舰长Id</param>
    /// <returns></returns>
    public cfg_captain GetCaptainData(int cid)
    {
        // Throws with the id in the message; GetCaptainDesc and GetCaptainShipType index the
        // dictionary directly and throw a plain KeyNotFoundException instead.
        if (!_captainData.ContainsKey(cid))
        {
            throw new Exception("cfg_captain find no cid=" + cid);
        }

        return _captainData[cid];
    }

    /// <summary>
    /// 获取舰长名字
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public string GetCaptainName(int cid)
    {
        if (!_captainData.ContainsKey(cid))
        {
            throw new Exception("GetCaptainName null cid" + cid);
        }

        return _captainData[cid].name;
    }

    /// <summary>
    /// 获取舰长描述
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public string GetCaptainDesc(int cid)
    {
        return _captainData[cid].description;
    }

    public int GetCaptainShipType(int cid)
    {
        return _captainData[cid].ship_type;
    }

    // 舰长补丁
    public int GetCaptainPatchId(int cid)
    {
        return GetCaptainData(cid).summons_itemid;
    }

    // 获取舰长补丁可以合成数量
    public int GetSummonCount(int cid)
    {
        return GetCaptainData(cid).summons_count;
    }

    // 是否可以购买舰长
    public bool IsUnlockPatchEnough(int cid)
    {
        // Compares the player's bag count of the captain's patch item with summons_count; an equal
        // count already qualifies.
        long count = Singleton<BagInfo>.Instance.GetItemCount(Cfg.Captain.GetCaptainPatchId(cid));
        return Cfg.Captain.GetSummonCount(cid) <= count;
    }

    // 获取舰长进阶需要的补丁数量
    public int GetQuaUpPathCost(int cid, int currentQua)
    {
        // currentQua is 1-based. With costs [10,20,40], grade 2 returns 20, and grade 4 or above
        // returns 0 because no further step exists.
        if (_captainQuaUpPatch[cid].Length >= currentQua)
        {
            return _captainQuaUpPatch[cid][currentQua - 1];
        }
        return 0;
    }


    // 舰长最高品阶
    public int GetCaptainQuaMax(int cid)
    {
        // One more grade than there are cost steps, since the first grade needs no patches;
        // [10,20,40] gives 4.
        return _captainQuaUpPatch[cid].Length + 1;
    }

    /// <summary>
    /// 取得舰长训练等级上限
    /// </summary>
    /// <param name="cid">舰长</param>
    /// <param name="qua">品阶</param>
    /// <param name="lv">等级</param>
    /// <returns>上限等级</returns>
    public CaptainLvLimit GetCaptainLvLimit(int cid, int qua, int lv)
    {
        // A captain counts as free here by open_lv alone. Gates then come from each training
        // level's free_limit or paid_limit, checked in level order from 1 to Count.
        bool isFree = _captainData[cid].open_lv > 0;
        for (int i = 1, imax = _captainTrainData.Count; i <= imax; i++)
        {
            cfg_lv_captain_train node = _captainTrainData[i];
            // 免费
            if (!string.IsNullOrEmpty(node.free_limit) & isFree)
            {
                CaptainLvLimit limit = CheckGradeUpLimit(qua, i, node.free_limit, node.free_tips);
                // Returns the first gate that is not met, or the first met gate above the current
                // level, so the caller gets either the blocking requirement or the next one ahead.
                if (!limit.lvUpUnLimit || limit.lv > lv)
                {
                    return limit;
                }
            }
            // 付费
            else if (!string.IsNullOrEmpty(node.paid_limit) && !isFree)
            {
                CaptainLvLimit limit = CheckGradeUpLimit(qua, i, node.paid_limit, node.paid_tips);
                if (!limit.lvUpUnLimit || limit.lv > lv)
                {
                    return limit;
                }
            }
        }
        // Reached when no gate blocks or lies ahead; the cap is then the last training level.
        return new CaptainLvLimit
        {
            lvUpUnLimit = false,
            desc = Lang.Get("舰长已提升至满级"),
            lv = _captainTrainData.Count // 可以满级
        };
    }

    // 根据品级，获取解锁舰长训练的等级
    public int GetCaptainLvLimitByQua(int qua)
    {
        // Scans free_limit only and takes its second comma field as the grade the gate asks for.
        // It returns the level of the first gate needing grade qua+1; for example qua 3 and a
        // level 40 row of "100,4" return 40.
        for (int i = 1, imax = _captainTrainData.Count; i <= imax; i++)
        {
            cfg_lv_captain_train node = _captainTrainData[i];
            if (!string.IsNullOrEmpty(node.free_limit))
            {
                string limit = node.free_limit;
                int desQua = int.Parse(limit.Split(',')[1]);
                if (qua + 1 == desQua)
                {
                    return node.lv;
                }
            }
        }
        return _captainTrainData.Count; // 可以满级
    }

    // 检查品升级限制, lvLimitStr = uplimit_qua5_lv60
    private CaptainLvLimit CheckGradeUpLimit(int qua, int lv, string limits, string desc)
    {
        // limits is a pipe list of conditions, each a comma list led by a code. The result starts
        // blocked at level lv and turns unblocked once any one condition is met. Later conditions
        // never turn it back, and unknown codes are ignored.
        string[] datas = limits.Split('|');
        var limit = new CaptainLvLimit
        {
            lvUpUnLimit = false,
            desc = desc,
            lv = lv
        };
        for (int i = 0, imax = datas.Length; i < imax; i++)
        {
            string[] data = datas[i].Split(',');
            switch (data[0])
            {
                // 品阶升级由last品阶，升级到当前品阶后才可学习
                case "100":
                    // Code 100 is met when the captain's current grade is at least the given
                    // grade; "100,5" passes at grade 5 or 6.
                    int desQua = int.Parse(data[1]);
                    if (desQua <= qua)
                    {
                        limit.lvUpUnLimit = true;
                        break;
                    }
                    continue;
                // 舰长升级限制条件，需要n个品阶大于qua的员工
                case "200":
                    // Code 200 is met when at least needCount owned captains in CaptainInfo have
                    // grade maxQua or more; "200,3,4" needs three captains at grade 4 or above.
                    // The inner break stops counting once enough are found.
                    int needCount = int.Parse(data[1]);
                    int maxQua = int.Parse(data[2]);
                    int realNum = 0;
                    List<P_Captain> list = Singleton<CaptainInfo>.Instance.CaptainDic.Values.ToList();
                    for (int i2 = 0, i2max = list.Count; i2 < i2max; i2++)
                    {
                        P_Captain captainIte = list[i2];
                        if (captainIte.qua >= maxQua)
                        {
                            ++realNum;
                            if (realNum >= needCount)
                            {
                                limit.lvUpUnLimit = true;
                                break;
                            }
                        }
                    }
                    continue;
            }
        }
        return limit;
    }

    // 获取舰长信息获得
    public int GetCaptainStoryReward(int sid)
    {
        return _captainStoryData[sid].reward_num;
    }
    // 获取卡带类型
    public int GetCaptainStoryType(int sid)
    {
        return _captainStoryData[sid].type;
    }

    // 可免费领取的舰长
    public Dictionary<int,int> GetFreeCaptainData()
    {
        return _captainFreeGet;
    }

    public bool IsCaptainFree(int cid)
    {
        // Uses the free list built in Init, so hidden captains are not free here even with a
        // positive open_lv.
        return _captainFreeGet.ContainsKey(cid);
    }

    // 根据舰长等级获取经验
    public int GetLvUpExp(int lv)
    {
        // Experience needed to go from lv to lv+1, taken straight from the training row; a level
        // without a row throws KeyNotFoundException.
        return _captainTrainData[lv].exp;
    }

    // 获取推荐点击编队时的雷达图,radar_recommend值越大，雷达的权重越大，越靠近
    public int GetCommandRadar(int cid)
    {
        return _captainData[cid].radar_recommend;
    }

    /// <summary>
    /// Finds the level from total experience alone. It walks the cumulative table for the first
    /// level whose total exceeds exp and shows progress since the previous level. With totals 1→0,
    /// 2→100, 3→300, exp 150 stops at level 3, writes "50/200" and returns 0.25.
    /// </summary>
    public float GetTrainExpPercent(int exp, ref Text text)
    {
        foreach (KeyValuePair<int, int> kLv in _captainExpCost)
        {
            if (exp < kLv.Value)
            {
                int min = _captainExpCost[kLv.Key - 1];
                int max = _captainExpCost[kLv.Key];
                int curExp = exp - min;
                int maxExp = max - min;
                text.text = curExp + "/" + maxExp;
                return (float)(exp - min) / (kLv.Value - min);
            }
        }
        // exp has reached the top total: the text shows the surplus over it, clamped at 0, and the
        // bar is full. For example exp 350 over a top of 300 shows "50/--".
        int curMaxExp = exp - _captainExpCost[_captainExpCost.Count];

        text.text = (curMaxExp > 0 ? curMaxExp : 0) + "/--";

        return 1;
    }

    /// <summary>
    /// Same progress with the level known: min and max are the totals for lv and lv+1. With totals
    /// 2→100 and 3→300, lv 2 and exp 150 give "50/200" and 0.25; a level at CaptainMaxLv or above
    /// shows "Max/--".
    /// </summary>
    public float GetTrainExpPercent(int lv, int exp, ref Text text)
    {
        if (lv >= CaptainMaxLv)
        {
            text.text = "Max/--";
            return 1;
        }
        int min = _captainExpCost[lv];
        int max = _captainExpCost[lv + 1];
        int curExp = exp - min;
        int maxExp = max - min;
        text.text = curExp + "/" + maxExp;
        return (float)curExp / maxExp;
    }

    public float GetTrainExpPercent(int lv, int exp, out int currentExp, out int totalExp)
    {
        if (lv >= CaptainMaxLv)
        {
            // At the cap, currentExp is the surplus over the last kept total and totalExp 0 marks
            // that no next level exists. The ratio is fixed at 1 instead of dividing by totalExp.
            currentExp = exp - _captainExpCost[_captainExpCost.Count];
            totalExp = 0;
            return 1;
        }

        int min = _captainExpCost[lv];
        int max = _captainExpCost[lv + 1];
        currentExp = exp - min;
        totalExp = max - min;
        return (float)currentExp / totalExp;
    }

    /// <summary>
    /// 获取舰长头像
    /// </summary>
    /// <param name="cid"></param>
    /// <param name="headType">头像类型，全身像OR 头像</param>
    /// <returns></returns>
    public Sprite GetCaptainPhoto(int cid, int headType = 0)
    {
        // Only captain OriginCaptainId gets an asset suffix, chosen by GlobalUtils.IsNorvefen().
        // All other captains use the bare name.
        var post = cid == OriginCaptainId ? GlobalUtils.IsNorvefen() ? "t" : "f" : "";
        // headType 1 loads the full-body image from img_head_clear; any other value loads
        // img_head.
        if (headType == 1) //全身像
        {
            return JDResources.Load<Sprite>(string.Format("hero/{0}", GetCaptainData(cid).img_head_clear + post));
        }

        return JDResources.Load<Sprite>("hero/" + GetCaptainData(cid).img_head + post);
    }
    
    public bool HasSpineCaptain(int captainId)
    {
        return true; //先不做异步检查，界面不需要
    }

    /// <summary>
    /// Builds the portrait path from img_stand, with the same suffix rule as GetCaptainPhoto.
    /// </summary>
    public string GetCaptainSpineAssetPath(int captainId)
    {
        var post = captainId == OriginCaptainId ? GlobalUtils.IsNorvefen() ? "t" : "f" : "";
        return "Portrayal/" + GetCaptainData(captainId).img_stand + post;
    }

    public List<cfg_captain_skill> GetSkillInitData()
    {
        return _captainSkillInitData;
    }

    /// <summary>
    /// Linear scan of the raw rows. It returns the first row with the id in list order, which need
    /// not be grade 1, or null.
    /// </summary>
    public cfg_captain_skill GetSkillInitDataBySid(int sid)
    {
        for (int i = 0; i < _captainSkillInitData.Count; i++)
        {
            cfg_captain_skill node = _captainSkillInitData[i];
            if (node.id == sid)
            {
                return node;
            }
        }
        return null;
    }

    public Dictionary<int, cfg_captain_skill_merge> GetSkillData()
    {
        return _captainSkillData;
    }

    public int GetSkillType(int sid)
    {
        return _captainSkillData[sid].type;
    }

    /// <summary>
    /// 获取技能图标路径
    /// </summary>
    /// <param name="sid"></param>
    /// <returns></returns>
    public Sprite GetCaptainSkillSprite(int sid)
    {
        return JDResources.Load<Sprite>("Skill/" + _captainSkillData[sid].icon);
    }

    /// <summary>
    /// 获取舰长技能可达到的最高品阶
    /// </summary>
    /// <param name="cid"></param>
    /// <param name="sid"></param>
    /// <returns></returns>
    public int GetSkillMaxQua(int cid, int sid)
    {
        // Captains tied to a unique ship take the grade count from the ship data for its skill or
        // added-value skill. Any other skill uses the base unlock list, which lacks the skill_qua
        // skill, so that id throws there.
        cfg_captain_ship u = Cfg.Captain.GetUniqueDataByCaptainId(cid);

        var isUnique = u != null;
        if (isUnique && u.skillId == sid) //是否获得了战舰
        {
            return u.skillQua.Count;
        }
        if (isUnique && u.addValueId == sid) //是否获得了战舰
        {
            return u.addValueQua.Count;
        }

        return _captainSkillLearn[cid].dic[sid].Count;
    }

    /// <summary>
    /// 获取输几个舰长当前等级对应的技能品阶
    /// </summary>
    /// <param name="cid"></param>
    /// <param name="sid"></param>
    /// <param name="captainLv"></param>
    /// <returns></returns>
    public int GetSkillQua(int cid, int sid, int captainLv, bool needUniqueMatch = true)
    {
        cfg_captain_ship u = Cfg.Captain.GetUniqueDataByCaptainId(cid);
        // For the ship's own skills the grade depends on that ship's real star level. By default
        // this holds only while the captain is assigned to that ship; otherwise the grade is 0.
        if (u != null && (u.skillId == sid || u.addValueId == sid))
        {
            if (needUniqueMatch) //是否需要当前船只和舰长配置一致
            {
                if (!Singleton<CaptainInfo>.Instance.CaptainToShip.ContainsKey(cid)
                    || Singleton<CaptainInfo>.Instance.CaptainToShip[cid] != u.ship_id)
                {
                    return 0;
                }
            }

            int realStarLv = Singleton<ShipYardInfo>.Instance.GetRealShipStarLv(u.ship_id);
            if (u.skillId == sid) //技能走这里
            {
                return u.GetSkillQua(realStarLv);
            }
            return u.GetAddAttriQua(realStarLv);
        }

        // Otherwise the grade is the number of unlock levels at or below captainLv, counted until
        // the first higher one: [1,20,40] gives 2 at level 25 and 0 at level 0.
        List<int> list = _captainAllSkillLearn[cid].dic[sid];
        int qua = 0;
        for (int i = 0, imax = list.Count; i < imax; i++)
        {
            if (list[i] > captainLv)
            {
                return qua;
            }
            qua++;
        }
        return qua;
    }

    /// <summary>
    /// 检测是否学习了突破训练技能
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public bool IsCaptainLearnBreakTrainSkill(int cid)
    {
        // Captains with open_lv 0 return false. Otherwise it looks for any skill of type
        // BreakTrainSkillType unlocked at the captain's current level; GetCaptainSkill treats a
        // level of 0 as no filter.
        int clv = Singleton<CaptainInfo>.Instance.GetCaptainLv(cid);

        if (GetCaptainData(cid).open_lv == 0)
        {
            return false;
        }

        List<int> skillList = GetCaptainSkill(cid, clv).Keys.ToList();
        for (int i = 0, imax = skillList.Count; i < imax; i++)
        {
            if (_captainSkillData[skillList[i]].type == BreakTrainSkillType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// lv 0 returns the stored dictionary itself, so changes made by a caller alter the cached
    /// data. Any other lv returns a new dictionary of skills whose first unlock level is at or
    /// below lv; for example {101:[1,20],102:[30]} at level 25 keeps only 101. The presence check
    /// uses the base map, which has the same captain keys as the full map.
    /// </summary>
    private Dictionary<int, List<int>> GetCaptainSkill(int cid, int lv = 0)
    {
        // 免费舰长可能无法获得技能
        if (!_captainSkillLearn.ContainsKey(cid))
        {
            return new Dictionary<int, List<int>>();
        }

        DicSkillGradeUpLv data = _captainAllSkillLearn[cid];

        if (lv == 0)
        {
            return data.dic;
        }
        Dictionary<int, List<int>> cur = new Dictionary<int, List<int>>();
        foreach (KeyValuePair<int, List<int>> kSkill in data.dic)
        {
            if (kSkill.Value[0] <= lv)
            {
                cur.Add(kSkill.Key, kSkill.Value);
            }
        }
        return cur;
    }

    /// <summary>
    /// Same filtering as GetCaptainSkill but over the base map, so the skill_qua skill is left out;
    /// an unknown captain id throws instead of returning an empty map.
    /// </summary>
    public Dictionary<int, List<int>> GetCaptainSkillExcludeMetal(int cid, int lv = 0)
    {
        var data = _captainSkillLearn[cid];

        if (lv == 0)
        {
            return data.dic;
        }
        Dictionary<int, List<int>> cur = new Dictionary<int, List<int>>();
        foreach (KeyValuePair<int, List<int>> kSkill in data.dic)
        {
            if (kSkill.Value[0] <= lv)
            {
                cur.Add(kSkill.Key, kSkill.Value);
            }
        }
        return cur;
    }

    /// <summary>
    /// Gives the same result as GetCaptainSkillExcludeMetal, including returning the cached map for
    /// lv 0.
    /// </summary>
    public Dictionary<int, List<int>> GetCaptainNormalSkill(int cid, int lv = 0)
    {
        var data = _captainSkillLearn[cid];
        if (lv == 0)
        {
            return data.dic;
        }
        Dictionary<int, List<int>> cur = new Dictionary<int, List<int>>();
        foreach (KeyValuePair<int, List<int>> kSkill in data.dic)
        {
            if (kSkill.Value[0] <= lv)
            {
                cur.Add(kSkill.Key, kSkill.Value);
            }
        }
        return cur;
    }

    /// <summary>
    /// Returns the cached unlock list of the skill, or null when the captain does not have it.
    /// </summary>
    public List<int> GetSkillGradeUpLv(int cid, int sid)
    {
        DicSkillGradeUpLv data = _captainAllSkillLearn[cid];
        if (data.dic.ContainsKey(sid))
        {
            return data.dic[sid];
        }
        return null;
    }

    /// <summary>
    /// 返回第一个舰长技能
    /// </summary>
    /// <param name="cid"></param>
    /// <param name="lv"></param>
    /// <returns></returns>
    public int GetFirstCaptainSkill(int cid, int lv)
    {
        // Returns the first entry the filtered dictionary enumerates, or -1 when no skill is
        // unlocked at lv; lv 0 means no filter.
        foreach (KeyValuePair<int, List<int>> kv in GetCaptainSkill(cid, lv))
        {
            return kv.Key;
        }
        return -1;
    }

    public string GetCaptainSkillName(int sid)
    {
        return _captainSkillData[sid].name;
    }

    public int GetSkillUnlockLv(int cid, int skillId)
    {
        // 9999 stands for a skill this captain never unlocks; the first list element is the grade
        // 1 unlock level.
        if (_captainAllSkillLearn[cid].dic.ContainsKey(skillId))
        {
            return _captainAllSkillLearn[cid].dic[skillId][0];
        }
        return 9999;
    }

    public bool IsSkillGrowMax(int skillId, int qua)
    {
        // Compares with the merged record's maxQua; a grade counts as maxed once it reaches that
        // value.
        return GetSkillData()[skillId].maxQua <= qua;
    }

    public string GetTrainDesc(int cid, int lv)
    {
        // Looks across all skills for the smallest unlock level above lv and remembers its skill
        // and grade index. On a tie the first one found stays, because the test is strictly less
        // than. With lv 25 and {101:[1,20,40],102:[30]} it picks 102 at level 30, index 0.
        DicSkillGradeUpLv data = _captainAllSkillLearn[cid];
        var lvMin = -1;
        int sid = -1;
        int skillLv = -1;
        foreach (KeyValuePair<int, List<int>> kv in data.dic)
        {
            var list = kv.Value;
            for (int i = 0; i < list.Count; i++)
            {
                var cLv = list[i];
                if (cLv > lv)
                {
                    if (cLv < lvMin || lvMin == -1)
                    {
                        lvMin = cLv;
                        sid = kv.Key;
                        skillLv = i;
                    }
                }
            }
        }
        if (sid != -1)
        {
            // Index 0 means the next step unlocks the skill, and a higher index i raises it to
            // grade i+1. With no step left only the base line is returned.
            if (skillLv == 0)
            {
                return Lang.Get("与战舰展开模拟同步训练可提升舰长等级\n舰长等级{0}级可解锁技能“<Color=#00ff00ff>{1}</Color>”", lvMin, GetSkillName(sid));
            }
            return Lang.Get("与战舰展开模拟同步训练可提升舰长等级\n舰长等级{0}级可提升技能“<Color=#00ff00ff>{1}</Color>”至Lv.{2}", lvMin, GetSkillName(sid), skillLv + 1);
        }
        return Lang.Get("与战舰展开模拟同步训练可提升舰长等级");
    }

    /// <summary>
    /// 获取tag所有舰舰长列表
    /// </summary>
    /// <param name="tag"></param>
    /// <returns></returns>
    public List<int> GetCaptainsBySkillTag(int tag)
    {
        // Returns the list held in the index, so changing it changes the index; an unknown tag
        // gets a new empty list.
        if (!_captainInTag.ContainsKey(tag))
        {
            return new List<int>();
        }

        return _captainInTag[tag];
    }

    /// <summary>
    /// 获取tag所有舰舰长列表
    /// </summary>
    /// <param name="tag"></param>
    /// <returns></returns>
    public List<int> GetCaptainsByTag(int tag)
    {
        // Same lookup and result as GetCaptainsBySkillTag.
        if (!_captainInTag.ContainsKey(tag))
        {
            return new List<int>();
        }

        return _captainInTag[tag];
    }

    /// <summary>
    /// 取得技能名称
    /// </summary> 
    public string GetSkillName(int sid)
    {
        // Translated through Lang.TranslateFromDb, unlike GetCaptainSkillName, which returns the
        // raw table name.
        return Lang.TranslateFromDb(_captainSkillData[sid].name);
    }

    /// <summary>
    /// 取得技能参数
    /// </summary>
    /// <returns></returns>
    public float[] GetSkillValue(int sid, int qua)
    {
        // Grade 0 or below yields a single 0. Otherwise the values come from valueGrow[qua-1], and
        // percent slots are divided by 10000, so a stored 1500 becomes 0.15.
        if (qua <= 0)
        {
            return new[] { 0.0f };
        }

        float[] data = _captainSkillData[sid].valueGrow[qua - 1];
        var resultList = new float[data.Length];
        for (int i = 0, imax = data.Length; i < imax; i++)
        {
            float oriValue = data[i];
            resultList[i] = IsSkillValuePercent(sid, qua, i) ? oriValue / 10000.0f : oriValue;
        }
        return resultList;
    }

    /// <summary>
    /// 取得技能参数
    /// </summary>
    /// <returns></returns>
    public int[] GetSkillValue2(int sid, int qua)
    {
        // Floors the stored values of the grade to ints with no percent scaling, so 1500.7 becomes
        // 1500.
        if (qua <= 0)
        {
            return new[] { 0 };
        }

        float[] data = _captainSkillData[sid].valueGrow[qua - 1];
        var resultList = new int[data.Length];
        for (int i = 0, imax = data.Length; i < imax; i++)
        {
            float oriValue = data[i];
            resultList[i] = Mathf.FloorToInt(oriValue);
        }
        return resultList;
    }

    public float[] GetSkillValue(int cid, int sid, int captainLv)
    {
        // Resolves the grade from the captain level with the default unique-ship check, then reads
        // the values for that grade.
        int qua = GetSkillQua(cid, sid, captainLv);
        return GetSkillValue(sid, qua);
    }
    /// <summary>
    /// 取得技能参数
    /// </summary>
    /// <returns></returns>
    public int[] GetSkillValue2(int cid, int sid, int captainLv)
    {
        int qua = GetSkillQua(cid, sid, captainLv);
        return GetSkillValue2(sid, qua);
    }

    /// <summary>
    /// 取得技能参数
    /// </summary>
    /// <returns></returns>
    public string[] GetSkillValueStr(int sid, int qua)
    {
        // Percent slots are shown as value/100 with a percent sign, so 1500 reads "15%". Grade 0
        // or below gives the single text "0", since IsSkillValuePercent returns false for it.
        float[] data = qua <= 0 ? new[] { 0.0f } : _captainSkillData[sid].valueGrow[qua - 1];

        var resultList = new string[data.Length];

        for (int i = 0, imax = data.Length; i < imax; i++)
        {
            float oriValue = data[i];
            if (IsSkillValuePercent(sid, qua, i))
            {
                resultList[i] = (oriValue / 100.0f).ToString() + "%";
            }
            else
            {
               resultList[i] = oriValue + "";
            }
        }
        return resultList;
    }

    /// <summary>
    /// 技能类型名称
    /// </summary>
    /// <returns></returns>
    public string GetSkillTypeName(int sid)
    {
        // Battle skills pick their label by id: ids below 400 get the active label, others the
        // passive one. Any type outside the listed cases throws.
        switch ((CaptainSkillType)_captainSkillData[sid].type)
        {
            case CaptainSkillType.AttributeSkill:
                return Lang.Get("属性技");
            case CaptainSkillType.TalentSkill:
                return Lang.Get("天赋技");
            case CaptainSkillType.BattleSkill:
                return (sid < 400) ? Lang.Get("战斗技") : Lang.Get("战斗被动技");
            case CaptainSkillType.PassiveSkill:
            case CaptainSkillType.PassiveSkill2:
                return Lang.Get("被动技");
            default:
                throw new KeyNotFoundException("can't find skill type id:" + sid);
        }
    }

    public string GetCaptainTagName(int tagId)
    {
        // 0 maps to the all label, 1 to 13 to skill tag labels and 100 to 500 to ship type labels;
        // any other id returns null.
        switch (tagId)
        {
            case 0:
                return Lang.Get("全部");
            case 1:
                return Lang.Get("充能");
            case 2:
                return Lang.Get("爆炸");
            case 3:
                return Lang.Get("病毒");
            case 4:
                return Lang.Get("恢复");
            case 5:
                return Lang.Get("散射");
            case 6:
                return Lang.Get("群攻");
            case 7:
                return Lang.Get("延时");
            case 8:
                return Lang.Get("护盾");
            case 9:
                return Lang.Get("闪避");
            case 10:
                return Lang.Get("增益");
            case 11:
                return Lang.Get("饱和攻击");
            case 12:
                return Lang.Get("起火");
            case 13:
                return Lang.Get("质能");
            case 100:
                return Lang.Get("护卫舰舰长");
            case 200:
                return Lang.Get("驱逐舰舰长");
            case 300:
                return Lang.Get("巡洋舰舰长");
            case 400:
                return Lang.Get("战列舰舰长");
            case 500:
                return Lang.Get("航母舰长");
            default:
                return null;
        }
    }

    /// <summary>
    /// 获取舰长技能描述
    /// </summary>
    /// <param name="sid"></param>
    /// <param name="qua"></param>
    /// <returns></returns>
    public string GetSkillDesc(int sid, int qua)
    {
        // Skill 0 yields an empty string, and grade 0 is shown as grade 1. GetSkillValue has
        // already divided percent slots by 10000, so multiplying by 100 turns a stored 1500 into
        // 15 for the description.
        if (sid == 0) return string.Empty;
        if (qua == 0) qua = 1;
        float[] values = GetSkillValue(sid, qua);
        //对Percentage=1的技能参数转换
        for (int i = 0, imax = values.Length; i < imax; i++)
            if (IsSkillValuePercent(sid, qua, i))
                values[i] *= 100.0f;
        var objs = new object[values.Length];
        values.CopyTo(objs, 0);
        // The grade's description is a format string whose {n} slots take the values in order.
        return string.Format(_captainSkillData[sid].quaData[qua].description, objs);
    }

    public string GetSkillDesc(int cid, int sid, int captainLv)
    {
        int qua = GetSkillQua(cid, sid, captainLv);
        return GetSkillDesc(sid, qua);
    }

    public int GetCaptainSpecailSkillId(int cid)
    {
        cfg_captain cData = Cfg.Captain.GetCaptainData(cid);

        // A skill_qua without a comma has no skill id, so 0 is returned.
        if (string.IsNullOrEmpty(cData.skill_qua) || !cData.skill_qua.Contains(','))
        {
            return 0;
        }

        return int.Parse(cData.skill_qua.Split(',')[0]);
    }

    public int GetCaptainSpecailSkillLv(int cid, int clv)
    {
        cfg_captain cData = Cfg.Captain.GetCaptainData(cid);

        if (!string.IsNullOrEmpty(cData.skill_qua) && cData.skill_qua.Contains(','))
        {
            string[] arr = cData.skill_qua.Split(',')[1].Split('|');
            // arr holds unlock levels. It returns the first band [arr[i], arr[i+1]) containing
            // clv, as grade i+1. A level at a boundary matches the higher band, and a level below
            // arr[0] returns 0.
            if (clv < int.Parse(arr[0])) return 0;
            // With "10|30|50", level 35 falls in [30,50) and returns 2.
            for (int i = 0; i < arr.Length - 1; i++)
            {
                if (clv < int.Parse(arr[i + 1]) && clv >= int.Parse(arr[i]))
                {
                    return i + 1;
                }
            }

            // Reached for a level at or above the last unlock level, which gives the top grade: 3
            // in that example.
            return arr.Length;
        }

        return 0;
    }


    public int[] GetSkillDescTips(int sid, int qua)
    {
        // Grade 0 reads the grade 1 tips. Tip ids missing from the tip table leave 0 in their
        // slot, so the array keeps one slot per listed id.
        if (qua == 0) qua = 1;
        string tipData = GetSkillData()[sid].quaData[qua].tips;
        if (string.IsNullOrEmpty(tipData))
        {
            return new int[0];
        }
        string[] split = tipData.Split(',');
        var retArr = new int[split.Length];
        for (int i = 0, imax = split.Length; i < imax; i++)
        {
            var id = int.Parse(split[i]);
            if (_captainSkillTipData.ContainsKey(id))
            {
                retArr[i] = id;
            }
        }
        return retArr;
    }

    public bool IsSkillValuePercent(int sid, int qua, int index)
    {
        // A skill or grade id of 0 or below counts as not percent. Otherwise it reads the value
        // slot's 0/1 flag from the grade's parsed is_percentage, and an index past the flags
        // throws.
        if (sid <= 0 || qua <= 0)
        {
            return false;
        }
        return _captainSkillData[sid].quaData[qua].percentage[index] == 1;
    }

    /// <summary>
    /// Checks only the first value slot of grade 1; it returns false when the skill, grade 1 or any
    /// flag is missing.
    /// </summary>
    public bool IsSkillValuePercent(int sid)
    {
        cfg_captain_skill_merge node;
        if (_captainSkillData.TryGetValue(sid, out node))
        {
            cfg_captain_skill gradeOneSkill;
            if (node.quaData.TryGetValue(1, out gradeOneSkill))
            {
                if (gradeOneSkill.percentage.Length != 0)
                {
                    return gradeOneSkill.percentage[0] == 1;
                }
            }
        }
        return false;
    }

    public int GetSkillIdByAttribute(string attribute)
    {
        // Returns the first merged skill, in dictionary enumeration order, that has any grade
        // whose attribute text matches exactly; throws when none does.
        foreach (cfg_captain_skill_merge skillMerge in _captainSkillData.Values)
        {
            for (int i = 0, imax = skillMerge.quaData.Count; i < imax; i++)
            {
                if (skillMerge.quaData[i + 1].attribute == attribute)
                {
                    return skillMerge.id;
                }
            }
        }
        throw new KeyNotFoundException("cannot find id by attribute = " + attribute);
    }

    public cfg_buff_to_skill[] GetSkillsByBuffId(int buffId)
    {
        // Returns null when no type 5 skill lists the buff.
        if (_buffToSkillsMap.ContainsKey(buffId))
        {
            return _buffToSkillsMap[buffId];
        }
        return null;
    }

    public cfg_skill_tips GetSkillTipData(int id)
    {
        if (!_captainSkillTipData.ContainsKey(id))
        {
            throw new Exception("can't find skill tip id=" + id);
        }
        return _captainSkillTipData[id];
    }

    public cfg_captain_temporary_card GetTempCaptainData(int id)
    {
        return _tempCaptain[id];
    }

    /// <summary>
    /// True only for known skills of type 3.
    /// </summary>
    public bool IsCaptainSkillUnlockInSample(int sampleQua, int sid)
    {
        if (!_captainSkillData.ContainsKey(sid))
        {
            return false;
        }
        return _captainSkillData[sid].type == 3;
    }

    public Sprite GetCaptainSamplePhoto(int id, int headType = 0)
    {
        // Resolves a temporary card to its captain, then uses that captain's photo.
        return GetCaptainPhoto(GetTempCaptainData(id).captain_id, headType);
    }

    // 唯一舰长调用的接口
    // 检测舰长是否是唯一舰长
    public bool IsUniqueCaptain(int cid)
    {
        // A captain is unique when the ship table has unique data for it.
        var ship = Cfg.Ship.GetUniqueDataByCaptainId(cid);
        return ship != null;
    }

    // 舰长手册是否拥有 某个技能
    // 某些特殊舰长技能说明读取ship表
    public bool IsUniqueSkill(int cid, int sid)
    {
        // Only the ship's main skill counts; its added-value skill returns false here unless the
        // ids match.
        var ship = Cfg.Ship.GetUniqueDataByCaptainId(cid);
        if (ship == null)
        {
            return false;
        }
        return ship.skillId == sid;
    }

    public cfg_captain_ship GetUniqueDataByCaptainId(int cid)
    {
        return Cfg.Ship.GetUniqueDataByCaptainId(cid);
    }

    /// <summary>
    /// 根据补丁返回舰长id
    /// </summary>
    /// <param name="itemid"></param>
    /// <returns></returns>
    public int GetCaptainIdByPatch(int itemid)
    {
        // Linear scan that returns the first captain using the patch item in enumeration order, or
        // -1.
        foreach (KeyValuePair<int, cfg_captain> kv in _captainData)
        {
            if (kv.Value.summons_itemid == itemid)
            {
                return kv.Key;
            }
        }
        return -1;
    }
}
