/*
 * Represents one cell of the tech tree: OnCreate finds its widgets and loads the normal and
 * researching backgrounds, Init binds it to its owning tab and a base tech at a grid row and
 * column, and Refresh re-reads the player's progress to choose the level shown and one of three
 * looks. Row, Col, Tid and IsLock are read by the tooltip panel to place it and fill it.
 */
using UnityEngine;
using UnityEngine.UI;

public class _TechTreeItem : ListItem
{
    Image _icon;
    Text _textName;
    Text _textLv;
    GameObject _lock;
    Button _btn;

    Image _bg;

    [Tooltip("正常背景")]
    Sprite _bgNormal;

    [Tooltip("研究中背景")]
    Sprite _bgResearching;

    [Tooltip("研究中箭头")]
    GameObject _imgUp;

    _TechCenterTab3 _context;

    public string TechName { get; private set; }

    public int Row;
    public int Col;

    public int Ttype;

    public int TechLv { get; private set; }

    public int Tid;

    public bool IsLock { get; private set; }

    public override void OnCreate()
    {
        _icon = transform.Find<Image>("Icon", true);
        _textName = transform.Find<Text>("Text", true);

        _textLv = transform.Find<Text>("Lv", true);
        _lock = transform.Find("Lock").gameObject;

        _btn = transform.GetComponent<Button>();

        _bg = transform.Find<Image>("Bg", true);
        _bgNormal = JDResources.Load<Sprite>("Image/img_91");
        _bgResearching = JDResources.Load<Sprite>("Image/img_90");
        _imgUp = transform.Find("ImageUp").gameObject;
    
        // Clicks go to the owning tab, which is assigned only in Init, so Init must run before the
        // cell can be clicked.
        _btn.onClick.AddListener(delegate
            {
                _context.OnClickItem(this);
            });
    }

    public void Init(_TechCenterTab3 context, cfg_tech baseTech, int row, int col)
    {
        TechName = Cfg.Tech.GetTechName(baseTech.tid);
        _context = context;
        Ttype = baseTech.ttype;
        _textName.text = TechName;
        // A new cell starts at level 0, locked and without the researching arrow until Refresh
        // runs.
        _textLv.text = 0.ToString();
        _icon.sprite = Cfg.Tech.GetTechIcon(baseTech.tid);
        _imgUp.SetActive(false);
        _lock.SetActive(true);
        Row = row;
        Col = col;
    }

    public void Refresh()
    {
        TechInfo techInfo = TechInfo.Instance;
        TechProduceInfo info = (TechProduceInfo)Singleton<ProduceManager>.Instance.GetProduceTeam(6);
        // Tid becomes the next level of this tech type, so the cell describes what would be
        // researched next.
        int tid = techInfo.GetNextLvTech(Ttype);
        Tid = tid;
        TechLv = Cfg.Tech.GetTechLv(tid);
        _textLv.text = string.Format(Lang.Get("Lv.{0}"), TechLv);
        IsLock = false;
        // Research in progress at building position 6 takes priority over the unlock check; only a
        // tech that is neither being researched nor unlocked is marked locked.
        if (info.IsNotFree(tid))
        {
            _bg.sprite = _bgResearching;
            _lock.SetActive(false);
            _imgUp.SetActive(true);
        }
        else if (techInfo.IsUnlock(tid))
        {
            _bg.sprite = _bgNormal;
            _lock.SetActive(false);
            _imgUp.SetActive(false);
            
        }
        else
        {
            _bg.sprite = _bgNormal;
            _lock.SetActive(true);
            _imgUp.SetActive(false);
            IsLock = true;
        }
    }
}
