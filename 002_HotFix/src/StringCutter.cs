/*
 * Shortens text to a length budget and joins string arrays with a separator. It can also wrap one
 * matching item in color markup. CutText and the MergeToOne methods measure length through
 * GetTextShowLen, which counts characters. A MergeToOne instance keeps one lazily created
 * StringBuilder that Merge, CutMerge and CutMergeForNum each clear before use, so one instance
 * should not serve two calls at once. The static DefaultMergeToOne is a single shared instance.
 */
using System;
using System.Text;
using JetBrains.Annotations;
using UnityEngine;

/// <summary>
/// 字符串截断工具，获得文本显示长度
/// </summary>
[PublicAPI]
public static class StringCutter
{
    public  static string CutText(string fullText, int textLen)
    {
        // Budgets of 3 or less leave no room for text before the three-dot suffix.
        if (textLen <= 3)
        {
            throw new System.ArgumentOutOfRangeException("textLen", "textLen must >3");
        }
        var maxLen = textLen;
        
        var itemTextLen = GetTextShowLen(fullText);
        if (itemTextLen <= maxLen) {
            return fullText;
        }
        // Reached only when the text is longer than the budget. It keeps textLen - 3 characters so
        // the result with "..." is exactly textLen long, e.g. a 12-character text with textLen 10
        // becomes 7 characters plus "...".
        string sub = fullText.Substring(0, textLen - 3);
        return string.Format("{0}...", sub);
    }

    public static int GetTextShowLen(string item) {
        // Counts UTF-16 code units, so every character counts as one regardless of its width on
        // screen.
        return item.Length;
    }

    static MergeToOne _defaultMergeToOne = new MergeToOne();
    public static MergeToOne DefaultMergeToOne => _defaultMergeToOne;

    [PublicAPI]
    public class MergeToOne
    {
        /// <summary>
        /// AddOne wraps an item in ColorHead and ColorEnd only when the compared text equals
        /// CompareKey.
        /// </summary>
        public string CompareKey;

        public string ColorHead;
        public string ColorEnd;

        /// <summary>
        /// 用于生成结果字符串的缓存资源
        /// </summary>
        StringBuilder _sb;

        /// <summary>
        /// Created with room for 256 characters on first use and reused afterwards; each caller
        /// resets Length before building.
        /// </summary>
        protected StringBuilder StringBuilderCache => _sb ?? (_sb = new StringBuilder(256));

        /// <summary>
        /// addString is what gets written and text is what gets compared, so a cut item can still
        /// be colored by its full text.
        /// </summary>
        public virtual void AddOne(StringBuilder sb, string addString, string text)
        {
            if (text == CompareKey) {
                sb.Append(ColorHead);
                sb.Append(addString);
                sb.Append(ColorEnd);
                return;
            }
            sb.Append(addString);
        }

        public string Merge(string[] merges, string sp)
        {
            var sb = StringBuilderCache;
            sb.Length = 0;
            int count = merges.Length;
            for(int i = 0; i < count; i++) {
                var one = merges[i];
                if (i > 0)  sb.Append(sp);
                // Each item is both written and compared, e.g. ["a","b"] with "," gives "a,b", and
                // the item equal to CompareKey is wrapped in color.
                AddOne(sb, one, one);
            }
            return sb.ToString();
        }
    
        /// <summary>
        /// 带文字合计个数为num的截断
        /// </summary>
        public bool CutMergeForNum(string[] merges, string sp, int num, out string ret) {
            var sb = StringBuilderCache;
            sb.Length = 0;
            int count = merges.Length;
            // op is negative only when num is negative. A num of 0 gives an empty string and
            // returns whether any items exist. Items here are appended directly, without AddOne
            // coloring.
            int op = Mathf.Min(count, num);
            if (op < 0) {
                ret = string.Empty;
                return false;
            }
            for (int i = 0; i < op; i++) {
                sb.Append(merges[i]);
                if (i < op - 1) {
                    sb.Append(sp);
                } else if (num < count) {
                    sb.Append("...");
                }
            }
            ret = sb.ToString();

            return count > num;
        }

        /// <summary>
        /// 带文字截断
        /// </summary>
        public int CutMerge(string[] merges, string sp, int textLength, out string ret) {
            var sb = StringBuilderCache;
            sb.Length = 0;
            int totalLength = 0;
            int count = merges.Length;
            var maxLength = textLength;
            for (int i = 0; i < count; i++) {
                var one = merges[i];
                if (i > 0) {
                    sb.Append(sp);
                    // Separators count toward the budget, so a separator alone can use it up and
                    // leave the next item with no room.
                    totalLength += sp.Length;
                }
                var oneTextLength = GetTextShowLen(one);
                if (totalLength + oneTextLength <= maxLength) {
                    AddOne(sb, one, one);
                    totalLength += oneTextLength;
                } else {
                    // This is the remaining budget, and the item is cut to it. For example,
                    // ["ab","cd"] with "," and 4 counts "ab" as 2, "," as 3, then "c" as 4, giving
                    // "ab,c..." and returning 4.
                    var needOneCut = maxLength - totalLength;
                    if (needOneCut >= one.Length) {
                        AddOne(sb, one, one);
                        totalLength += one.Length;
                    } else {
                        if (needOneCut > 0) {
                            var cutOne = one.Substring(0, needOneCut);
                            AddOne(sb, cutOne, one);
                            totalLength += needOneCut;
                        }
                    }
                }
                // Once the budget is reached, the suffix is appended and the remaining items are
                // skipped; the returned count excludes the "...".
                if (totalLength >= maxLength) {
                    sb.Append("...");
                    ret = sb.ToString();
                    return totalLength;
                }
            }
            ret = sb.ToString();
            return totalLength;
        }
    }
}
