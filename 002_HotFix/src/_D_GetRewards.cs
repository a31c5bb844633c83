/*
 * Reward popup that lists items in a scroll view of PrizeItem rows, each opening an item tip when
 * tapped. The per-item entry points take an item id and a parsed reward string and show a header
 * icon, name and quality color. The list entry points take ready P_Item lists, clear the title and
 * hide the header icon. Both paths funnel into _OnShow, and OnClose re-shows the icon holder.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// 获得奖励界面
/// </summary>
public class _D_GetRewards : Dialog
{
    ListView _list;
    ScrollRect _scroll;
    Button _ok,_close;
    Image _icon;
    GameObject _imgIcon;
    Text _title, _note;

    //初始化引用
    protected override void InitRef()
    {
        _scroll = transform.Find<ScrollRect>("Bg/Scroll View");
        _ok = transform.Find<Button>("Bg/Btn");
        _close = transform.Find<Button>("ClickClose");
        _title = transform.Find<Text>("Bg/Text_title");
        _note = transform.Find<Text>("Bg/Text_note");

        _icon = transform.Find<Image>("Bg/Img_icon/Icon");
        _imgIcon = transform.Find<Image>("Bg/Img_icon").gameObject;

    }

    //创建
    protected override void OnCreate()
    {
        _list = ListView.Create<PrizeItem>(_scroll.transform);
        _ok.onClick.AddListener(Close);
        _close.onClick.AddListener(Close);
    }

    //判断是否全屏
    public override bool IsFullScreen()
    {
        return false;
    }

    //显示详细信息
    public void ShowByDetail(int itemId, string gets, int qua = 1)
    {
        _note.text = Lang.Get("使用后可获得下列奖励中的一个");
        // Detail view keeps config order, while ShowByRewards passes true to sort by quality.
        _OnShow(itemId, qua, gets, false);
    }

    //根据奖励展示
    public void ShowByRewards(int id, string gets, int qua = 1)
    {
        _note.text = Lang.Get("您已获得以下道具");
        _OnShow(id, qua, gets, true);
    }
    public void Show(List<P_Item> itemlist, string tittle = null)
    {
        _title.text = tittle == null ? "" : tittle;
        _title.color = Color.white;
        // This parent is the same Bg/Img_icon object held in _imgIcon, so Show and
        // ShowByGetAllMissionRewards hide the same header.
        _icon.transform.parent.gameObject.SetActive(false);
        _note.text = Lang.Get("您已获得以下道具");
        _OnShow(itemlist);
    }

    public void ShowByGetAllMissionRewards(string items)
    {
        _title.text = "";
        _title.color = Color.white;
        _imgIcon.SetActive(false);
        _note.text = Lang.Get("您已获得以下道具");
        List<P_Item> itemlist = GlobalUtils.ParseItem(items).ToList();
        _OnShow(itemlist);
    }

    protected override void OnClose()
    {
        // Restores the header icon hidden by the list-based entry points, so the next per-item
        // show starts visible.
        _imgIcon.SetActive(true);
    }
    //显示领奖详细信息
    void _OnShow(int id, int qua, string gets, bool sort = false)
    {
        ItemForShow item = ItemForShow.Create(id, 1, -1);
        _icon.sprite = item.GetIcon();
        _title.text = item.GetName();
        _title.color = _ColorConfig.GetQuaColor(qua);
        // The header icon's sprite is set and its holder shown, along with the name and
        // quality color.
        _icon.transform.parent.gameObject.SetActive(true);
        List<P_Item> list = new List<P_Item>(GlobalUtils.ParseItem(gets));
        _OnShow(list, sort);
    }
    //显示领奖详细信息
    void _OnShow(List<P_Item> list, bool sort = false)
    {
        // Scrolls back to the top so a reused dialog does not keep an older scroll offset.
        _scroll.verticalNormalizedPosition = 1;
        if (sort)
        {
            // Sorts by quality descending, then by id descending. Example: (q3,id5), (q3,id8),
            // (q4,id1) become (q4,id1), (q3,id8), (q3,id5).
            list.Sort(delegate (P_Item a, P_Item b)
            {
                var Aitem = ItemForShow.Create(a.id, a.count, -1);
                var Bitem = ItemForShow.Create(b.id, b.count, -1);
                if (Aitem.GetQua() == Bitem.GetQua())
                {
                    return b.id - a.id;
                }
                return Bitem.GetQua() - Aitem.GetQua(); });
        }
        _list.Clear();
        for (int i = 0; i < list.Count; i++)
        {
          _list.AddItem<PrizeItem>().Refresh(list[i]);
        }
    }
}

/// <summary>
/// One reward row; the P_Item stored in Refresh is what the tap handler passes to the item tip.
/// </summary>
public class PrizeItem : ListItem
{
    private Image icon;
    private Image qua;
    private Text name;
    private Text num;
    private Button _btn;
    private P_Item _item;
    public override void OnCreate()
    {
        icon = transform.Find<Image>("Img_icon");
        qua = transform.Find<Image>("Img_qua");
        name = transform.Find<Text>("Text_name");
        num = transform.Find<Text>("Text_num");
        _btn = transform.GetComponent<Button>();
        _btn.onClick.AddListener(() => 
        {
            DialogManager.Show<_D_ItemTip>().OnShow(_item.id, _item.count, transform.position);
        });
    }
    /// <summary>
    ///  id 道具Id count道具数量
    /// </summary>
    /// <param name="item"></param>
    public void Refresh(P_Item item)
    {
        _item = item;
         ItemForShow p = ItemForShow.Create(item.id, item.count, -1);
        icon.sprite = p.GetIcon();
        qua.color = _ColorConfig.GetQuaColorHSV(p.GetQua());
        name.text = p.GetName();
        name.color = _ColorConfig.GetQuaColor(p.GetQua());
        // The count shown comes from ItemForShow, formatted by GLobal.NumFormat and prefixed with
        // "x".
        num.text = "x" + GLobal.NumFormat(p.GetCount());
    }
}
