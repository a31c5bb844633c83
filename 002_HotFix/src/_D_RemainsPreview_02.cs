/*
 * Shows a non-fullscreen preview of one remain by mtid. It reads the player's owned level for that
 * remain, or uses 1 if the player doesn't own it, and fills the title, icon and skill name from
 * config. It always writes the current-level description, and adds a level-10 preview unless the
 * remain is already level 10 or is mtid 30057. InitRef caches the widgets and builds the tip list
 * once. OnShow sizes each description box from its text's preferred height. Each tip id in the
 * config becomes an _AttachTip row that returns its own height, and the main panel takes the
 * taller of the description column and the tip column.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_RemainsPreview_02 : Dialog
{
    private Text         _name;
    private Image        _icon;
    private Text         _tipSkill;
    private Text         _desc1;
    private Text         _desc2;
    private RectTransform _desc1Rect;
    private RectTransform _desc2Rect;
    private GameObject    _desc2Obj;
    private ListView      _listTips;
    private RectTransform _rect;
    private RectTransform _tipsRoot;
    private Canvas        canvas;

    protected override void InitRef()
    {
        canvas       = transform.GetComponent<Canvas>();
        _name        = this.Find<Text>("Main/Title/Text_name");
        _icon        = this.Find<Image>("Main/Img_bg/Img_icon");
        _tipSkill = this.Find<Text>("Main/Title/Text_tipSkill");
        _desc1       = this.Find<Text>("Main/Desc/Text_01/Text");
        _desc2       = this.Find<Text>("Main/Desc/Text_02/Text");
        _desc2Obj    = Find("Main/Desc/Text_02").gameObject;
        _desc1Rect   = this.Find<RectTransform>("Main/Desc/Text_01");
        _desc2Rect   = this.Find<RectTransform>("Main/Desc/Text_02");
        _tipsRoot    = transform.Find<RectTransform>("Main/List");
        // The first child under Main/List is the template that ListView clones for each tip row.
        _listTips    = ListView.Create<_AttachTip>(_tipsRoot, _tipsRoot.GetChild(0).gameObject);
        _rect        = this.Find<RectTransform>("Main");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void OnCreate()
    {
    }

    public void OnShow(int mtid)
    {
        var remain = Singleton<RemainsInfo>.Instance.GetRemainByMtid(mtid, true);
        // A remain the player doesn't own is previewed at level 1.
        var lv     = 1;
        if (remain != null)
        {
            lv = remain.lv;
        }

        var cfg     = Cfg.Remains.GetData(mtid, lv);
        // mtid 30057 gets an empty cfg_remain_tactic instead of level-10 data; its second box is
        // always hidden below, so that object's cd and desc reach nothing that is shown.
        var lastCfg = mtid == 30057 ? new cfg_remain_tactic(): Cfg.Remains.GetData(mtid, 10);

        _name.text = cfg.name;
        var qua = Cfg.Remains.GetQuaByMtid(mtid);
        _name.color = _ColorConfig.GetQuaColor(qua);
        _icon.sprite = Cfg.Remains.GetIcon(mtid, 1);
        var typeId = Cfg.Remains.GetTypeByMtid(mtid);
        // The skill title comes from the type-level tactic's action_type, not from the per-level
        // cfg.
        var tactic = Cfg.Remains.GetDataByType(typeId);
        var skillCfg = Cfg.Captain.GetSkillTipData(tactic.action_type);
        _tipSkill.text = skillCfg.name;
        var desc1CoolDown = cfg.cd;
        var desc2CoolDown = lastCfg.cd;
        var desc1 = cfg.desc;
        var desc2 = lastCfg.desc;
        var cd1Str = GLobal.TimeFormat3(desc1CoolDown);
        var cd2Str = GLobal.TimeFormat3(desc2CoolDown);
        
        // When the current level has no cooldown, both texts are built without a cooldown line,
        // whatever lastCfg.cd holds.
        if (cfg.cd == 0)
        {
            _desc1.text = string.Format(Lang.Get("<color=#00ffffff>Lv.{0} 效果</color>\n{1}"), lv, desc1);
            if (lv == 10)
            {
                _desc2.text = string.Empty;
            }
            else
            {
                _desc2.text = string.Format(Lang.Get("<color=#ffcc00ff>Lv.{0} 最高强度效果预览</color>\n{1}"), 10, desc2);
            }
        }
        else
        {
            // For mtid 30057 the format has no Lv.{0} part; lv is still passed so that {1} and {2}
            // keep their positions.
            _desc1.text = mtid == 30057 ? string.Format(Lang.Get("<color=#00ffffff>效果</color>\n{1}\n<Color=#ffff66ff>冷却时间 {2}</Color>"), lv, desc1, cd1Str) : string.Format(Lang.Get("<color=#00ffffff>Lv.{0} 效果</color>\n{1}\n<Color=#ffff66ff>冷却时间 {2}</Color>"), lv, desc1, cd1Str);
            if (lv == 10 || mtid == 30057)
            {
                _desc2.text = string.Empty;
            }
            else
            {
                _desc2.text = string.Format(Lang.Get("<color=#ffcc00ff>Lv.{0} 最高强度效果预览</color>\n{1}\n<Color=#ffff66ff>冷却时间 {2}</Color>"), 10, desc2, cd2Str);
            }
        }

        // Each box is its text's preferred height plus 20, e.g. a 120-high text gives a 140-high
        // box.
        _desc1Rect.sizeDelta = new Vector2(_desc1Rect.sizeDelta.x, _desc1.preferredHeight + 20);
        if (lv == 10 || mtid == 30057)
        {
            _desc2Obj.SetActive(false);
        }
        else
        {
            // The second box sits 5 below the first box's bottom, e.g. y = -(120 + 20 + 5) = -145.
            _desc2Rect.anchoredPosition = new Vector2(0, -(_desc1.preferredHeight + 20 + 5));
            _desc2Rect.sizeDelta        = new Vector2(_desc2Rect.sizeDelta.x, _desc2.preferredHeight + 20);
            _desc2Obj.SetActive(true);
        }

        float topHeight;
        // The description column is the text heights plus fixed offsets: with one box a 120-high
        // text gives 120 + 223 + 10 = 353; with two boxes 120 and 80 give 470.
        if (lv == 10 || mtid == 30057)
        {
            topHeight = _desc1.preferredHeight + 223 + 10;
        }
        else
        {
            topHeight = _desc1.preferredHeight + _desc2.preferredHeight + 270;
        }

        //提示
        _listTips.Clear();
        float tipHeight;
        if (string.IsNullOrEmpty(cfg.tips))
        {
            tipHeight = 0;
        }
        else
        {
            float tmpTipHeight = 0;
            // tips is a comma-separated list of skill tip ids; int.Parse throws on any entry that
            // is not a number, including an empty one.
            var   tips         = cfg.tips.Split(',');
            foreach (var tip in tips)
            {
                var tipId = int.Parse(tip);
                // Each row sizes itself and returns its height, so the sum is the height of the
                // whole tip column.
                tmpTipHeight += _listTips.AddItem<_AttachTip>().Refresh(tipId);
            }

            tipHeight = tmpTipHeight;
        }
        // Taking the larger of the two heights keeps both columns inside the panel.
        _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, Mathf.Max(topHeight,tipHeight));
    }
}

/// <summary>
/// List row for one captain skill tip. Refresh fills the title and description, sets the row to the
/// description's preferred height plus 96 (e.g. 60 gives 156), and returns that height for the
/// dialog to add up.
/// </summary>
internal class _AttachTip : ListItem
{
    private Text          _tipTitle;
    private Text          _tipDesc;
    private RectTransform _rect;

    public override void OnCreate()
    {
        _tipTitle = transform.Find<Text>("Text_title");
        _tipDesc  = transform.Find<Text>("Text_desc");
        _rect     = transform.GetComponent<RectTransform>();
    }

    public float Refresh(int tipId)
    {
        var cfg = Cfg.Captain.GetSkillTipData(tipId);
        _tipTitle.text = cfg.name;
        _tipDesc.text  = cfg.desc;
        var height = _tipDesc.preferredHeight + 96;
        _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, height);
        return height;
    }
}
