namespace RaiderHeroes.App.Scripts
{
    using Protocols;
    using System;
    using System.Collections.Generic;
    using System.Net.Sockets;
    using UnityEngine;

    /// <summary>
    /// Fetches hot-fix patches listed by the server and merges them with the local patch list.
    /// </summary>
    public class HotUpdateManager
    {
        private static HotUpdateManager _instance;

        private void DoDownload(string urlRoot, string[] files, int[] sizes, Action<long, string> onAllFinish)
        {

        }

        private static string CreateHotFixFile(string path, byte[] bytes) => 
            null;

        private static List<HotfixMetaInfo> GetUpdateList(string newListData, out string mergedList)
        {
            mergedList = null;
            return null;
        }

        private static Dictionary<string, HotfixMetaInfo> GetOldList() => 
            null;

        public void HotUpdate(P_UpdateData data, Action<string, bool> onUpdateFinish)
        {
            
        }

        private void Download(P_UpdateData data, List<HotfixMetaInfo> patches, string mergedFileList, Action<string, bool> onUpdateFinish)
        {            
        }
        

        public static HotUpdateManager Instance
        {
            get
            {
                return _instance;
            }
        }
    }
}
