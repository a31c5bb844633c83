/*
 * Static source for scrolling announcements. Init subscribes to chat and push events, and each
 * handler turns qualifying chat messages or prison pushes into text for Append. On first use,
 * Append builds a persistent camera-and-canvas root. It then shows the message at once through
 * _BroadcastMessage, or queues it in _sysMsgList when it is a system message (uid 0) and another
 * message is still on screen. OnMsgComplete runs when a message finishes or is closed; it clears
 * _isShowing and shows the next queued message. Destory removes the root and the listeners and
 * empties the queue.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 走马灯消息源
/// 每个消息的唯一接口是 Append
/// </summary>
public static class BroadcastManager
{
    private const int ChannelBroadcast = 100;

    /// <summary>
    /// Null until the first Append, which builds the root and the _script that wraps its prefab.
    /// </summary>
    private static Transform _boradcastRoot;
    private static _BroadcastMessage _script;
    /// <summary>
    /// True from DoShow until OnMsgComplete. Append checks it to decide whether a system message
    /// must wait.
    /// </summary>
    private static bool _isShowing = false;

    private static readonly List<string> _sysMsgList = new List<string>();

    public static void Init()
    {
        _isShowing = false;
        //Observe world boardcast
        EventCenter.Instance.Chat.AddListener(OnRecvWorldMsg);

        //Observe prison message
        EventCenter.Instance.Push.AddListener(ShowPrison);
    }

    private static void OnRecvWorldMsg(P_Chat data)
    {
        // Filtering runs before any side effect, so a dropped message also skips the item update
        // below.
        if (!ShowInBroadcast(data)) return;

        // For the local user's own successful message on the broadcast channel, this deducts one
        // of item 14001 locally.
        if (data.channel == ChannelBroadcast && data.success != 0 && data.uid == User.Uid)
        {
            Uinfo.Instance.AddItem(14001, -1, false);
        }

        string category;
        // A uid of 0 marks text that is shown as is. Player messages get league, level and name
        // prepended.
        if (data.uid != 0)
        {
            // For mtype 10000, a fixed placeholder string replaces the message body.
            if (data.mtype == 10000)
            {
                category = string.Format(Lang.Get("{0} Lv.{1} {2}: {3}"), data.league_name, data.ulevel, data.uname, "[语音消息]");
            }
            else
            {
                category = string.Format(Lang.Get("{0} Lv.{1} {2}: {3}"), data.league_name, data.ulevel, data.uname, data.msg);
            }
        }
        else
        {
            category = data.msg;
        }


        Append(data.uid, category);
    }

    static void ShowPrison(int opcode, string data)
    {
        if (opcode == 2112)
        {
            //关押变化
            P_CaptPrisonChange msg = JsonMapper.ToObject<P_CaptPrisonChange>(data);
            // The early return is required because the building name below reads info[0].
            if (msg.list.Count == 0)
            {
                return;
            }
            var info = msg.list;
            // The building name comes from the first entry only and is reused for every captain in
            // the list.
            string buidingName = GameText.GetBaseName(Cfg.Building.GetBaseTypeByPos(info[0].building_pos));
            for (int i = 0; i < info.Count; i++)
            {
                string captName = string.Format(Lang.Get("舰长{0}"), Cfg.Captain.GetCaptainName(info[i].captain_id));
                string notice = string.Empty;
                // Only statuses 3 and 4 produce a notice. Each produces one notice per captain,
                // and any other status adds nothing.
                if (msg.status == 3)
                {
                    notice = string.Format(Lang.Get("您在{0}关押的{1}已被处决。"), buidingName, captName);
                    Append(0,notice);
                }
                else if(msg.status == 4)
                {
                    notice = string.Format(Lang.Get("您在{0}关押的{1}已逃脱。"), buidingName, captName);
                    Append(0,notice);
                }
            }


        }
        // This is checked separately from 2112. Here only status 3 yields a notice, once per
        // listed captain.
        if (opcode == 2111)
        {
            //自己处死触发的
            P_CaptainCatched msg = JsonMapper.ToObject<P_CaptainCatched>(data);
            var captinfo = msg.list;
            for (int i = 0; i < captinfo.Count; i++)
            {
                string captName = string.Format(Lang.Get("舰长{0}"), Cfg.Captain.GetCaptainName(captinfo[i].captain_id));
                if (msg.status == 3)
                {
                    
                    string notice = string.Format(Lang.Get("您麾下的{0}已被处决！"), captName);
                    Append(0, notice);
                }

            }


            
            
        }
        
    }

    static void Append(int uid, string msg)
    {
        if (_boradcastRoot == null)
        {
            CreateBroadcastRoot();
        }
        // Only system messages wait in the queue. A player message (uid not 0) is shown
        // immediately even while another is scrolling, and Show then cuts off the current one.
        if (_isShowing && uid == 0)
        {
            _sysMsgList.Add(msg);
            return;
        }
        // Player messages play the effect (type 0). System messages (type 1) hide it.
        DoShow(msg,uid == 0 ? 1 : 0);
    }

    #region Local Function

    static void DoShow(string msg, int type = 0)
    {
        if (type == 0)
        {
            _script.PalyEffect();
        }
        else
        {
            _script.NotShowEffect();
        }
            

        // Set before Show so that a system message arriving during playback gets queued.
        _isShowing = true;
        _script.Show(msg, OnMsgComplete);
    }

    private static void OnMsgComplete()
    {
        _isShowing = false;
        // The queue is first in, first out, and each completion shows one queued message. Chained
        // calls drain the queue one message at a time.
        if (_sysMsgList.Count > 0)
        {
            string msg = _sysMsgList[0];
            _sysMsgList.RemoveAt(0);
            DoShow(msg, 1);
        }
    }

    private static void CreateBroadcastRoot()
    {
        _boradcastRoot = new GameObject("BroadcastRoot").transform;
        // The root survives scene loads, so it is built only once per Init/Destory cycle.
        UnityEngine.Object.DontDestroyOnLoad(_boradcastRoot);
        Camera cam = _boradcastRoot.gameObject.AddComponent<Camera>();
        cam.depth = 90;//top
        // This camera renders only layers 5 and 13, and it clears only depth so it draws over
        // lower-depth cameras.
        cam.cullingMask = (1 << 5) | (1 << 13);
        cam.useOcclusionCulling = false;
        cam.clearFlags = CameraClearFlags.Depth;
        cam.gameObject.AddComponent<CameraAdapt>();

        GameObject rootObject = GameObject.Instantiate(JDResources.Load<GameObject>("BroadcastMessage"));
        rootObject.transform.SetParent(_boradcastRoot);
        _script = new _BroadcastMessage(rootObject);
        // Stays hidden until _BroadcastMessage.Show activates it.
        rootObject.SetActive(false);
        Canvas canvas = rootObject.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = cam;
    }

    /// <summary>
    /// _isShowing is not cleared here; Init resets it. Once Unity destroys the root, _boradcastRoot
    /// compares equal to null, so the next Append rebuilds it.
    /// </summary>
    public static void Destory()
    {
        if (_boradcastRoot)
        {
            GameObject.Destroy(_boradcastRoot.gameObject);
        }
        EventCenter.Instance.Chat.RemoveListener(OnRecvWorldMsg);
        EventCenter.Instance.Push.RemoveListener(ShowPrison);
        _sysMsgList.Clear();
    }
    #endregion Local Function

    static bool ShowInBroadcast(P_Chat data)
    {
        // Announcements appear only in the CITY game state, and history replays never appear. The
        // broadcast channel always passes; other channels pass only for the listed message types.
        if (Game.Instance.CurrentGameState != GameState.CITY) return false;

        if (data.isHistory == 1) return false;

        if (data.channel == ChannelBroadcast) return true;
        switch ((ChatType)data.mtype)
        {
            case ChatType.SystemMsg:
            case ChatType.BattleResult:
            case ChatType.GetMaxDraw:
            case ChatType.Maintance:
            case ChatType.LuckyRoll:
            case ChatType.SelectBegin:
            case ChatType.SelectEnd:
            case ChatType.CinCOnline:
            case ChatType.VCinCOnline:
                return true;
            default:
                return false;
        }
    }
}
