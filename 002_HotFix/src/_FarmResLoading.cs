/*
 * Drives the loading bar and harvest button for a farm resource on a world planet. Show loads the
 * planet's resource record and shows the panel only when its status is 1. Update, called by the
 * owner, turns the start and finish timestamps into a percentage and a countdown. It reveals the
 * harvest button once the time is up. The harvest button sends the resource id to the server and
 * reports the returned item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _FarmResLoading  {
    private long start_ts;
    private long finish_ts;
    P_FarmRes resInfo;
    private ObjectGroup UI;
    private Slider _Loading;
    private Button _BtnHarvest;
    private Text _TimeCount;
    private _WorldUnit worldUnit;
    private ZensaDexObjectTimer _timer;

    public void Init(ObjectGroup og) {
        UI = og;
        _TimeCount = UI.Get<Text>("_TimeCount");
        _Loading = UI.Get<Slider>("Loading");
        _BtnHarvest = UI.Get<Button>("_BtnHarvest");
        _BtnHarvest.onClick.AddListener(() =>
        {
            JDDebug.Dump(resInfo, "GetRes");
            Rpc.SendWithTouchBlocking<string>(
                "gainUserMapRes",
                Json.ToJsonString(resInfo.id),
                (string data) =>
                {
                    worldUnit.AddEventComplete();
                    // The reply is read as "itemId|amount". For item ids 29 through 32, the amount
                    // is divided by 60 and shown as minutes; for example, "30|600" shows 10. Other
                    // items are shown as rewards and added to the player's items.
                    string[] ss = data.Split('|');
                    int increaseItemsID = int.Parse(ss[0]);
                    int increaseNum =  int.Parse(ss[1]);
                    if(increaseItemsID >= 29 && increaseItemsID <= 32) {
                        MessageManager.Show(String.Format(Lang.Get("获得") + " : {0}{1}" + Lang.Get("分钟"), Cfg.Item.GetItemName(increaseItemsID) , increaseNum / 60));
                    } else {
                        MessageManager.ShowRewards(data);
                        Uinfo.Instance.AddItem(increaseItemsID, increaseNum);
                    }
                }
            );
        });
    }

    public bool Show(P_WorldUnitInfo planetInfo, _WorldUnit unit) {
        worldUnit = unit;
        // The harvest button is hidden on every Show, and only Update reveals it again.
        _BtnHarvest.gameObject.SetActive(false);
        // The resource on this planet; the harvest button reads it too.
        FarmResControl.Instance.TryGetResInfo(planetInfo.planet_id, out resInfo);
        start_ts = resInfo.start_ts;
        finish_ts = resInfo.finish_ts;
        if (resInfo.status == 1) {
            gameObject.SetActive(true);
        } else {
            gameObject.SetActive(false);
        }
        return gameObject.activeSelf;
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public GameObject gameObject {
        get {
            if (UI == null) {
                return null;
            }
            return UI.gameObject;
        }
    }

    public void Update() {
        int elapsed = (int)(TimeManager.ServerTimestamp - start_ts);
        long duration = finish_ts - start_ts;
        // The percentage uses integer arithmetic: start 1000, finish 1600 and now 1300 give 100 ×
        // 300 / 600 = 50. A zero duration, or a time past the finish, shows 100 and the collect
        // prompt.
        if (elapsed <= duration && duration > 0) {
            _Loading.value = 100 * elapsed / duration;
            _TimeCount.text = WorldUtils.getLastTime(finish_ts);
        } else {
            _Loading.value = 100;
            _TimeCount.text = Lang.Get("点击收取");
        }
        if(elapsed >= duration) {
            _BtnHarvest.gameObject.SetActive(true);
        }
    }
}
