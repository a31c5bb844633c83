using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Captains: the captains' home from its building, the rules of a captain's level and skills.
public class CaptainTests
{
    // Tapping the captains' home in the city opens its entry menu; enter opens _D_CaptainHome with the player's two captains
    // (the stand-in's getCaptainInfo), the free training count, and the free recruit button (a free captain at Lv.1 is not
    // owned yet); the close button leaves it.
    [Fact]
    public void CaptainHomeListsTheCaptainsFromItsBuilding()
    {
        const string Home = "DialogRoot/_D_CaptainHome(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_045/Building_045_0/Building_045_0_0", "wait 1",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_01/BtnEnter", "wait 1",
            $"show {Home}", $"tap {Home}/__BtnClose", "wait 1", "show DialogRoot", "quit"]);
        int shown = output.IndexOf("_D_CaptainHome(Clone)\n  Scroll View");
        Assert.True(shown > 0, output);
        Assert.DoesNotContain("Exception", output);
        var home = output.Substring(shown);
        Assert.Contains("Text_name: \"Reed\"\n          Text_lv: \"Lv.2\"", home);
        Assert.Contains("Text_name: \"Vega\"\n          Text_lv: \"Lv.1\"", home);
        Assert.Contains("Text_leftTrainTime: \"同步训练免费次数：0/3\"", home);
        Assert.Contains("BtnFreeCaptain", home);
        Assert.DoesNotContain("_D_CaptainHome", output.Substring(output.LastIndexOf("DialogRoot")));
    }

    static DataCaptain Captains()
    {
        var data = new DataCaptain();
        data.Init(new Dictionary<int, cfg_captain>
            {
                [1001] = new cfg_captain { id = 1001, upgrade_qua_medal = "10|20", skill_group = "2001,1|5|9;2002,3", skill_qua = "" },
            },
            new Dictionary<int, cfg_captain_story>(),
            new Dictionary<int, cfg_lv_captain_train> { [1] = new cfg_lv_captain_train { lv = 1, exp = 100 }, [2] = new cfg_lv_captain_train { lv = 2, exp = 200 }, [3] = new cfg_lv_captain_train { lv = 3, exp = 300 } },
            new List<cfg_captain_skill>
            {
                new cfg_captain_skill { lv = 1, id = 2001, type = 1, value = "500", attribute = "1", is_percentage = "1" },
                new cfg_captain_skill { lv = 1, id = 2002, type = 1, value = "300", attribute = "2", is_percentage = "1" },
            },
            new Dictionary<int, cfg_skill_tips>(), new Dictionary<int, cfg_captain_temporary_card>());
        return data;
    }

    // A skill unlocks at the first level of its skill_group entry and grows a grade at each later level listed; a skill
    // the captain lacks never unlocks (9999).
    [Theory]
    [InlineData(2001, 1, 1)]
    [InlineData(2001, 4, 1)]
    [InlineData(2001, 5, 2)]
    [InlineData(2001, 12, 3)]
    [InlineData(2002, 2, 0)]
    [InlineData(2002, 3, 1)]
    public void SkillGrade_FollowsTheCaptainsLevel(int skill, int captainLv, int grade)
    {
        var data = Captains();
        Assert.Equal(grade, data.GetSkillQua(1001, skill, captainLv, false));
        Assert.Equal(skill == 2001 ? 1 : 3, data.GetSkillUnlockLv(1001, skill));
        Assert.Equal(9999, data.GetSkillUnlockLv(1001, 2003));
    }

    // A captain's experience falls in the level band of the training rows' running totals (Lv.2 from 100, Lv.3 from 300):
    // the text shows the experience within the band over the band's size.
    [Theory]
    [InlineData(50, "50/100")]
    [InlineData(150, "50/200")]
    public void CaptainLevel_FromExperience(int exp, string shown)
    {
        var text = new GameObject("t").AddComponent<Text>();
        Captains().GetTrainExpPercent(exp, ref text);
        Assert.Equal(shown, text.text);
    }
}
