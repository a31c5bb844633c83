/*
 * Lays out a grid of reward slots cloned from a hidden template child, and fills them with item
 * icons, names, counts and quality colours. Awake finds the template and records its position.
 * Init must run before either SetItemInfo, because it builds one Item per cell. SetItemInfo blanks
 * every cell and then fills cells in order. Each Item opens an item tooltip for its current id
 * when its icon is clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _RewardItemMod : JDBehaviour
{
    private Transform _itemRoot;
    private Transform _item0;
    List<Item> _itemList;
    Vector2 deltaXY;
    Vector2 size;
    Vector3 position0;

    public override void Awake()
    {
        base.Awake();
        _itemRoot = transform.Find<Transform>("ItemRoot", true);
        _item0 = _itemRoot.Find<Transform>("Item0", true);
        // The template's position is the origin of the grid, and every cell is offset from it.
        position0 = _item0.transform.localPosition;
        _item0.gameObject.SetActive(false);
    }

    public void Init(Vector2 Size, Vector2 DeltaXY)
    {
        size = Size;
        deltaXY = DeltaXY;
        int i = 0;
        _itemList = new List<Item>();
        for (int l = 0; l < size.x; l++)
            for (int j = 0; j < size.y; j++)
            {
                GameObject Item = Instantiate(_item0.gameObject);
                Item.transform.SetParent(_itemRoot, false);
                // Cells fill column by column. With Size (2,3) and DeltaXY (100,-120), six cells
                // are made, and the one at l=1, j=2 sits at position0 + (100, -240, 0).
                Item.transform.localPosition = position0 + new Vector3(l * deltaXY.x, j * deltaXY.y, 0);
                Item.gameObject.SetActive(true);
                _itemList.Add(new Item());
                _itemList[i].Init(Item.transform);
                _itemList[i].SetNull();
                i++;
            }
    }

    public void SetItemInfo(string itemString)
    {
        if (!string.IsNullOrEmpty(itemString))//该项有可能不返回数据
        {
            Dictionary<int, long> _idDic = new Dictionary<int, long>();
            string[] itemStrings = itemString.Split(',');
            foreach (var item in itemStrings)
            {
                // Each comma-separated entry is id|count, so "101|5,102|3" gives {101:5, 102:3}. A
                // repeated id makes Dictionary.Add throw.
                _idDic.Add(int.Parse(item.Split('|')[0]), int.Parse(item.Split('|')[1]));
            }
            SetItemInfo(_idDic);
        }
    }

    public void SetItemInfo(Dictionary<int, long> idDic)
    {
        // Blanking first hides cells left over from a longer previous list.
        for (int i = 0; i < _itemList.Count; i++)
        {
            _itemList[i].SetNull();
        }
        int j = 0;
        foreach (var item in idDic)
        {
            // Entries go to cells in the dictionary's enumeration order, and there must be no more
            // entries than the cells built by Init.
            _itemList[j].SetItemInfo(item.Key, item.Value);
            j++;
        }
    }
}

class Item
{
    private Image Icon;
    private Image Qua;
    private Text Name;
    private Text Num;

    private int Id;

    public void Init(Transform root)
    {
        Icon = root.Find<Image>("Icon", true);
        Qua = Icon.transform.Find<Image>("Qua", true);
        Name = Icon.transform.Find<Text>("Name", true);
        Num = Icon.transform.Find<Text>("Text_num", true);
        // The lambda reads the Id field at click time, so it shows whichever item SetItemInfo
        // stored last.
        root.Find<Button>("Icon", true).onClick.AddListener(() =>
        {
            DialogManager.Show<_D_ItemTip>().OnShow(Id, 0, root.position);
        });
    }

    public void SetItemInfo(int id, long count)
    {
        Id = id;
        Icon.gameObject.SetActive(true);
        Icon.sprite = Cfg.Item.GetItemIcon(id);
        Name.text = Cfg.Item.GetItemName(id);
        Num.text = Lang.Get("x{0}",GLobal.NumFormat(count));
        Qua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(id));
    }

    public void SetNull()
    {
        Icon.gameObject.SetActive(false);
    }
}
