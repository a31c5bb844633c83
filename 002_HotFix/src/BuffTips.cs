/*
 * Displays one ship's buffs as a tooltip. OnShow rebuilds the rows, and AdaptPosition moves the
 * content to the ship's UI and clamps it inside the root rect. Close, also bound to the background
 * button, hides the tooltip and resets curUuid.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffTips : JDBehaviour
{
    ListView listView;
    RectTransform content;
    Button emptyBtn;
    RectTransform _root;

    public int curUuid = -1;
    public override void Awake()
    {
        emptyBtn = transform.Find<Button>("Button", true);
        content = transform.Find<RectTransform>("Content", true);
        var item = transform.Find<GameObject>("Content/Item", true);
        listView = ListView.Create<BuffItem>(content, item);
        _root = transform.GetComponent<RectTransform>();
        emptyBtn.onClick.AddListener(Close);
    }

    public void OnShow(int uuid, DictionaryList<int, int> buffs)
    {
        curUuid = uuid;
        listView.Clear();
        if(buffs == null){
            return;
        }
        for (int i = 0; i < buffs.Count; i++)
        {
            var pair = buffs.List[i];
            var buffClientType = pair.Key;
            cfg_buff_keyword buffData = Cfg.BuffKeyword.GetData(buffClientType);
            // Rows are skipped for types with no config or with show_buffTip 0.
            if (buffData == null) continue;
            if (buffData.show_buffTip == 0) continue;
            var value = pair.Value;
            BuffItem item = listView.AddItem<BuffItem>();
            item.RefreshBuffTip(buffData, value);
        }
        AdaptPosition();
    }

    public void AdaptPosition()
    {
        content.position = _Battle.Instance.GetShipByUuid(curUuid).ShipUI.transform.position;
        // The layout is rebuilt before clamping so the content rect reflects the new rows.
        LayoutRebuilder.ForceRebuildLayoutImmediate(content);
        RegularPos(content);
    }

    public void Close()
    {
        curUuid = -1;
        gameObject.SetActive(false);
    }

    void RegularPos(RectTransform tip)
    {	
		var pos = tip.localPosition;
		// A root rect of (-960,-540)-(960,540) and a tip rect of (0,-200)-(300,0) give min
		// (-960,-340) and max (660,540). A pos of (700,-300) then shifts to (400,-100), which is
		// within those bounds.
		Vector3 min = _root.rect.min - tip.rect.min;
		Vector3 max = _root.rect.max - tip.rect.max;
        {
            if(pos.x > max.x)
            {
                pos.x -= 300;
            }
            if(pos.y - 100 < min.y)
            {
                pos.y += tip.rect.height;
            }
        }
        pos.x = Mathf.Clamp(pos.x, min.x, max.x);
        pos.y = Mathf.Clamp(pos.y, min.y, max.y);
        tip.localPosition = pos;
    }
}
