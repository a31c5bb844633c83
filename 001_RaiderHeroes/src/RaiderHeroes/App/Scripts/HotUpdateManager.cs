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
        private static HotUpdateManager _instance = new HotUpdateManager();
        /// <summary>
        /// Patches and their list "filelist.txt" are kept here.
        /// </summary>
        private static string HotFixDir => Application.persistentDataPath + "/hotfix/";

        /// <summary>
        /// Downloads the files one after another into the hot-fix folder; onAllFinish gets the
        /// bytes written and the first error, which stops the rest (null when all arrived).
        /// </summary>
        private void DoDownload(string urlRoot, string[] files, int[] sizes, Action<long, string> onAllFinish)
        {
            long done = 0;
            var downloader = new GameObject("Downloader").AddComponent<Downloader>();
            if (files.Length == 0)
            {
                onAllFinish(0, null);
                return;
            }
            downloader.Download(urlRoot, files, sizes, (i, result) =>
            {
                if (result.Error != null)
                {
                    onAllFinish(done, result.Error);
                    return false;
                }
                CreateHotFixFile(files[i], result.Data);
                done += result.Data.Length;
                if (i == files.Length - 1)
                {
                    onAllFinish(done, null);
                }
                return true;
            });
        }

        private static string CreateHotFixFile(string path, byte[] bytes)
        {
            string fullPath = HotFixDir + path;
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fullPath));
            System.IO.File.WriteAllBytes(fullPath, bytes);
            return fullPath;
        }

        /// <summary>
        /// The patches of the new list whose md5 differs from the local list's; mergedList is the
        /// local list with the new entries put over it.
        /// </summary>
        private static List<HotfixMetaInfo> GetUpdateList(string newListData, out string mergedList)
        {
            Dictionary<string, HotfixMetaInfo> merged = GetOldList();
            List<HotfixMetaInfo> updates = new List<HotfixMetaInfo>();
            foreach (HotfixMetaInfo info in HotfixMetaInfo.ToList(newListData))
            {
                if (!merged.TryGetValue(info.Path, out HotfixMetaInfo old) || old.Md5 != info.Md5)
                {
                    updates.Add(info);
                }
                merged[info.Path] = info;
            }
            mergedList = HotfixMetaInfo.ToString(merged);
            return updates;
        }

        private static Dictionary<string, HotfixMetaInfo> GetOldList() => 
            HotfixMetaInfo.ToDictionary(System.IO.File.Exists(HotFixDir + "filelist.txt") ? System.IO.File.ReadAllText(HotFixDir + "filelist.txt") : null);

        /// <summary>
        /// Reads the patch list at data.url, then downloads the changed patches; onUpdateFinish
        /// gets the error (null on success) and whether the update is forced.
        /// </summary>
        public void HotUpdate(P_UpdateData data, Action<string, bool> onUpdateFinish)
        {
            new GameObject("Downloader").AddComponent<Downloader>().Download(data.url + "/filelist.txt", 0, result =>
            {
                if (result.Error != null)
                {
                    onUpdateFinish(result.Error, data.force == 1);
                    return;
                }
                var patches = GetUpdateList(System.Text.Encoding.UTF8.GetString(result.Data), out string mergedList);
                Download(data, patches, mergedList, onUpdateFinish);
            });
        }

        /// <summary>
        /// The merged list is written only after every patch arrived.
        /// </summary>
        private void Download(P_UpdateData data, List<HotfixMetaInfo> patches, string mergedFileList, Action<string, bool> onUpdateFinish)
        {            
            DoDownload(data.url, patches.ConvertAll(p => p.Path).ToArray(), patches.ConvertAll(p => p.Size).ToArray(), (bytes, error) =>
            {
                if (error == null)
                {
                    CreateHotFixFile("filelist.txt", System.Text.Encoding.UTF8.GetBytes(mergedFileList));
                }
                onUpdateFinish(error, data.force == 1);
            });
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
