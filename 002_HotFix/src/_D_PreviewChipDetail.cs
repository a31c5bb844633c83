/*
 * Tip dialog that describes a fleet chip in one of three modes. OnShowPreview works from a config
 * item id alone; it lists possible captains and the set bonuses and hides both action buttons.
 * OnShowDetail works from an owned chip instance and turns on the change and grade-up buttons.
 * OnRewardShowDetail reuses the detail view, then hides those buttons again. One StringBuilder is
 * shared by all text building and is reset before each use. The button handlers read _chipInfo,
 * which preview mode sets to null.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class _D_PreviewChipDetail : TipDialog
{

    private Text _name;
    private Text _detail;
    private Image _icon;
    private Image _qua;

    private Text _textMain;
    private Text _attributes;
    private Text _captainText;
    private Text _previewCaptainText;
    private Button _btnChange;
    private Button _btnGradeUp;
    private GameObject[] _slotLogo;
    /// <summary>
    /// Null while in preview mode; the buttons that dereference it are hidden then.
    /// </summary>
    P_FleetChipInfo _chipInfo;

    private RectTransform[] _rectSpecailAttriTips;
    private Text[] _textTipNames;
    private Text[] _textTipDescs;
    protected override void InitRef()
    {
        _name = transform.Find<Text>("Main/Text_name");
        _icon = transform.Find<Image>("Main/Icon/Img_icon");
        _qua = transform.Find<Image>("Main/Icon/Img_qua");
        _textMain = transform.Find<Text>("Main/Scroll View/Viewport/DescObj/Text_main");
        _attributes = transform.Find<Text>("Main/Scroll View/Viewport/DescObj/Text_content");
        _previewCaptainText = transform.Find<Text>("Main/Scroll View/Viewport/DescObj/Text_Tips");
        _btnChange = transform.Find<Button>("Main/Btns/BtnChange");
        _btnGradeUp = transform.Find<Button>("Main/Btns/BtnGradeUp");
        _captainText = transform.Find<Text>("Main/Text_Tips");
        // Slot icon children are named "01" to "03"; element i-1 holds slot i, so slot 1 is
        // element 0.
        _slotLogo = new GameObject[3];
        for (int i = 1; i <= 3; i++)
        {
            _slotLogo[i - 1] = transform.Find("Main/Icon/0" + i).gameObject;
        }

        // Element 0 is the main-attribute (sect set) bonus panel and element 1 the skill bonus
        // panel; the title and description arrays below use the same indices.
        _rectSpecailAttriTips = new RectTransform[]
        {
            transform.Find<RectTransform>("Main/Scroll View/Viewport/Content/Tips1"),
            transform.Find<RectTransform>("Main/Scroll View/Viewport/Content/Tips2")
        };
        _textTipNames = new Text[]
        {
            transform.Find<Text>("Main/Scroll View/Viewport/Content/Tips1/Text_title"),
            transform.Find<Text>("Main/Scroll View/Viewport/Content/Tips2/Text_title")
        };
        _textTipDescs = new Text[]
        {
            transform.Find<Text>("Main/Scroll View/Viewport/Content/Tips1/Text_desc"),
            transform.Find<Text>("Main/Scroll View/Viewport/Content/Tips2/Text_desc")
        };
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        _btnChange.onClick.AddListener(() =>
        {
            // The change dialog opens only when both team id and slot id are positive; otherwise
            // the click does nothing.
            if (_chipInfo.team_id > 0 && _chipInfo.slot_id > 0)
            {
                DialogManager.Show<_D_SelectFleetChip>().OnShow(_chipInfo.team_id, _chipInfo.slot_id);
            }
        });
        _btnGradeUp.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_ChipGradeUp>().OnShow(_chipInfo);
            Close();
        });
    }

    /// <summary>
    /// Shared text buffer, emptied by setting Length to 0 before each build instead of allocating a
    /// new one.
    /// </summary>
    private StringBuilder _desc = new StringBuilder();

    //这里是预览用，直接弹：修改主属性部分的文本显示，以及技能部分文本的显示
    public void OnShowPreview(int itemId)
    {
        _chipInfo = null;
        _btnGradeUp.gameObject.SetActive(false);
        _btnChange.gameObject.SetActive(false);
        _rectSpecailAttriTips[0].gameObject.SetActive(false);
        _rectSpecailAttriTips[1].gameObject.SetActive(false);
        _attributes.gameObject.SetActive(false);
        _textMain.gameObject.SetActive(true);
        _captainText.gameObject.SetActive(false);
        _desc.Length = 0;
        cfg_team_chip chipInfo = Cfg.FleetChip.GetChipData(itemId);
        _icon.sprite = Cfg.FleetChip.GetChipIcon(itemId);
        _qua.color = _ColorConfig.GetQuaColorHSV(chipInfo.quality);
        _name.color = _ColorConfig.GetQuaColorHSV(chipInfo.quality);
        for (int i = 0; i < _slotLogo.Length; i++)
        {
            _slotLogo[i].gameObject.SetActive(false);
        }
        // A chip whose is_dog_food is 1 gets its full name and a fixed message, and the rest is
        // skipped; the bonus panels were already hidden above.
        if(chipInfo.is_dog_food == 1)
        {
            _name.text = chipInfo.name;
            _textMain.text = Lang.Get("此芯片无法升级，可在其他芯片升级时提供大量经验值。");
            _attributes.gameObject.SetActive(false);
            _previewCaptainText.gameObject.SetActive(false);
            return;
        }
        // Only the part before the first '-' is shown, e.g. "X-Y" shows "X"; a name without '-' is
        // shown whole.
        var names = chipInfo.name.Split('-');
        _name.text = names[0];
        _textMain.text = Lang.Get("芯片属性从激光秒伤、制空秒伤、激光防御、制空防御和载兵量中随机");
        //副属性展示舰长，每种芯片不一样
        _previewCaptainText.gameObject.SetActive(true);
        // Captains are gathered from every chip of the same sect and quality, and duplicates
        // across chips are skipped by id. captain_group is comma-separated integers; int.Parse
        // throws on any entry that is not a number.
        var tempList = Cfg.FleetChip.GetChipByTypeAndQuality(chipInfo.sect, chipInfo.quality);
        _desc.Append(Lang.Get("生效所需舰长(随机)："));
        List<int> checkExsitIDs = new List<int>();
        for (int i = 0; i < tempList.Count; i++)
        {
            if (string.IsNullOrEmpty(tempList[i].captain_group) == false)
            {
                List<int> array = tempList[i].captain_group.Split(',').Select(int.Parse).ToList();
                for (int j = 0; j < array.Count; j++)
                {
                    if (!checkExsitIDs.Contains(array[j]))
                    {
                        checkExsitIDs.Add(array[j]);
                        _desc.Append(Cfg.Captain.GetCaptainName(array[j]));
                        if (i < tempList.Count - 1)
                            _desc.Append("、"); //这种连续写法会导致一个问题，就是最后一个会多一个"、"
                                              //所以在下面加了一个检测，最后一个字符如果是"、"就移除
                    }
                }
            }
        }
        // The header was appended first, so the buffer is never empty here and the last-index read
        // is valid.
        if(_desc[_desc.Length - 1] == '、')
        {
            _desc.Remove(_desc.Length - 1, 1);
        }
        _previewCaptainText.text= _desc.ToString();
        // Reset so the skill bonus text below starts from an empty buffer.
        _desc.Length = 0;

        //主属性部分

        int mainAttriId;
        // main_attr_group is read as a single id; if it does not parse as an integer, the sect
        // bonus panel stays hidden.
        if (Int32.TryParse(chipInfo.main_attr_group, out mainAttriId))
        {
            _rectSpecailAttriTips[0].gameObject.SetActive(true);
            _textTipNames[0].text = Cfg.CaptSect.GetSectNameBySectId(chipInfo.sect);
            _textTipDescs[0].text = Lang.Get("{0}<Color=#CC33FF>(生效条件：在所有槽位上安装同流派芯片)</Color>", Cfg.FleetChip.GetChipAttributeDesc(mainAttriId));
            // Panel height follows its text: preferred height plus 110, e.g. a 40-unit text gives
            // a 150-unit panel.
            _rectSpecailAttriTips[0].sizeDelta = new Vector2(_rectSpecailAttriTips[0].sizeDelta.x, _textTipDescs[0].preferredHeight + 110);
        }
        else
        {
            _rectSpecailAttriTips[0].gameObject.SetActive(false);
        }
        // Only quality 6 and above show the skill bonus. Each comma-separated skill id's
        // description is appended with no separator, then the condition line is added.
        if(chipInfo.quality >= 6)
        {
            //加入技能属性部分文本
            _rectSpecailAttriTips[1].gameObject.SetActive(true);
            _textTipNames[1].text = Cfg.CaptSect.GetSectNameBySectId(chipInfo.sect);
            string[] skillAttriIds = chipInfo.skill_group.Split(',');
            foreach (var temp in skillAttriIds)
            {
                int attriId = Int32.Parse(temp);
                _desc.Append(Cfg.FleetChip.GetChipAttributeDesc(attriId));
            }
            _desc.Append(Lang.Get("<Color=#CC33FF>(生效条件：在所有槽位上安装同流派紫色品质芯片，且均达到15级)</Color>"));
            _textTipDescs[1].text = _desc.ToString();
            _rectSpecailAttriTips[1].sizeDelta = new Vector2(_rectSpecailAttriTips[1].sizeDelta.x, _textTipDescs[1].preferredHeight + 110);
        }
        else
        {
            _rectSpecailAttriTips[1].gameObject.SetActive(false);
        }
    }
    //这里是芯片详情的，影响到芯片更换、升级按钮
    public void OnShowDetail(P_FleetChipInfo chipInfo)
    {
        _chipInfo = chipInfo;
        _btnGradeUp.gameObject.SetActive(true);
        _btnChange.gameObject.SetActive(true);
        // The random-captain list belongs to preview mode; detail mode shows the instance's
        // required captain in _captainText instead.
        _previewCaptainText.gameObject.SetActive(false);
        int chipId = chipInfo.chip_id;
        _desc.Length = 0;
        cfg_team_chip config = Cfg.FleetChip.GetChipData(chipId);
        _icon.sprite = Cfg.FleetChip.GetChipIcon(chipId);
        _qua.color = _ColorConfig.GetQuaColorHSV(config.quality);
        _name.text = config.name;
        _name.color = _ColorConfig.GetQuaColorHSV(config.quality);

        for (int i = 0; i < _slotLogo.Length; i++)
        {
            _slotLogo[i].gameObject.SetActive(false);
        }
        if (config.is_dog_food == 1)
        {
            _name.text = config.name;
            _textMain.text = Lang.Get("此芯片无法升级，可在其他芯片升级时提供大量经验值。");
            _textMain.gameObject.SetActive(true);
            _captainText.gameObject.SetActive(false);
            _attributes.gameObject.SetActive(false);
            _rectSpecailAttriTips[0].gameObject.SetActive(false);
            _rectSpecailAttriTips[1].gameObject.SetActive(false);
            return;
        }
        _textMain.gameObject.SetActive(false);
        _captainText.gameObject.SetActive(true);
        _attributes.gameObject.SetActive(true);
        // config.slot is 1-based, so slot 1 lights element 0; a value outside 1 to 3 throws.
        _slotLogo[config.slot - 1].gameObject.SetActive(true);
        // The team id is passed here; the reward view calls the same helper without it.
        _captainText.text = Cfg.FleetChip.GetNeedCaptainDesc(chipInfo.captain_id, chipInfo.team_id);
        _attributes.text = FleetChipInfo.Instance.GetChipAttriText(chipInfo);
        string[] keyValuePair;
        // The helper returns a title and description pair, or null when the chip has no such
        // bonus, which hides the panel.
        keyValuePair = FleetChipInfo.Instance.GetChipMainAttriText(chipInfo);
        if (keyValuePair != null)
        {
            _rectSpecailAttriTips[0].gameObject.SetActive(true);
            _textTipNames[0].text = keyValuePair[0];
            _textTipDescs[0].text = keyValuePair[1];
            _rectSpecailAttriTips[0].sizeDelta = new Vector2(_rectSpecailAttriTips[0].sizeDelta.x, _textTipDescs[0].preferredHeight + 110);
        }
        else
        {
            _rectSpecailAttriTips[0].gameObject.SetActive(false);
        }
        keyValuePair = FleetChipInfo.Instance.GetChipSkillAttriText(chipInfo);
        if (keyValuePair != null)
        {
            _rectSpecailAttriTips[1].gameObject.SetActive(true);
            _textTipNames[1].text = keyValuePair[0];
            _textTipDescs[1].text = keyValuePair[1];
            _rectSpecailAttriTips[1].sizeDelta = new Vector2(_rectSpecailAttriTips[1].sizeDelta.x, _textTipDescs[1].preferredHeight + 110);
        }
        else
        {
            _rectSpecailAttriTips[1].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// The full detail view is built first, then the captain text is replaced with one built
    /// without a team id. The buttons are hidden afterwards because OnShowDetail turns them on, so
    /// this order matters.
    /// </summary>
    public void OnRewardShowDetail(P_FleetChipInfo chipInfo)
    {
        OnShowDetail(chipInfo);
        _captainText.text = Cfg.FleetChip.GetNeedCaptainDesc(chipInfo.captain_id);

        _btnGradeUp.gameObject.SetActive(false);
        _btnChange.gameObject.SetActive(false);
    }
}
