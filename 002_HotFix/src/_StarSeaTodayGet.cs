/*
 * Side panel listing the sects explored today and next, with chip odds and a countdown to the
 * switch. Show raises its canvas above the given canvas and fills both lists from config pools, or
 * from the player's chosen sects for region 7. It then writes one odds line per sect. A per-second
 * tick keeps the countdown current, and the sibling Block button closes the panel. The item class
 * renders one sect entry or a blank placeholder.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class _StarSeaTodayGet : JDBehaviour
{
    private ListView _listTodayGet;

    private ListView _listNextGet;

    private JDText _textCountDown;

    private JDText _textOdds;

    private Button _btnBlock;

    //侧边条和中间主体会分开排序，所以直接帮我设置一下
    private Canvas _canvas;

    /// <summary>
    /// Reused for the odds text; Show empties it each time.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();

    public override void Awake()
    {
        this._listTodayGet = ListView.Create<_StarSeaTodayGetSect>(this.transform.Find("Mid/Icon_01/Scroll View"));
        this._listNextGet = ListView.Create<_StarSeaTodayGetSect>(this.transform.Find("Mid/Icon_02/Scroll View"));
        this._textCountDown = this.transform.Find<JDText>("Mid/Title_02/Text");
        this._textOdds = this.transform.Find<JDText>("TextOdds");
        // Block sits under the same parent, is shown together with the panel and closes it on
        // click.
        this._btnBlock = this.transform.parent.Find<Button>("Block");
        this._canvas = this.transform.GetComponent<Canvas>();
        TimeManager.Instance.TimePassSecond += this.TimePass;
        this._btnBlock.onClick.AddListener(this.Close);
    }

    public void Show(Canvas root)
    {
        // Two orders above the caller's canvas keeps the panel drawn over that dialog.
        this._canvas.sortingOrder = root.sortingOrder + 2;
        this.gameObject.SetActive(true);
        this._btnBlock.gameObject.SetActive(true);
        int rid = Singleton<StarSeaCollectionInfo>.Instance.GetInfo().rid;
        List<P_Item> todayList;
        if (rid == 7)
        {
            // The dialog's tips button opens sect selection instead when choose_sect is empty, so
            // on that path this split always has a choice to parse.
            var arr = Singleton<StarSeaCollectionInfo>.Instance.GetInfo().choose_sect.Split(',', System.StringSplitOptions.None).Select(int.Parse).ToArray();
            todayList = new List<P_Item>();
            for (int i = 0; i < arr.Length; i++)
            {
                // Each chosen sect gets count 5000, which the odds text below shows as 50%.
                todayList.Add(new P_Item { id = arr[i], count = 5000 });
            }
        }
        else
        {
            todayList = Cfg.SeaStarCollection.GetPoolInfoByrid(rid).sect_pool.ParseItem().ToList();
        }

        // Sorted by id descending, the same order the collection dialog uses for its today text.
        todayList.Sort((P_Item a, P_Item b) => b.id.CompareTo(a.id));
        this._listTodayGet.Clear();
        for (int j = 0; j < todayList.Count; j++)
        {
            this._listTodayGet.AddItem<_StarSeaTodayGetSect>().Refresh(todayList[j]);
        }

        List<P_Item> nextList;
        // Region ids cycle from 7 back to 1, otherwise to the next id.
        int nextRid = rid == 7 ? 1 : rid + 1; //下一次极光号主题显示为空白的标记
        if (nextRid == 7)
        {
            this._listNextGet.Clear();
            for (int k = 0; k < 2; k++)
            {
                this._listNextGet.AddItem<_StarSeaTodayGetSect>().RefreshBlank();
            }
        }
        else
        {
            nextList = Cfg.SeaStarCollection.GetPoolInfoByrid(nextRid).sect_pool.ParseItem().ToList();
            nextList.Sort((P_Item a, P_Item b) => b.id.CompareTo(a.id));
            this._listNextGet.Clear();
            for (int l = 0; l < nextList.Count; l++)
            {
                this._listNextGet.AddItem<_StarSeaTodayGetSect>().Refresh(nextList[l]);
            }
        }

        this._sb.Length = 0;
        for (int m = 0; m < todayList.Count; m++)
        {
            P_Item p_Item = todayList[m];
            // count is read in hundredths of a percent: 2500 becomes 25%.
            this._sb.AppendLine(Lang.Get("{0}芯片：{1}%", Cfg.CaptSect.GetSectNameBySectId(p_Item.id), p_Item.count / 100f));
        }

        this._textOdds.text = this._sb.ToString();
        // Fills the countdown at once instead of waiting for the next tick.
        this.TimePass(0);
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
        this._btnBlock.gameObject.SetActive(false);
    }

    private void TimePass(long t)
    {
        // The update is skipped only when the collection dialog is hidden while this panel is
        // active; every other case writes the text.
        if (!DialogManager.IsDialogShown<_D_StarSeaCollection>() && this.gameObject.activeSelf)
        {
            return;
        }

        long leftTime = Singleton<StarSeaCollectionInfo>.Instance.GetInfo().refresh_ts - TimeManager.ServerTimestamp;
        // Clamped so a passed switch time shows zero.
        leftTime = leftTime > 0 ? leftTime : 0;
        this._textCountDown.text = Lang.Get("{0}后切换为", GLobal.TimeFormat(leftTime, false, true));
    }
}

/// <summary>
/// List entry showing one sect's chip icon and name, or a blank "?" entry.
/// </summary>
internal class _StarSeaTodayGetSect : ListItem
{
    public Image _icon;
    private JDText _textName;

    private GameObject _objRandomTag;
    public P_Item Item { get; private set; }

    public override void OnCreate()
    {
        this._icon = this.transform.Find<Image>("01/item");
        this._textName = this.transform.Find<JDText>("01/itemName");
        this._objRandomTag = this.transform.Find<GameObject>("01/RandomTag");
    }

    public void Refresh(P_Item item)
    {
        this.Item = item;
        this._icon.gameObject.SetActive(true);
        // The random tag is hidden for real entries and shown only for blanks.
        this._objRandomTag.SetActive(false);
        this._icon.sprite = Cfg.FleetChip.GetSectChipIcon(item.id);
        this._textName.text = Cfg.CaptSect.GetSectNameBySectId(item.id);
    }

    public void RefreshBlank()
    {
        // Blank entries carry no item, so Item is null for them.
        this.Item = null;
        this._icon.gameObject.SetActive(false);
        this._objRandomTag.SetActive(true);
        this._textName.text = "?";
    }
}
