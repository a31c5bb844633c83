/*
 * Shows a tooltip panel for one tech tree cell, placed beside the clicked item and describing its
 * level, progress and unlock state. The constructor caches the panel's children, its starting
 * positions and sizes, and two pointer sprites; Show then moves the panel by the item's row and
 * column, rebuilds the description and grows the background to fit it. The research button closes
 * the panel and then either reports that no queue is free or opens the research dialog for the
 * tech that Show last stored in _tid.
 */
using UnityEngine;
using UnityEngine.UI;

public class _TechTips
{
    /// <summary>
    /// Vertical distance between tree rows, used to move the panel down one row at a time.
    /// </summary>
    private const int SpacingY = 208;
    /// <summary>
    /// The start coordinates are static and are overwritten by each constructed instance; Show
    /// offsets from them.
    /// </summary>
    private static int _startY;
    private static int _startX;
    /// <summary>
    /// Horizontal distance between tree columns, used to slide the pointer under the chosen cell.
    /// </summary>
    private const int SpacingX = 168;
    Text _textName;
    JDText _textDesc;
    Button _btnResearch;
    Image _imgMask;
    /// <summary>
    /// Same Mask_01 object as _imgMask and _btnClose2: it serves as the pointer's image, its
    /// transform and a close button.
    /// </summary>
    Transform _choosen;

    Button _btnClose1;
    Button _btnClose2;

    private RectTransform _rect;

    int   _tid;
    Text _btnText;

    public Transform transform { get; private set; }

    private Sprite _sp1;
    private Sprite _sp2;
    private float _rectOriginHeight;
    private float _descOriginHeight;

    public _TechTips (Transform trans)
    {
        transform = trans;
        _textName = transform.Find<Text>("Main/TextName", true);
        _textDesc = transform.Find<JDText>("Main/TextDesc", true);

        _rect = transform.Find<RectTransform>("Main/Bg", true);
        _btnResearch = transform.Find<Button>("Main/Button", true);
        _imgMask = transform.Find<Image>("Mask_01", true);

        _choosen = transform.Find<Transform>("Mask_01", true);

        _btnClose1 = transform.Find<Button>("Main/ButtonClose", true);
        _btnClose2 = transform.Find<Button>("Mask_01", true);

        _startX = (int)_choosen.transform.localPosition.x;
        _startY = (int)transform.localPosition.y;

        _btnText = _btnResearch.GetComponentInChildren<Text>();

        // Heights are recorded before any text is set, so Show always compares against the
        // layout's starting size.
        _rectOriginHeight = _rect.rect.height;
        _descOriginHeight = _textDesc.rectTransform.rect.height;

        InitButtons();
        _sp1 = JDResources.Load<Sprite>("Image/img_94");
        _sp2 = JDResources.Load<Sprite>("Image/img_93");
    }

    public void Close()
    {
        transform.gameObject.SetActive(false);
    }

