namespace RaiderHeroes.App.Scripts
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class GLobal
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

        public static bool IsTouchOnUI2_avoidWorldUI() => 
            false;

        public static string TimeFormat2(float ts, bool toDay = false) => 
            null;

        public static string TimeFormat3(int ts, bool toDay = false) => 
            null;

        public static string TimeFormat(float ts, bool toDay = false, bool needSec = true) => 
            null;

        public static string NumFormat_3(long num) => 
            null;

        public static string NumFormat_2(long num) => 
            null;

        public static string NumFormat(long num) => 
            null;

        public static string NumFormatRes(long num) => 
            null;
        public static string[] ParseWithMark(string str, char mark) => 
            null;

        public static string[][] ParseWithMarks(string str, char mark1, char mark2) => 
            null;

        public static bool IsShip(int id) => 
            false;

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
        }

        public static byte[] LoadFileFromStreamingAssets(string fileName, bool mustHave = true) => 
            null;

        public static string LoadFileTextFromStreamingAssets(string fileName, bool mustHave = true) => 
            null;

        public static float ParseFloat(string str) => 
            0f;
    }
}
