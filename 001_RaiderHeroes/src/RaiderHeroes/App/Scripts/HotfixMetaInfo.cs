/*
 * Reads and writes patch lists whose lines have the form size|path md5. Parse turns the text into
 * entries for ToList, or for ToDictionary keyed by path, and the ToString overloads write entries
 * back one per line. Parse splits on line breaks, drops empty and malformed lines, and hands each
 * entry to a callback. Both ToString overloads reuse one static StringBuilder, so they must not
 * run on several threads at once.
 */
namespace RaiderHeroes.App.Scripts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Text;

    public class HotfixMetaInfo
    {
        private static readonly StringBuilder _sb = new StringBuilder();

        public static string ToString(List<HotfixMetaInfo> list)
        {
            _sb.Clear();
            foreach (HotfixMetaInfo info in list)
            {
                // A null entry writes an empty line, which Parse later drops.
                _sb.AppendLine(info != null ? info.ToString() : null);
            }
            return _sb.ToString();
        }

        public static string ToString(Dictionary<string, HotfixMetaInfo> list)
        {
            _sb.Clear();
            foreach (KeyValuePair<string, HotfixMetaInfo> pair in list)
            {
                _sb.AppendLine(pair.Value != null ? pair.Value.ToString() : null);
            }
            return _sb.ToString();
        }

        public static Dictionary<string, HotfixMetaInfo> ToDictionary(string s)
        {
            Dictionary<string, HotfixMetaInfo> result = new Dictionary<string, HotfixMetaInfo>();
            Parse(s, delegate (HotfixMetaInfo info) {
                // Add throws when a path appears twice, so the text must not repeat a path.
                result.Add(info.Path, info);
            });
            return result;
        }

        public static List<HotfixMetaInfo> ToList(string s)
        {
            List<HotfixMetaInfo> result = new List<HotfixMetaInfo>();
            Parse(s, delegate (HotfixMetaInfo info) {
                result.Add(info);
            });
            return result;
        }

        private static void Parse(string s, Action<HotfixMetaInfo> callback)
        {
            if (string.IsNullOrEmpty(s))
            {
                return;
            }
            string[] lines = s.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                int sizeEnd = line.IndexOf('|');
                // The md5 starts after the last space, so a path may contain spaces: "12|a b.png
                // f00" gives size 12, path "a b.png", md5 "f00".
                int md5Start = line.LastIndexOf(' ');
                // A line with no '|', or whose last space is not after the '|', is skipped.
                if ((sizeEnd < 0) || (md5Start <= sizeEnd))
                {
                    continue;
                }
                int size;
                // A size that is not a number leaves size at 0, and the entry is still kept.
                int.TryParse(line.Substring(0, sizeEnd), out size);
                HotfixMetaInfo info = new HotfixMetaInfo();
                info.Size = size;
                info.Path = line.Substring(sizeEnd + 1, md5Start - sizeEnd - 1);
                info.Md5 = line.Substring(md5Start + 1);
                callback(info);
            }
        }

        public override string ToString()
        {
            return string.Concat(this.Size, "|", this.Path, " ", this.Md5);
        }

        public string Path { get; private set; }

        public string Md5 { get; private set; }

        public int Size { get; private set; }
    }
}
