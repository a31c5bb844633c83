/*
 * Dialog previewing which chip sects and chips a star-sea node can yield. OnShow takes today's
 * sects from the config pool of the current rid, or from the player's chosen sects when rid is 7.
 * It adds one PreviewChipsSect row per sect and writes tomorrow's sect names. Each row lists the
 * chips of its sect whose quality falls in the node's quality range. Tapping a PreviewChipItem
 * opens _D_PreviewChipDetail in preview mode. A star-sea refresh event re-runs OnShow for the last
 * node once a sect choice exists.
 */
using System.Linq;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
public class _D_PreviewChipsPage : Dialog
{

    private Button _confirmButton;
    private ListView _sectsList;
    private Text _tomorrowText;




    protected override void InitRef()
    {
        _confirmButton = UguiExtension.Find<Button>(transform, "Main/Button", true);
        _sectsList = ListView.Create<PreviewChipsSect>(transform.Find("Main/Scroll View"));
        _tomorrowText = UguiExtension.Find<Text>(transform, "Main/tomorrowText", true);
        _confirmButton.onClick.AddListener(() => { Close(); });
        // Defaults the node to 1 so a refresh event that arrives before any OnShow still has a
        // node to render.
        _currentNodeNum = 1;


        //监听星海刷新的消息来更新显示
        EventCenter.Instance.RefreshStarSea.AddListener(() => {
            if(string.IsNullOrEmpty(StarSeaCollectionInfo.Instance.GetInfo().choose_sect) == false)
            {
                OnShow(_currentNodeNum);
            }
        });
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
    }

    private int _currentNodeNum;
    public void OnShow(int starId)
    {
        _currentNodeNum = starId;
        _sectsList.Clear();
        int rid = StarSeaCollectionInfo.Instance.GetInfo().rid;
        List<int> sectIds = new List<int>();
        // rid 7 has no fixed pool and uses the player's comma-separated sect choice instead.
        if (rid != 7)
        {
            var poolItems = GlobalUtils.ParseItem(Cfg.SeaStarCollection.GetPoolInfoByrid(rid).sect_pool);
            for (int i = 0; i < poolItems.Length; i++)
            {
                sectIds.Add(poolItems[i].id);
            }
        }
        else
        {
            sectIds = StarSeaCollectionInfo.Instance.GetInfo().choose_sect.Split(',').Select(int.Parse).ToList();
        }
        for (int i = 0; i < sectIds.Count; i++)
        {
            _sectsList.AddItem<PreviewChipsSect>().Refresh(sectIds[i], starId);
        }
        //设置明日芯片流派
        string text = Lang.Get("明日芯片流派:");
        // rid cycles through 1 to 7, so 7 wraps to 1. Tomorrow being 7, e.g. today's rid 6, shows
        // "?" because that day's sects are the player's later choice.
        int tomorrowRid = rid + 1;
        if (tomorrowRid > 7)
            tomorrowRid = 1;
        if(tomorrowRid == 7)
        {
            text += "?";
        }
        else
        {
            var poolItems = GlobalUtils.ParseItem(Cfg.SeaStarCollection.GetPoolInfoByrid(tomorrowRid).sect_pool);
            // Lists every pool entry in tomorrow's list.
            for (int i = 0; i < poolItems.Length; i++)
            {
                text += Cfg.CaptSect.GetSectNameBySectId(poolItems[i].Id);
                // A comma goes between names and none after the last.
                if(i < poolItems.Length - 1)
                    text += ",";
            }
        }
        _tomorrowText.text = Lang.Get(text);
    }
}
public class PreviewChipsSect : ListItem
{
    private Text _name;
    private ListView _chipsList;

    public override void OnCreate()
    {
        _name = UguiExtension.Find<Text>(transform, "Text", true);
        _chipsList = ListView.Create<PreviewChipItem>(transform.Find("Scroll View"));
    }

    public void Refresh(int type, int starId)
    {
        _chipsList.Clear();
        _name.text = Cfg.CaptSect.GetSectNameBySectId(type);
        List<cfg_team_chip> data = Cfg.FleetChip.GetChipByType(type);
        // The quality pool depends on the node and the player's level. Sect type 0 reads
        // food_qua_pool, and every other type reads chip_qua_pool.
        var poolDatas = Cfg.SeaStarCollection.GetPointInfoByPointIdAnLv(starId, Uinfo.Instance.Player.Info.ulevel);
        P_Item[] items = GlobalUtils.ParseItem(type == 0 ? poolDatas.food_qua_pool : poolDatas.chip_qua_pool);
        // The first and last pool entries are taken as the lowest and highest quality, e.g.
        // entries 3, 4, 5 keep chips of quality 3 to 5.
        int minQuaId = items[0].Id;
        int maxQuaId = items[items.Length - 1].Id;
        List<cfg_team_chip> fitelChips = new List<cfg_team_chip>();
        HashSet<int> saveGenerateId = new HashSet<int>();
        for (int i = 0; i < data.Count; i++)
        {
            var chip = data[i];
            if(chip.quality >= minQuaId && chip.quality <= maxQuaId)
            {
                // The key sect2*10+quality keeps the first chip for each sect2 and quality pair,
                // e.g. sect2 2 with quality 5 gives 25. Keys stay distinct while quality is below
                // 10.
                int generateId = chip.sect2 * 10 + chip.quality;
                if (!saveGenerateId.Contains(generateId))
                {
                    fitelChips.Add(chip);
                    saveGenerateId.Add(generateId);
                }
            }
        }
        // Added in reverse, so chips later in the config list appear first.
        for (int i = fitelChips.Count - 1; i >= 0; --i)
        {
            _chipsList.AddItem<PreviewChipItem>().Refresh(fitelChips[i].id, type);
        }
    }
}
public class PreviewChipItem : ListItem
{

    private Button _showDetailButton;
    private Image _icon;
    private Image _quality;
    private Text _name;
    private int _itemId;

    public override void OnCreate()
    {

        _icon = UguiExtension.Find<Image>(transform, "Img_icon", true);
        _name = UguiExtension.Find<Text>(transform, "Text_name", true);
        _quality = UguiExtension.Find<Image>(transform, "Img_qua", true);
        // The tap target is a Button on the icon object itself.
        _showDetailButton = _icon.GetComponent<Button>();
        _showDetailButton.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_PreviewChipDetail>().OnShowPreview(_itemId);
        });
    }
    public void Refresh(int itemId, int type)
    {
        _itemId = itemId;
        cfg_team_chip chipInfo = Cfg.FleetChip.GetChipData(itemId);
        _icon.sprite = Cfg.FleetChip.GetChipIcon(_itemId);
        _quality.color = _ColorConfig.GetQuaColorHSV(chipInfo.quality);
        // Sect types above 0 show the name prefix before '-'; type 0 shows the full name.
        if (type > 0)
        {
            string[] names = chipInfo.name.Split('-');
            _name.text = names[0];
        }
        else
            _name.text = chipInfo.name;
    }

}
