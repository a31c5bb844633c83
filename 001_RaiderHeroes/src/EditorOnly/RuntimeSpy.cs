/*
 * Scans UI Text components under a given root for non-ASCII content and logs the hierarchy path of
 * each offending label. Init builds a hidden, scene-persistent host object carrying the component,
 * but only on non-mobile builds with logging enabled; otherwise it sets SWITCH to false and
 * creates nothing. CheckText filters each hit through an exact-string whitelist and a
 * grandparent-name check before logging. The scene helpers locate candidate roots in the active
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EditorOnly
{
    public class RuntimeSpy : MonoBehaviour
    {
        [SerializeField]
        private GameObject checkSceneRoot;
        
        [SerializeField]
        private GameObject checkDialogRoot;

        /// <summary>
        /// Host object created by Init, held across scene loads.
        /// </summary>
        static GameObject root;
        public static bool SWITCH;
        
        /// <summary>
        /// Matched against the whole Text string, so a label that contains a whitelisted phrase
        /// plus other characters is still reported.
        /// </summary>
        readonly HashSet<string> whiteList = new HashSet<string>()
        {
            "1.8.6","应朋模式",
            "10","大于",
            "30","小于"
        };
        
        void Awake()
        {
            Debugger.Log($"--------------- RuntimeSpy WHITE COUNT: {whiteList.Count}");
        }
        
        IEnumerator DelayForFrames(Action callback, int frame = 1)
        {
            // Post-decrement compare: frame = 2 yields twice before the callback, while frame = 0
            // or less calls it on the first step without waiting.
            while (frame -- > 0) {
                yield return null;
            }
            callback();
        }

        GameObject GetActiveSceneRoot()
        {
            var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            var rootObjects = scene.GetRootGameObjects();
            return rootObjects[0];
        }

        GameObject FindDialogRoot()
        {
            GameObject ret = null;

            var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            var rootObjects = scene.GetRootGameObjects();
            foreach (var one in rootObjects) {
                // The first root whose name starts with the prefix wins; the method returns null
                // when none matches.
                if (one.name.StartsWith("[GUI]_Dialog")) {
                    ret = one;
                    break;
                }
            }
            return ret;
        }

        void CheckText(GameObject checkRoot)
        {
            var texts = checkRoot.GetComponentsInChildren<Text>();
            foreach (var one in texts) {
                var str = one.text;
                var invalid = false;
                foreach (var chat in str) {
                    // Any char above 127 marks the label, so one accented or CJK character is
                    // enough; pure ASCII labels are never reported.
                    if (chat > 127) {
                        invalid = true;
                        break;
                    }
                }
                if (!invalid) {
                    continue;
                }
                
                if (whiteList.Contains(str)) {
                    continue;
                }
                // 找到2级父节点, 若recttrans webview 则跳过
                var tLevel1 = one.transform.parent;
                // Both parent levels are null-checked so that Text objects near the top of the
                // hierarchy still reach the logging step.
                if (null != tLevel1) {
                    var tLevel2 = tLevel1.parent;
                    if (null != tLevel2) {
                        if (tLevel2.name.Contains("Webview")) {
                            continue;
                        }
                    }
                }

                var fullName = one.transform.GetInHierarchyName();
                Debugger.LogHotfix($"runtime spy: invalid found in:\n{fullName}");
            }
        }

        public static void Init()
        {
            if (Debugger.isMobile || !Debugger.LogEnable) {
                SWITCH = false;
                return;
            }
            root = new GameObject("RuntimeSpyRoot");
            GameObject.DontDestroyOnLoad(root);
            // HideAndDontSave keeps the host out of the hierarchy view and out of saved scenes.
            root.hideFlags = HideFlags.HideAndDontSave;
            root.AddComponent<RuntimeSpy>(); 
        }
    }
}
