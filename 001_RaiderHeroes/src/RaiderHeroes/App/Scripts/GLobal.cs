namespace RaiderHeroes.App.Scripts
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public partial class GLobal
    {
        private static List<RaycastResult> _raycastResults = new List<RaycastResult>();
        private static readonly StringBuilder _stringBuilder = new StringBuilder();
        /// <summary>
        /// Thresholds 10^9, 10^6 and 10^3.
        /// </summary>
        private const int Billon = 0x3b9aca00;
        private const int Millon = 0xf4240;
        private const int Kilo = 0x3e8;

        /// <summary>
        /// Uses 160 dpi as the baseline, and inputs below 0.5 count as 0.5. E.g. 10 dip at 320 dpi
        /// gives 20 px. A Screen.dpi of 0 gives 0.
        /// </summary>
        public static float DipToPix(float dip) => 
            Math.Max(0.5f, dip) * (((float) Screen.dpi) / 160f);

        /// <summary>
        /// True whenever the EventSystem has a selected object, not only during a touch. Requires
        /// EventSystem.current to be non-null.
        /// </summary>
        public static bool IsTouchOnUI() => 
            (EventSystem.current.currentSelectedGameObject != null);

        /// <summary>
        /// True when the pointer is over UI other than world-space canvases (labels in the world).
        /// </summary>
        public static bool IsTouchOnUI2_avoidWorldUI()
        {
            _raycastResults.Clear();
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = Input.mousePosition }, _raycastResults);
            return _raycastResults.Exists(r => r.gameObject.GetComponentInParent<Canvas>().renderMode != RenderMode.WorldSpace);
        }

        /// <summary>
        /// As TimeFormat, but under an hour only minutes and seconds, e.g. 65 gives "01:05".
        /// </summary>
        public static string TimeFormat2(float ts, bool toDay = false) => 
            ts < 3600 ? TimeFormat(ts).Substring(3) : TimeFormat(ts, toDay);

        /// <summary>
        /// The non-zero units only, e.g. 3660 gives "1h1m" and 0 gives "0s"; hours roll into days
        /// (d) only with toDay.
        /// </summary>
        public static string TimeFormat3(int ts, bool toDay = false)
        {
            int day = toDay ? ts / 86400 : 0;
            int hour = (ts - day * 86400) / 3600;
            _stringBuilder.Clear();
            if (day > 0) _stringBuilder.Append(day).Append('d');
            if (hour > 0) _stringBuilder.Append(hour).Append('h');
            if (ts / 60 % 60 > 0) _stringBuilder.Append(ts / 60 % 60).Append('m');
            if (ts % 60 > 0 || _stringBuilder.Length == 0) _stringBuilder.Append(ts % 60).Append('s');
            return _stringBuilder.ToString();
        }

        /// <summary>
        /// Seconds (the fraction dropped) as "HH:MM:SS", or "HH:MM" without needSec. Hours go past
        /// 24 unless toDay, which puts whole days in front: 93784 gives "1d 02:03:04".
        /// </summary>
        public static string TimeFormat(float ts, bool toDay = false, bool needSec = true)
        {
            int total = (int) ts;
            int day = toDay ? total / 86400 : 0;
            int hour = (total - day * 86400) / 3600;
            string hms = needSec ? $"{hour:00}:{total / 60 % 60:00}:{total % 60:00}" : $"{hour:00}:{total / 60 % 60:00}";
            return day > 0 ? $"{day}d {hms}" : hms;
        }

        /// <summary>
        /// As NumFormat_2 with two decimals, e.g. 1234 gives "1.23K".
        /// </summary>
        public static string NumFormat_3(long num) => 
            Abbreviate(num, 1, 100);

        /// <summary>
        /// Abbreviates from one unit of each step up with one decimal, cut not rounded: 999 stays,
        /// 1000 gives "1K", 1250 gives "1.2K", 1500000 gives "1.5M".
        /// </summary>
        public static string NumFormat_2(long num) => 
            Abbreviate(num, 1, 10);

        /// <summary>
        /// Abbreviates only from ten units of each step up, whole units cut: 9999 stays, 12345
        /// gives "12K", 15000000 gives "15M". Negative numbers stay as they are.
        /// </summary>
        public static string NumFormat(long num) => 
            Abbreviate(num, 10, 1);

        /// <summary>
        /// Resource amounts: millions and billions with one decimal, e.g. 20000000 gives "20M";
        /// below a million the number stays.
        /// </summary>
        public static string NumFormatRes(long num) => 
            (num < Millon) ? num.ToString() : Abbreviate(num, 1, 10);

        /// <summary>
        /// num in B, M or K once it reaches from of that unit, its fraction cut to 1/scale.
        /// </summary>
        private static string Abbreviate(long num, int from, int scale)
        {
            if (num >= from * (long) Billon) return Cut(num, Billon, scale) + "B";
            if (num >= from * Millon) return Cut(num, Millon, scale) + "M";
            if (num >= from * Kilo) return Cut(num, Kilo, scale) + "K";
            return num.ToString();
        }

        private static string Cut(long num, int unit, int scale) => 
            (Math.Floor(num * scale / (double) unit) / scale).ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// The parts between marks; an empty or null string gives none.
        /// </summary>
        public static string[] ParseWithMark(string str, char mark) => 
            string.IsNullOrEmpty(str) ? new string[0] : str.Split(mark);

        /// <summary>
        /// Split at mark1, then each part at mark2: "1|2,3|4" with ',' and '|' gives
        /// [["1","2"],["3","4"]].
        /// </summary>
        public static string[][] ParseWithMarks(string str, char mark1, char mark2) => 
            Array.ConvertAll(ParseWithMark(str, mark1), part => part.Split(mark2));

        /// <summary>
        /// Player ship ids are the eight-digit ids 10000000 to 99999999 (as the ship table's player ships).
        /// </summary>
        public static bool IsShip(int id) => 
            id >= 10000000 && id <= 99999999;

        /// <summary>
        /// t = sqrt(2d / a) from rest under constant acceleration, e.g. d 8 and a 4 give 2. An acc
        /// of 0 gives infinity.
        /// </summary>
        public static float GetMoveTimeSqr(float distance, float acc) => 
            ((float) Math.Sqrt((double) (2f * (distance / acc))));

        public static void DeleteDir(string path)
        {
            // No-op for a missing directory; otherwise deletes recursively.
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        public static void CopyDir(string from, string to)
        {
            DirectoryInfo dir = new DirectoryInfo(from);
            DoCopyDir(dir, to);
        }

        private static void DoCopyDir(DirectoryInfo fromDir, string toPath)
        {            
            Directory.CreateDirectory(toPath);
            foreach (FileInfo file in fromDir.GetFiles())
            {
                file.CopyTo(Path.Combine(toPath, file.Name), true);
            }
            foreach (DirectoryInfo dir in fromDir.GetDirectories())
            {
                DoCopyDir(dir, Path.Combine(toPath, dir.Name));
            }
        }

        /// <summary>
        /// A missing file throws when mustHave, else gives null.
        /// </summary>
        public static byte[] LoadFileFromStreamingAssets(string fileName, bool mustHave = true)
        {
            string path = Path.Combine(Application.streamingAssetsPath, fileName);
            if (!File.Exists(path))
            {
                return mustHave ? throw new FileNotFoundException(path) : null;
            }
            return File.ReadAllBytes(path);
        }

        public static string LoadFileTextFromStreamingAssets(string fileName, bool mustHave = true)
        {
            byte[] bytes = LoadFileFromStreamingAssets(fileName, mustHave);
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Reads "6.99" whatever the culture; text that is no number gives 0.
        /// </summary>
        public static float ParseFloat(string str) => 
            float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f;
    }
}
