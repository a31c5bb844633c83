/*
 * Static handlers for clickable links in chat text, each an Action taking the clicked JDText and
 * the link string. The link is split on '|'. GetHyperLinkType reads the first field as an integer
 * code and compares it with ExpansionHyperLinkType, and the later fields carry ids, often joined
 * with '&'. A handler returns silently when the field count or code does not match; otherwise it
 * parses its ids with int.Parse, which throws on non-numeric text. It then either acts at once, or
 * requests data and opens a dialog in the response callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _HyperLinkCallback
{
    /// <summary>
    /// Needs at least five '|' fields, with x in field 3 and y in field 4. Example: "1|a|b|120|45"
    /// enters the world at the planet id converted from (120,45).
    /// </summary>
    public static Action<JDText, string> CoordCallback = (text, url) =>
    {
        var strs = url.Split('|');
        if (strs.Length < 5)
            return;
        if (GetHyperLinkType(url) != ExpansionHyperLinkType.Coord)
            return;
        var x = int.Parse(strs[3]);
        var y = int.Parse(strs[4]);
        var coord = new Vector2(x, y);
        WorldConfig.WorldController.EnterWorld(false, coord.ToPlanetID(), null, false);
    };

    /// <summary>
    /// Expects exactly "2|uid&amp;mid"; fetches the shared ship and opens its preview anchored to
    /// the link text's parent.
    /// </summary>
    public static Action<JDText, string> ShipShareCallback = (text, url) =>
    {
        var strs = url.Split('|');
        if (strs.Length != 2)
            return;
        if (GetHyperLinkType(url) != ExpansionHyperLinkType.ShipShare)
            return;
        var ids = strs[1].Split('&');
        var uid = int.Parse(ids[0]);
        var mid = int.Parse(ids[1]);
        Singleton<ChatInfo>.Instance.GetShareShipInfo(uid, mid, (shipInfo) =>
        {
            var rcTransform = text.transform.parent.GetComponent<RectTransform>();
            // The midpoint of offsetMax and offsetMin is converted to world space by
            // TransformPoint to anchor the popup.
            Vector3 pos = (rcTransform.offsetMax + rcTransform.offsetMin) / 2;
            pos = rcTransform.TransformPoint(pos);
            Direction direction;
            // A popup for the user's own ship opens to the left and up; a popup for anyone else's
            // opens to the right and up.
            if (uid == User.Uid)
            {
                direction = Direction.LeftUp;
            }
            else
            {
                direction = Direction.RightUp;
            }
            DialogManager.Show<_D_ShareShipShow>().Show(shipInfo, pos, direction);
        });
    };

    /// <summary>
    /// Accepts "3|mid" or "3|mid&amp;time"; the second id defaults to 0 when it is absent.
    /// </summary>
    public static Action<JDText, string> BattleLogShareCallback = (text, url) =>
    {
        var strs = url.Split('|');
        if (strs.Length != 2)
            return;
        if (GetHyperLinkType(url) != ExpansionHyperLinkType.BattleLogShare)
            return;
        var ids = strs[1].Split('&');
        var mid = int.Parse(ids[0]);
        var createTimeStr = ids.Length > 1 ? int.Parse(ids[1]) : 0;
        Singleton<MailInfo>.Instance.GetMailDetail(mid, createTimeStr, datain =>
        {
            DialogManager.Show<_D_Top_Email>().OnShowByDetail(datain,false,mid);
        });
    };

    /// <summary>
    /// Same "mid" or "mid&amp;time" shape as battle logs, but fetches the star destroyer mail.
    /// </summary>
    public static Action<JDText, string> StarDestroyerLogShareCallback = (text, url) =>
    {
        var strs = url.Split('|');
        if (strs.Length != 2)
            return;
        if (GetHyperLinkType(url) != ExpansionHyperLinkType.StarDestroyerLogShare)
            return;
        var ids = strs[1].Split('&');
        var mid = int.Parse(ids[0]);
        var createTimeStr = ids.Length > 1 ? int.Parse(ids[1]) : 0;
        Singleton<MailInfo>.Instance.GetStarDestroyerMail(mid, createTimeStr, data =>
        {
            DialogManager.Show<_D_Top_Email>().OnShowStarDestroyer(data);
        });
    };

    /// <summary>
    /// Same shape again, fetching spy mail and showing the scout view.
    /// </summary>
    public static Action<JDText, string> SpyLogShareCallback = (text, url) =>
    {
        var strs = url.Split('|');
        if (strs.Length != 2)
            return;
        if (GetHyperLinkType(url) != ExpansionHyperLinkType.SpyLogShare)
            return;
        var ids = strs[1].Split('&');
        var mid = int.Parse(ids[0]);
        var createTimeStr = ids.Length > 1 ? int.Parse(ids[1]) : 0;
        Singleton<MailInfo>.Instance.GetSpyMailInfo(mid, createTimeStr, data =>
        {
            DialogManager.Show<_D_Top_Email>().OnShowScout(data);
        });
    };

    /// <summary>
    /// Expects "7|name&amp;mid"; the first id is a display name passed through unparsed.
    /// </summary>
    public static Action<JDText, string> FleetShareCallback = (text, url) =>
    {
        var strs = url.Split('|');
        if (strs.Length != 2)
            return;
        if (GetHyperLinkType(url) != ExpansionHyperLinkType.FleetShare)
            return;
        var ids = strs[1].Split('&');
        var name = ids[0];
        var mid = int.Parse(ids[1]);
        Singleton<ChatInfo>.Instance.GetShareFleetInfo(mid, (shipFleetInfo) =>
        {
            for (var i = 0; i < shipFleetInfo.Count; ++i)
            {
                // Reverses seq values below 3 by using 3 - seq, and leaves 3 or more unchanged.
                // Example: [0,1,2,4] becomes [3,2,1,4] and sorts to [1,2,3,4]. List.Sort is
                // unstable, so equal seq values keep no guaranteed order.
                if (shipFleetInfo[i].seq < 3)
                {
                    shipFleetInfo[i].seq = 3 - shipFleetInfo[i].seq;
                }
            }
            shipFleetInfo.Sort((a, b) =>
            {
                return a.seq - b.seq;
            });
            DialogManager.Show<_D_ShareFleetShow>().OnShow(shipFleetInfo, name);
        });
    };

   
  

    /// <summary>
    /// Expects "9|itemid". The result of GetItemReward is discarded, and then the item tip is
    /// shown.
    /// </summary>
    public static Action<JDText, string> BoxReviewCallback = (text, url) =>
    {
        var strs = url.Split('|');
        if (strs.Length != 2)
            return;
        if (GetHyperLinkType(url) != ExpansionHyperLinkType.BoxReview)
            return;
        var itemid = int.Parse(strs[1]);
        Cfg.ItemUse.GetItemReward(itemid);
        ItemHelper.ShowTip(itemid);
    };

    /// <summary>
    /// Needs at least two fields, the second being "uid&amp;roomId&amp;expireTime". The invite is
    /// refused when it is expired by server time, when the activity info is missing, or when the
    /// activity is outside its duration.
    /// </summary>
    public static Action<JDText, string> Act2110ShareCallback = (text, url) =>
    {
        var strs = url.Split('|');
        if (strs.Length < 2)
            return;
        if (GetHyperLinkType(url) != ExpansionHyperLinkType.Act2110JoinRoom)
            return;
        var ids = strs[1].Split('&');
        if (ids.Length < 3)
            return;
        // The link type code 2110 also serves as the activity id for lookups.
        var aid = ExpansionHyperLinkType.Act2110JoinRoom;
        var uid = int.Parse(ids[0]);
        var roomId = int.Parse(ids[1]);
        var expireTime = int.Parse(ids[2]);
        var info = (ActInfo_2110)Singleton<ActivityManager>.Instance.GetActivityInfo(aid);
        if (expireTime <= TimeManager.ServerTimestamp || info == null || !info.IsDuration())
        {
            MessageManager.Show(Lang.Get("邀请已失效"));
            return;
        }
        // When the room is already in the local list, no join is sent: a message says whether it
        // is the user's own room or one already joined, and the view moves to that castle.
        for (int i = 0; i < info.Info.room_list.Count; i ++)
        {
            var room = info.Info.room_list[i];
            if (room.room_id == roomId)
            {
                if (uid == User.Uid)
                {
                    MessageManager.Show(Lang.Get("无法加入自己创建的房间"));
                }
                else
                {
                    MessageManager.Show(Lang.Get("已加入过该房间"));
                }
                WorldConfig.WorldController.EnterWorld(true, room.castle_id, null, true);
                return;
            }
        }
        // Joining requires at least BOSS_ROOM_COST_LITI of item 70089; otherwise a shortage
        // message and the top-up dialog are shown.
        var costLitiNum = Singleton<BagInfo>.Instance.GetItemCount(70089);
        if (costLitiNum < Cfg.Activity2110.BOSS_ROOM_COST_LITI)
        {
            MessageManager.Show(Lang.Get("{0}不足{1}", Cfg.Item.GetItemName(70089), Cfg.Activity2110.BOSS_ROOM_COST_LITI));
            DialogManager.Show<_D_Top_Act2110GetTili>().OnShow();
            return;
        }
        // On success, the activity is checked again because it may have ended during the request.
        // The world then enters the castle, the activity is refreshed, and the boss dialog opens
        // for a unit built from the castle id. The failure callback shows an alert.
        info.JoinInBossRoom(roomId, (data) =>
        {
            var newInfo = (ActInfo_2110)Singleton<ActivityManager>.Instance.GetActivityInfo(aid);
            if (newInfo == null || !newInfo.IsDuration())
            {
                MessageManager.Show(Lang.Get("邀请已失效"));
                return;
            }
            WorldConfig.WorldController.EnterWorld(true, data.castle_id, null, true);
            Singleton<ActivityManager>.Instance.RequestUpdateActivityById(aid, () =>
             {
                 var unitInfo = new P_WorldUnitInfo()
                 {
                     planet_id = data.castle_id,
                     land_type = (int)LandType.Act2110Castle,
                     planet_name = string.Empty,
                     planet_name2 = string.Empty,
                 };
                 unitInfo.InitUnitInfo(0);
                 DialogManager.Show<_D_Top_2110Boss>().OnShow(unitInfo, newInfo.FindRoomInfoByPos(data.castle_id));
             });
        }, () =>
        {
            Alert.Ok(Lang.Get("邀请已失效"));
        });
    };

    /// <summary>
    /// Returns the integer before the first '|', or -1 when it is not numeric. Example: "2110|..."
    /// gives 2110 and "abc|x" gives -1, which matches none of the constants.
    /// </summary>
    public static int GetHyperLinkType(string url)
    {
        var typeStr = url.Split('|')[0];
        if (int.TryParse(typeStr, out var type))
        {
            return type;
        }
        return -1;
    }
}

/// <summary>
/// Codes carried in a link's first field.
/// </summary>
class ExpansionHyperLinkType
{
    public const int Custom = 0;
    public const int Coord = 1;
    public const int ShipShare = 2;
    public const int BattleLogShare = 3;
    public const int SpyLogShare = 4;
    public const int StarDestroyerLogShare = 5;
    public const int FleetShare = 7;
    public const int BabelBattleShare = 8;
    public const int BoxReview = 9;
    public const int Act2110JoinRoom = 2110;
}
