/*
 * Static helpers for the game's text data and display strings. The parsers turn comma-and-pipe
 * item strings such as "id|count,id|count" into item arrays, and the ToItemStr methods write the
 * same shape back. The formatting methods turn seconds, timestamps and large numbers into
 * localized or abbreviated text. Decimal strings are read digit by digit rather than through
 * float.Parse. Mutable state is limited to the shared startTime field, which each
 * GetActivityStartTimeDesc call overwrites, and the platform result cached by IsNorvefen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GlobalUtils
{
    private static DateTime startTime;
    private const string no_breaking_space = "\u00A0";

    /// <summary>
    /// The two arrays are index-aligned, so slot i in each holds digit i. ReplaceFullWidthNumber
    /// relies on this to map each full-width digit to its ASCII form.
    /// </summary>
    private static readonly char[] fullWidthNums = new char[]{'０','１','２','３','４','５','６','７','８','９'};
    private static readonly char[] halfWidthNums = new char[]{'0','1','2','3','4','5','6','7','8','9'};
    /// <summary>
    /// Billon, Millon and Kilo are the group sizes used by NegaNumFormat and NumFormatPower. Ten
    /// times Billon overflows int, so that product has to be taken in long.
    /// </summary>
    private const int Billon  = 1000000000;//10亿

    private const int Millon  = 1000000;//100万

    private const int Kilo    = 1000;//1000

    /// <summary>
    /// Extension form of string.Format, so "{0}/{1}".Fmt(3, 5) gives "3/5".
    /// </summary>
    public static string Fmt(this string format, params object[] args)
    {
        return string.Format(format, args);
    }

    /// <summary>
    /// Parses "id|count[|extra[|extra2]]" entries separated by commas. For example,
    /// "1001|5,2002|2|7" returns two items, the second with extra 7. Null or empty input gives an
    /// empty array, and any non-numeric field makes Convert.ToInt32 throw.
    /// </summary>
    public static P_Item[] ParseItem(this string items)
    {
        if (string.IsNullOrEmpty(items))
        {
            return new P_Item[] { };
        }

        string[] ar = items.Split(',');
        P_Item[] itemsAR = new P_Item[ar.Length];
        for (int i = 0; i < ar.Length; i++)
        {
            string[] item_ar = ar[i].Split('|');
            int itemid = Convert.ToInt32(item_ar[0]);
            // For ids that DataItem.IsBuff accepts, the count is forced to 1 and the second field
            // is never read, so such an entry may be just "id".
            int itemCount = DataItem.IsBuff(itemid) ? 1 : Convert.ToInt32(item_ar[1]);
            itemsAR[i] = new P_Item { id = itemid, count = itemCount};
            if (item_ar.Length >= 3)
            {
                itemsAR[i].extra = Convert.ToInt32(item_ar[2]);
            }
            if (item_ar.Length >= 4)
            {
                itemsAR[i].extra2 = Convert.ToInt32(item_ar[3]);
            }
        }
        return itemsAR;
    }

    /// <summary>
    /// Every entry must carry at least id, count and rate, as in "5|10|30". Null or empty input
    /// throws here rather than returning an empty array.
    /// </summary>
    public static P_Item2[] ParseItem2(string items)
    {
        string[] ar = items.Split(',');
        P_Item2[] itemsAR = new P_Item2[ar.Length];
        for (int i = 0; i < ar.Length; i++)
        {
            string[] item_ar = ar[i].Split('|');
            itemsAR[i] = new P_Item2();
            itemsAR[i].id = Convert.ToInt32(item_ar[0]);
            itemsAR[i].count = Convert.ToInt32(item_ar[1]);
            itemsAR[i].rate = Convert.ToInt32(item_ar[2]);
        }

        return itemsAR;
    }

    /// <summary>
    /// Reads the same "id|count" pairs as ParseItem, but into P_Item3 with no buff rule; any fields
    /// past the second are ignored.
    /// </summary>
    public static P_Item3[] ParseItem3(this string items)
    {
        if (string.IsNullOrEmpty(items))
        {
            return new P_Item3[]{};
        }

        string[] ar = items.Split(',');
        P_Item3[] itemsAR = new P_Item3[ar.Length];
        for (int i = 0; i < ar.Length; i++)
        {
            string[] item_ar = ar[i].Split('|');
            itemsAR[i] = new P_Item3{itemid= Convert.ToInt32(item_ar[0]),count = Convert.ToInt32(item_ar[1])};
        }
        return itemsAR;
    }

    /// <summary>
    /// A tolerant form of ParseItem2: empty input gives an empty array, and a missing third field
    /// sets rate to -1. So "7|2" yields rate -1, while "7|2|50" yields 50.
    /// </summary>
    public static P_Item2[] ParseItem4(string items)
    {
        if (string.IsNullOrEmpty(items))
        {
            return new P_Item2[] { };
        }

        string[] ar = items.Split(',');
        P_Item2[] itemsAR = new P_Item2[ar.Length];
        for (int i = 0; i < ar.Length; i++)
        {
            string[] item_ar = ar[i].Split('|');
            itemsAR[i] = new P_Item2();
            itemsAR[i].id = Convert.ToInt32(item_ar[0]);
            itemsAR[i].count = Convert.ToInt32(item_ar[1]);
            if (item_ar.Length >= 3)
            {
                itemsAR[i].rate = Convert.ToInt32(item_ar[2]);
            }
            else
            {
                itemsAR[i].rate = -1;
            }
        }

        return itemsAR;
    }

    /// <summary>
    /// Counts are read as long, so values above int.MaxValue are kept. Buff ids get count 1, as in
    /// ParseItem.
    /// </summary>
    public static P_Item6[] ParseItem6(string items)
    {
        if (string.IsNullOrEmpty(items))
        {
            return new P_Item6[] { };
        }

        string[] ar = items.Split(',');
        P_Item6[] itemsAR = new P_Item6[ar.Length];
        for (int i = 0; i < ar.Length; i++)
        {
            string[] item_ar = ar[i].Split('|');
            int id = Convert.ToInt32(item_ar[0]);
            itemsAR[i] = new P_Item6();
            itemsAR[i].id = id;
            itemsAR[i].count = DataItem.IsBuff(id) ? 1 : long.Parse(item_ar[1]);
        }

        return itemsAR;
    }

    /// <summary>
    /// Writes only id and count as "id|count" joined by commas, so a round trip through ParseItem
    /// loses extra and extra2. Null or empty input gives an empty string.
    /// </summary>
    public static string ToItemStr(IEnumerable<P_Item> items)
    {
        if (items == null)
        {
            return string.Empty;
        } 
        
        string str = string.Empty;
        foreach (var item in items)
        {
            if (!string.IsNullOrEmpty(str))
            {
                str += ",";    
            }
            str += item.id + "|" + item.count;
        }
        return str;
    }

    /// <summary>
    /// Gives the same output as ToItemStr. This overload and the P_Item3 overload share the name
    /// ToItemStr3 and are chosen by argument type.
    /// </summary>
    public static string ToItemStr3(IEnumerable<P_Item> items)
    {
        if (items == null)
        {
            return string.Empty;
        } 
        
        string str = string.Empty;
        foreach (var item in items)
        {
            if (!string.IsNullOrEmpty(str))
            {
                str += ",";    
            }
            str += item.id + "|" + item.count;
        }
        return str;
    }

    /// <summary>
    /// Rate is not written. As a result, ParseItem2 throws on the result, while ParseItem4 reads it
    /// back with rate -1.
    /// </summary>
    public static string ToItemStr2(IEnumerable<P_Item2> items)
    {
        if (items == null)
        {
            return string.Empty;
        } 
        
        string str = string.Empty;
        foreach (var item in items)
        {
            if (!string.IsNullOrEmpty(str))
            {
                str += ",";    
            }
            str += item.id + "|" + item.count;
        }
        return str;
    }

    public static string ToItemStr3(IEnumerable<P_Item3> items)
    {
        if (items == null)
        {
            return string.Empty;
        } 
        
        string str = string.Empty;
        foreach (var item in items)
        {
            if (!string.IsNullOrEmpty(str))
            {
                str += ",";    
            }
            str += item.itemid + "|" + item.count;
        }
        return str;
    }

    /// <summary>
    /// Converts a server timestamp through TimeManager.ToServerDateTime and fills year, month, day,
    /// hour and minute into a localized template. The converted time is also left in the static
    /// startTime field.
    /// </summary>
    public static string GetActivityStartTimeDesc(long startTs)
    {
        startTime = TimeManager.ToServerDateTime(startTs);
        return string.Format(Lang.Get("{0}年{1}月{2}日{3}点{4}分开启"), startTime.Year, startTime.Month, startTime.Day, 
            startTime.Hour, startTime.Minute);
    }

    public static string ActTimeFormat(long startts, long endts, bool prefix = true, bool showSec = false)
    {
        return TimeDateShow.ActTimeFormat(startts, endts, prefix, showSec);
    }

    /// <summary>
    /// 显示剩余多少时间(例如活动剩余多少时间还结束)
    /// </summary>
    public static string ActivityLeftTime(long leftTime, bool prefix)
    {
        // leftTime counts seconds and is split into days, hours, minutes and seconds, so 90061
        // gives 1, 1, 1 and 1.
        TimeSpan span = new TimeSpan(0, 0, (int)leftTime);
        if (prefix)
        {
            return string.Format(Lang.Get("活动倒计时 {0}天{1}小时{2}分{3}秒"), span.Days, span.Hours,
                span.Minutes, span.Seconds);    
        }
        return string.Format(Lang.Get("{0}天{1}小时{2}分{3}秒"), span.Days, span.Hours,
            span.Minutes, span.Seconds);
    }

    /// <summary>
    /// 将月格式化进行补0
    /// </summary>
    public static string MonthNumFormat(int month)
    {
        // Pads single digits only: 7 gives "07", while 12 stays "12".
        if (month < 10)
        {
            return "0" + month.ToString();    
        }
        return month.ToString();
    }

    /// <summary>
    /// time is in seconds; seconds are dropped and only the non-zero parts are shown. For 90060 the
    /// parts are day 1, hour 1 and minute 1, so all three appear, while 7200 gives just 2 hours.
    /// </summary>
    public static string UseTimeFormat(int time)
    {
        int minute = time / 60 % 60;
        int hour = time / 3600 % 24;
        int day = time / (3600 * 24);
        if (day > 0 && hour > 0 && minute > 0)
        {
            return string.Format(Lang.Get("{0}天{1}小时{2}分钟"), day, hour, minute);    
        }
        if (day == 0 && hour > 0 && minute > 0)
        {
            return string.Format(Lang.Get("{0}小时{1}分钟"), hour, minute);    
        }
        if (day > 0 && hour > 0 && minute == 0)
        {
            return string.Format(Lang.Get("{0}天{1}小时"), day, hour);    
        }
        if (day > 0 && hour == 0 && minute > 0)
        {
            return string.Format(Lang.Get("{0}天{1}分钟"), day, minute);    
        } 
        if (day > 0 && hour == 0 && minute == 0)
        {
            // Exactly one day with no hours or minutes, such as 86400, is shown as 24 hours rather
            // than as 1 day.
            if (day == 1)
            {
                return String.Format(Lang.Get("{0}小时"), 24);    
            }
            return string.Format(Lang.Get("{0}天"), day);    
        }
        if (day == 0 && hour > 0 && minute == 0)
        {
            return string.Format(Lang.Get("{0}小时"), hour);    
        }
        //少于一分钟
        minute = Math.Max(1, minute);
        // Reached when day and hour are both 0. The clamp above shows anything under 60 seconds,
        // including 0, as 1 minute.
        return string.Format(Lang.Get("{0}分钟"), minute);
    }

    /// <summary>
    /// Abbreviates only from ten units of a suffix upward, and truncates: 12345 gives "12K", 9999
    /// stays "9999", and 15678901 gives "15M". The sign is removed first and put back at the end,
    /// so -12345 gives "-12K".
    /// </summary>
    public static string NegaNumFormat(long num)
    {
        var neg = num < 0;
        if (neg)
        {
            num = -num;
        }
        
        string result = "";
        // The 10L keeps the product in long, since 10 times 1,000,000,000 exceeds int.MaxValue.
        if (num >= 10L * Billon)
        {
            result = String.Format("{0}B", num/Billon);
        }
        else if (num >= 10 * Millon)
        {
            result = String.Format("{0}M", num/Millon);
        }
        else if (num >= 10 * Kilo)
        {
            result = String.Format("{0}K", num/Kilo);
        }
        else
        {
            result = num.ToString();
        }
        if (neg)
        {
            result = "-" + result;
        }
        return result;
    }

    public static string SolveLine(string text)
    {
        // For Chinese locales every ordinary space becomes U+00A0, a no-break space, so text
        // layout will not wrap a line at those spaces. Other languages are returned unchanged.
        if (IsChineseLang())
        {
            text = text.Replace(" ", no_breaking_space);
        }

        return text;
    }

    public static bool IsChineseLang()
    {
        // Matches any language-area code starting with "zh-", so all Chinese variants count.
        return LangManager.GetLangAndArea().StartsWith("zh-");
    }

    public static string BlockColor(string str)
    {
        // Swaps the ASCII angle brackets of color tags for full-width look-alikes, so the text
        // shows as written instead of being read as rich-text color markup.
        str = str.Replace("<Color=", "＜Color=");
        str = str.Replace("</Color>", "＜/Color＞");
        return str;
    }

    public static string ReplaceFullWidthNumber(string str)
    {
        // Null or empty input is returned as is. Otherwise each full-width digit is replaced by
        // its ASCII digit, so full-width one-two-three becomes "123".
        if (string.IsNullOrEmpty(str))
        {
            return str;
        }

        for (int i = 0; i < fullWidthNums.Length; i++)
        {
            str = str.Replace(fullWidthNums[i], halfWidthNums[i]);
        }

        return str;
    }

    public static bool GetIsOversea()
    {
        return PlatformWrap.IsOversea();
    }

    public static bool OpenVoiceFun()
    {
        // Voice features are on only when the platform is not overseas, the inverse of
        // GetIsOversea.
        return (!PlatformWrap.IsOversea());
    }

    /// <summary>
    /// Inserts thousands separators, with each lower group zero-padded by the "000" format, so
    /// 1002003 gives "1,002,003". Values below 1000, and any negative value, fall through to plain
    /// ToString.
    /// </summary>
    public static string NumFormatPower(long num)
    {
        string result = "";

        if (num >= Billon)
        {
            result = String.Format("{0},{1:000},{2:000},{3:000}", 
                num / Billon, 
                (num % Billon) / Millon, 
                (num % Billon) % Millon / Kilo,
                (num % Billon) % Millon % Kilo);
        }
        else if (num >= Millon)
        {
            result = String.Format("{0},{1:000},{2:000}", 
                num / Millon, 
                (num % Millon) / Kilo, 
                (num % Millon) % Kilo);
        }
        else if (num >= Kilo)
        {
            result = String.Format("{0},{1:000}", 
                num / Kilo, 
                (num % Kilo));
        }
        else
        {
            result = num.ToString();
        }
        return result;
    }

    /// <summary>
    /// 是否是台湾平台
    /// </summary>
    private static int _isNorvefen;
    /// <summary>
    /// The result is cached in _isNorvefen: 0 not yet checked, 1 true, 2 false, so the platform name
    /// is read only once.
    /// </summary>
    public static bool IsNorvefen()
    {
        // The cached value is never cleared, so later changes to the platform name are not picked
        // up.
        switch (_isNorvefen)
        {
            case 0:
                string platformName = PlatformWrap.GetPlatformName();
                bool result = platformName.EndsWith("norvefen") || platformName.StartsWith("appstore_tw");
                _isNorvefen = result ? 1 : 2;
                return result;
            case 1:
                return true;
        }
        return false;
    }

    /// <summary>
    /// float是否有unity问题，把字符串改用java 算法了:a.bc
    /// </summary>
    public static float ParseFloat(string str)
    {
        // Builds the value from its integer and fraction parts. "-2.05f" loses its sign and
        // trailing f, gives 2 + 5 / 10^2 = 2.05, and is then negated to -2.05. Strings without a
        // '.' go straight to Convert.ToInt32, so "3" gives 3 but "3f" throws.
        if (string.IsNullOrEmpty(str))
        {
            return 0f;
        }
        
        if (str.IndexOf('.') == -1)
            return Convert.ToInt32(str);

        try
        {
            float result = 0f;
            var positive = true;
            if (str[0] == '+' || str[0] == '-')
            {
                positive = (str[0] == '+');
                str = str.Remove(0, 1);
            }
            var index = str.IndexOf('.');
            var intPart = str.Substring(0, index);
            var fracPart = str.Substring(index + 1, str.Length - index - 1).TrimEnd('f');
            // Dividing by the fraction's digit count keeps leading zeros meaningful: "05" is read
            // as 5 / 100, not 5 / 10. Mathf.Pow returns float, so the division is done in float.
            result = Convert.ToInt32(intPart) + Convert.ToInt32(fracPart) / Mathf.Pow(10, fracPart.Length);
            if (!positive)
                result *= -1;
            return result;
        }
        catch (Exception ex)
        {
            // The wrapped message shows str after any sign was stripped, with the original error
            // kept as the inner exception.
            throw new Exception(string.Format("Input string [{0}] was not in a correct format.", str), ex);
        }
    }

    public static float ParsePriceNum(string str)
    {
        // Strips leading and trailing non-digits such as currency symbols, then accepts either '.'
        // or ',' as the decimal mark. "$1,234.56" becomes "1,234.56", the comma is dropped as
        // grouping, and 1234 + 56/100 gives 1234.56. "12,50 €" becomes "12,50" and gives 12.5.
        if (string.IsNullOrEmpty(str))
        {
            return 0f;
        }

        for (int i = 0; i < str.Length; i++)
        {
            int digit;
            if (int.TryParse(str[i].ToString(), out digit))
            {
                str = str.Substring(i, str.Length - i);
                break;
            }
        }

        for (int i = str.Length - 1; i >= 0; i--)
        {
            int digit;
            if (int.TryParse(str[i].ToString(), out digit))
            {
                str = str.Substring(0, i + 1);
                break;
            }
        }

        // With neither separator left, the text is read as a plain integer, so "USD 100" gives
        // 100.
        if (str.IndexOf('.') == -1 && str.IndexOf(',') == -1)
            return Convert.ToInt32(str);

        try
        {
            float result = 0f;
            var positive = true;
            if (str[0] == '+' || str[0] == '-')
            {
                positive = (str[0] == '+');
                str = str.Remove(0, 1);
            }

            int index;
            // When a '.' is present, commas are treated as grouping and removed. Otherwise spaces
            // are removed and the comma is the decimal mark, so "1 234,5" gives 1234.5.
            if (str.Contains("."))
            {
                str = str.Replace(",", "");
                index = str.IndexOf('.');
            }
            else
            {
                str = str.Replace(" ", "");
                index = str.IndexOf(',');
            }

            var intPart = str.Substring(0, index);
            var fracPart = str.Substring(index + 1, str.Length - index - 1).TrimEnd('f');
            result = Convert.ToInt32(intPart) + Convert.ToInt32(fracPart) / Mathf.Pow(10, fracPart.Length);
            if (!positive)
                result *= -1;
            return result;
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Input string [{0}] was not in a correct format.", str), ex);
        }
    }

    /// <summary>
    /// 根据字符串返回int List，字符串格式为 1,2,3
    /// </summary>
    public static List<int> GetIntsFormStr(string str,List<int> list = null)
    {
        // Appends to the given list without clearing it, so passing {9} with "1,2" gives {9, 1,
        // 2}. Null or empty input returns a new empty list and leaves a passed list untouched.
        // Each entry goes through int.Parse, so "1,,2" throws.
        if (string.IsNullOrEmpty(str))
        {
            return new List<int>(0);
        }

        if (list == null)
        {
            list = new List<int>();
        }

        var strs = str.Split(',');
        for (int i = 0, n = strs.Length; i < n; i++)
        {
            list.Add(int.Parse(strs[i]));
        }

        return list;
    }

    public static List<int> _blockFunction = new List<int>();
    public static List<int> _blockHelp = new List<int>();
    public static List<int> _blockTech = new List<int>();
}
