/*
 * Runs the daily gift tab. Awake creates a ListView of DailyGiftItem rows over the scroll view and
 * loads six background sprites. Refresh clears and rebuilds the rows from GiftManager's daily tab,
 * cycling through the backgrounds. OnShowById tweens the content towards a gift's row, while Show
 * and Close only toggle the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GiftTypeDaily : JDBehaviour
{
    //滚动容器
    public Transform ScrollView;

    //滚动容器组件
    private ListView _listView;

    private RectTransform _gridTrans;

    private Sprite[] _bgList;

    public override void Awake()
    {
        ScrollView = transform.Find("Scroll View");
        _gridTrans = ScrollView.Find<RectTransform>("Viewport/Content");
        _listView = ListView.Create<DailyGiftItem>(ScrollView);
        //名字图片素材
        _bgList = new []
        {
            JDResources.Load<Sprite>("Gift/img_1405"),
            JDResources.Load<Sprite>("Gift/img_1406"),
            JDResources.Load<Sprite>("Gift/img_1407"),
            JDResources.Load<Sprite>("Gift/img_1408"),
            JDResources.Load<Sprite>("Gift/img_1409"),
            JDResources.Load<Sprite>("Gift/img_1410")
        };
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh()
    {
        _listView.Clear();
        var list = Singleton<GiftManager>.Instance.GetGiftListByTab(GiftTabType.Daily);
        for (var i = 0; i < list.Count; i++)
        {
            // Backgrounds repeat every six rows, so i = 6 gets sprite 0 again.
            int bgIndex = i % _bgList.Length;
            _listView.AddItem<DailyGiftItem>().Refresh(list[i],_bgList[bgIndex]);
        }
    }
    

    /// <summary>
    /// 打开每日礼包菜单
    /// </summary>
    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// 打开每日礼包菜单
    /// </summary>
    public void OnShowById(int gid)
    {
        //定位到礼包id的位置
        var index = Singleton<GiftManager>.Instance.GetGiftIndexById(gid);
        Vector3 temp = _gridTrans.anchoredPosition;
        // Scroll offset uses 300 units per row. Index 2 moves the content to y 600 over 0.8
        // seconds, keeping x and z.
        float pos = 300 * index;
        _gridTrans.DOLocalMove(new Vector3(temp.x, pos, temp.z), 0.8f);
    }

    /// <summary>
    /// 关闭每日礼包菜单
    /// </summary>
    public void Close()
    {
        this.gameObject.SetActive(false);
    }


    //释放资源
    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