    public void Show(_TechTreeItem item)
    {
        _tid = item.Tid;
        transform.gameObject.SetActive(true);
        Vector3 position = transform.localPosition;
        // Moves the panel down per row: row 3 sits at _startY - 2 * 208 = _startY - 416.
        position.y = _startY - (item.Row - 1) * SpacingY;
        transform.localPosition = position;

        position = _choosen.localPosition;
        // Slides the pointer across per column: column 4 sits at _startX + 3 * 168 = _startX +
        // 504.
        position.x = _startX + (item.Col - 1) * SpacingX;
        _choosen.localPosition = position;

        // Edge columns use the first pointer sprite, turned 180 degrees about the Y axis for
        // column 4 so it faces the other way; middle columns use the second sprite unrotated.
        if (item.Col == 1 || item.Col == 4)
        {
            _imgMask.sprite = _sp1;
            int angle = item.Col == 1 ? 0 : 180;
            _choosen.localRotation = Quaternion.Euler(0, angle, 0);
        }
        else
        {
            _imgMask.sprite = _sp2;
            _choosen.localRotation = Quaternion.identity;
        }

        cfg_tech tech = Cfg.Tech.GetTechData(item.Tid);
        _textName.text = string.Format(Lang.Get("Lv.{0}") + " " + Cfg.Tech.GetTechName(tech.tid), tech.tlv);
        string desc = Cfg.Tech.GetTechDesc(tech.tid);

        int currentStep = TechInfo.Instance.GetCurrentStep(item.Tid);
        const string COLOR_GREEN = "00ff00ff";
        const string COLOR_RED = "ff0000ff";
        // A finished tech hides the research button and, if unlocked, appends a completion line;
        // an unfinished one shows the button and, if unlocked, appends a progress line.
        if (currentStep >= tech.totalstep)
        {
            if (!item.IsLock)
            {
                string str = string.Format("\n<Color=#{0}>{1}</Color>", COLOR_GREEN, Lang.Get("研究完成"));
                desc += str;
            }
            _btnResearch.gameObject.SetActive(false);
        }
        else
        {
            if (!item.IsLock)
            {
                string str = string.Format("\n<Color=#{0}>{1}</Color>", COLOR_GREEN, Lang.Get("研究进度:")  + " " + currentStep.ToString() + "/" + tech.totalstep.ToString());
                desc += str;
            }
            _btnResearch.gameObject.SetActive(true);
            _btnResearch.interactable = true;
        }
        // The label reads continue once any step is done; a later branch may still replace it with
        // the researching label.
        if (currentStep > 0)
        {
            _btnText.text = Lang.Get("继续研究");
        }
        else
        {
            _btnText.text = Lang.Get("研究");
        }
        // A locked tech hides the button again and gets a red line naming the base and the
        // required research-center level.
        if (item.IsLock)
        {
            // 解锁条件
            _btnResearch.gameObject.SetActive(false);
            cfg_tech curTech = Cfg.Tech.GetTechData(item.Tid);
            BaseType blvPos = Cfg.Building.GetBaseTypeByPos(curTech.blvPos);
            string str = string.Format("\n<Color=#{0}>{1}</Color>", COLOR_RED, string.Format(Lang.Get("解锁条件：{0}研究中心 Lv.{1}"), GameText.GetBaseName(blvPos), curTech.blvneed2));
            desc += str;
        }
        else if (currentStep < tech.totalstep)
        {
            _btnResearch.gameObject.SetActive(true);
            _btnResearch.interactable = true;

            // Building position 6 is used unless the tech center dialog is open, in which case
            // that dialog supplies the position. If that queue is already working on this tech,
            // the button stays visible but cannot be clicked.
            int pos = 6;
            if (DialogManager.GetInstanceOfDialog<_D_TechCenter>() != null)
            {
                pos = DialogManager.GetInstanceOfDialog<_D_TechCenter>().GetBuildingPos();
            }
            if (((TechProduceInfo)Uinfo.Instance.Produce.GetProduceTeam(pos)).IsNotFree(item.Tid))
            {
                _btnResearch.interactable = false;
                _btnText.text = Lang.Get("研究中");
            }
        }
        _textDesc.text = desc;
        // The panel never shrinks below its starting size: with starting heights of 100 for the
        // text and 300 for the background and a preferred text height of 160, the text becomes 160
        // and the background 360.
        float textHeight = _textDesc.preferredHeight;
        if (_descOriginHeight >= textHeight)
        {
            _textDesc.rectTransform.sizeDelta = new Vector2(_textDesc.rectTransform.sizeDelta.x, _descOriginHeight);
            _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, _rectOriginHeight);
        }
        else
        {
            _textDesc.rectTransform.sizeDelta = new Vector2(_textDesc.rectTransform.sizeDelta.x, textHeight);
            _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, _rectOriginHeight + textHeight - _descOriginHeight);
        }
    }

    void InitButtons()
    {
        // The panel closes before the check, so it is gone whether the message or the dialog
        // follows. Any busy team at the position blocks starting, and the dialog gets the config
        // of the tech last passed to Show.
        _btnResearch.onClick.AddListener(delegate
            {
                Close();
                int pos = 6;
                if (DialogManager.GetInstanceOfDialog<_D_TechCenter>() != null)
                {
                    pos = DialogManager.GetInstanceOfDialog<_D_TechCenter>().GetBuildingPos();
                }
                //当前没有空闲队列的情况
                if (((TechProduceInfo)Singleton<ProduceManager>.Instance.GetProduceTeam(pos)).GetBusyTeamNum() > 0)
                {
                    MessageManager.Show(Lang.Get("当前没有空闲队列"));
                }
                else //显示研究弹窗
                {
                    DialogManager.Show<_D_Top_Research>().OnShow(Cfg.Tech.GetTechData(_tid));
                }
            });

        // Both the close button and a click on the mask hide the panel.
        _btnClose1.onClick.AddListener(Close);

        _btnClose2.onClick.AddListener(Close);

    }

}
