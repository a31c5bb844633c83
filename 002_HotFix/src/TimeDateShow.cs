/*
 * Builds display strings for activity times and durations. Timestamps become dates through
 * TimeManager.ToServerDateTime. Every format pattern goes through Lang.Get before string.Format
 * fills in the numbers, so the patterns act as localization keys. Durations arrive as seconds and
 * are split into days, hours and minutes.
 */
using System;
using UnityEngine;

/// <summary>
/// 时间日期格式化工具
/// </summary>
public static class TimeDateShow {
    /// <summary>
    /// 拉取服务器时间戳后转成本地时间
    /// 开启时间：2020年7月7日20时开启
    /// </summary>
    public static string GetActivityStartTimeDesc(long startTs) {
        var dateTime = TimeManager.ToServerDateTime(startTs);
        return string.Format(Lang.Get("{0}年{1}月{2}日{3}点{4}分开启"), dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute);
    }

    /// <summary>
    /// 传入时间戳 两端时区在东8,否则这段逻辑需要修正,转化闭合区间
    /// 活动时间 2020年5月12日-2020年5月28日
    /// 活动时间 5月15日0点-6月16日0点
    /// </summary>
    public static string ActTimeFormat(long startts, long endts, bool prefix = true, bool showSec = false) {
        var start = TimeManager.ToServerDateTime(startts);
        var end = TimeManager.ToServerDateTime(endts);

        // A range that crosses a year shows full dates without hours; a range within one year
        // drops the year and shows month, day and hour.
        if (start.Year != end.Year) {
            if (prefix) {
                return string.Format(Lang.Get("活动时间 {0}年{1}月{2}日-{3}年{4}月{5}日"), start.Year, start.Month, start.Day, end.Year, end.Month, end.Day);
            } else {
                return string.Format(Lang.Get("{0}年{1}月{2}日-{3}年{4}月{5}日"), start.Year, start.Month, start.Day, end.Year, end.Month, end.Day);
            }
        } else {
            if (prefix) {
                if (showSec) {
                    // Minutes are passed as arguments 6 and 7, after the six hour-level values, so
                    // the earlier placeholders keep their meaning.
                    return string.Format(Lang.Get("活动时间 {0}月{1}日{2}时{6}分-{3}月{4}日{5}时{7}分"), start.Month, start.Day, start.Hour, end.Month, end.Day, end.Hour,
                        start.Minute, end.Minute);
                }
                return string.Format(Lang.Get("活动时间 {0}月{1}日{2}时-{3}月{4}日{5}时"), start.Month, start.Day, start.Hour, end.Month, end.Day, end.Hour);
            } else {
                if (showSec) {
                    return string.Format(Lang.Get("{0}月{1}日{2}时{6}分-{3}月{4}日{5}时{7}分"), start.Month, start.Day, start.Hour, end.Month, end.Day, end.Hour, start.Minute,
                        end.Minute);
                }
                return string.Format(Lang.Get("{0}月{1}日{2}时-{3}月{4}日{5}时"), start.Month, start.Day, start.Hour, end.Month, end.Day, end.Hour);
            }
        }
    }

    /// <summary>
    /// <para>给一个秒数展示格式 活动倒计时 0天0小时0分0秒</para>
    /// </summary>
    public static string ActivityLeftTime(long leftTime, bool prefix) {
        // TimeSpan normalizes the seconds, e.g. 90061 seconds gives 1 day, 1 hour, 1 minute and 1
        // second.
        var timeSpan = new TimeSpan(0, 0, (int)leftTime);
        if (prefix) {
            return string.Format(Lang.Get("活动倒计时 {0}天{1}小时{2}分{3}秒"), timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }
        return string.Format(Lang.Get("{0}天{1}小时{2}分{3}秒"), timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }

    /// <summary>
    /// 传入秒数 返回使用时间
    /// </summary>
    public static string UseTimeFormat(int time) {
        var minute = time / 60 % 60;
        var hour = time / 3600 % 24;
        // sec holds whole days, not seconds, and leftover seconds are dropped, e.g. 90060 gives 1
        // day, 1 hour and 1 minute.
        var sec = time / 86400;

        // Each branch leaves out the parts that are zero, e.g. 7200 seconds gives only the
        // two-hour form.
        if (sec > 0 && hour > 0 && minute > 0) {
            return string.Format(Lang.Get("{0}天{1}小时{2}分钟"), sec, hour, minute);
        } else if (sec == 0 && hour > 0 && minute > 0) {
            return string.Format(Lang.Get("{0}小时{1}分钟"), hour, minute);
        } else if (sec > 0 && hour > 0 && minute == 0) {
            return string.Format(Lang.Get("{0}天{1}小时"), sec, hour);
        } else if (sec > 0 && hour == 0 && minute > 0) {
            return string.Format(Lang.Get("{0}天{1}分钟"), sec, minute);
        } else if (sec > 0 && hour == 0 && minute == 0) {
            if (sec == 1) {
                // Exactly one day with no hours or minutes is shown as 24 hours instead of one
                // day.
                return string.Format(Lang.Get("{0}小时"), 24);
            }
            return string.Format(Lang.Get("{0}天"), sec);
        } else if (sec == 0 && hour > 0 && minute == 0) {
            return string.Format(Lang.Get("{0}小时"), hour);
        }
        // Reached only when days and hours are both zero, so anything under a minute, including 0,
        // shows as 1 minute.
        minute = Math.Max(1, minute);
        return string.Format(Lang.Get("{0}分钟"), minute);
    }

    /// <summary>
    /// 格式化时间区间
    /// 2月12日 12:00-24:00
    /// 2月12日 12:00-3月13日 13:00
    /// </summary>
    /// <param name="fromTs">开始时间戳</param>
    /// <param name="toTs">结束时间戳</param>
    public static string TimeFromTo(long fromTs, long toTs) {
        var fromDate = TimeManager.ToServerDateTime(fromTs);
        var toDate = TimeManager.ToServerDateTime(toTs);
        // The same calendar day requires both the year and the day of year to match, so a range
        // ending at the next day's midnight takes the other branch.
        if (fromDate.Year == toDate.Year && fromDate.DayOfYear == toDate.DayOfYear) {
            var wholeDateDesc = string.Format(Lang.Get("{0:D2}月{1:D2}日"), fromDate.Month, fromDate.Day);
            // HH gives 24-hour time, e.g. "02月12日 12:00-18:00".
            return string.Format("{0} {1}-{2}", wholeDateDesc, fromDate.ToString("HH:mm"), toDate.ToString("HH:mm"));
        } else {
            return string.Format("{0}-{1}", DateTo_mdHHmm(fromDate), DateTo_mdHHmm(toDate));
        }
    }

    /// <summary>
    /// <para>如 1月21日 13:00</para>
    /// </summary>
    public static string Time_mdHHmm(long ts) {
        return DateTo_mdHHmm(TimeManager.ToServerDateTime(ts));
    }

    public static string DateTo_mdHHmm(DateTime date) {
        // D2 pads to two digits, e.g. February 3 at 9:05 becomes "02月03日 09:05".
        return string.Format(Lang.Get("{0:D2}月{1:D2}日 {2:D2}:{3:D2}"), date.Month, date.Day, date.Hour, date.Minute);
    }
}
