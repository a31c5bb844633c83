/*
 * Lets the player change the league's name and its flag, where the flag is an icon index plus a
 * background flag index stored together in the league info as the string "icon|flag". OnCreate
 * builds one list entry per available icon and wires the arrow, modify and input handlers. OnShow
 * must then be called to parse the stored string, select both parts and fill in the current name.
 * SelectIcon updates the preview, the list highlight, the list scroll and the icon arrows, while
 * SelectFlag only updates the preview. The modify button validates the name, compares both parts
 * with the stored info and asks for confirmation before sending the change.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_ChangeLeagueFlagName : Dialog
{
    private Button        _btnFlagLeft;
    private Button        _btnFlagRight;
    private Button        _btnIconLeft;
    private Button        _btnIconRight;
    private _StateFlag    _icon;
    private ListView      _flagIconList;
    private RectTransform _listRectTransform;
    private InputField    _inputLeagueName;
    private Button        _btnModify;

    private int _iconIndex;
    private int _flagIndex;
    private int _maxIconCount;
    private int _maxFlagCount;

    /// <summary>
    /// Accepts exactly three ASCII letters in either case: "abc" and "ABC" pass, while "AB1", "AB"
    /// and "ABCD" fail.
    /// </summary>
    private readonly Regex _regexWord = new Regex("^[A-Za-z]{3}$");

    public override DialogDestroyPattern DestroyPattern => DialogDestroyPattern.Delay;

    protected override void InitRef()
    {
        _btnIconLeft       = transform.Find<Button>("content/Icon/BtnLeft");
        _btnIconRight      = transform.Find<Button>("content/Icon/BtnRight");
        _btnFlagLeft       = transform.Find<Button>("content/Flag/BtnLeft");
        _btnFlagRight      = transform.Find<Button>("content/Flag/BtnRight");
        _icon              = new _StateFlag(transform.Find("content/Flag/flag"));
        _inputLeagueName   = transform.Find<InputField>("content/Input/InputField");
        _flagIconList      = ListView.Create<_LeagueIconItem>(transform.Find("content/Icon/Scroll View"));
        _listRectTransform = _flagIconList.ScrollRect.GetComponent<RectTransform>();
        _btnModify         = transform.FindButton("content/BtnModify");
    }

    public override bool IsFullScreen() => false;

    protected override void OnCreate()
    {
        // Cached so the arrow handlers can keep indices inside 0 to count minus one by disabling
        // the buttons at each end.
        _maxIconCount = _StateFlag.IconCount;
        _maxFlagCount = _StateFlag.FlagCount;
        for (int i = 0, count = _maxIconCount; i < count; i++)
        {
            // _iconIndex here is only the field's current value; the real selection is applied
            // later by OnShow through SelectIcon. Passing SelectIcon lets a tap on an item select
            // it.
            _flagIconList.AddItem<_LeagueIconItem>().Refresh(i, _iconIndex, SelectIcon);
        }

        // These handlers do no clamping themselves; SelectIcon disables the left arrow at index 0
        // and the right arrow at the last index, so the index cannot leave the valid range.
        _btnIconLeft.onClick.AddListener(() => { SelectIcon(_iconIndex - 1); });
        _btnIconRight.onClick.AddListener(() => { SelectIcon(_iconIndex + 1); });
        _btnFlagLeft.onClick.AddListener(() =>
        {
            SelectFlag(_flagIndex - 1);
            // The arrow state is set here because SelectFlag does not touch the buttons, unlike
            // SelectIcon.
            _btnFlagLeft.interactable  = _flagIndex > 0;
            _btnFlagRight.interactable = _flagIndex < _maxFlagCount - 1;
        });
        _btnFlagRight.onClick.AddListener(() =>
        {
            SelectFlag(_flagIndex + 1);
            _btnFlagLeft.interactable  = _flagIndex > 0;
            _btnFlagRight.interactable = _flagIndex < _maxFlagCount - 1;
        });

        _btnModify.onClick.AddListener(() =>
        {
            // An invalid name clears the field and sends nothing.
            if (!_regexWord.IsMatch(_inputLeagueName.text))
            {
                Alert.Ok(Lang.Get("请输入3个英文字符组成联盟名称"));
                _inputLeagueName.text = "";
                return;
            }

            // Built in the same "icon|flag" form that OnShow parses, so icon 3 with flag 5 gives
            // "3|5" and compares directly with info.icon.
            var newFlag       = string.Format("{0}|{1}", _iconIndex, _flagIndex);
            var newLeagueName = _inputLeagueName.text;
            var info          = Singleton<LeagueInfo>.Instance.Info;
            if (newFlag == info.icon && newLeagueName == info.name)
            {
                Alert.Ok(Lang.Get("联盟名与旗帜未修改"), "League");
                return;
            }

            _AlertYesNo alert;
            // Both parts being unchanged was handled above, so an equal flag here means only the
            // name changed, and an equal name means only the flag changed.
            if (newFlag == info.icon)
            {
                alert = Alert.YesNo(Lang.Get("确定花费{0}氪晶修改联盟名吗？", 100), "League");
            }
            else if (newLeagueName == info.name)
            {
                alert = Alert.YesNo(Lang.Get("确定花费{0}氪晶修改联盟旗帜吗？", 100), "League");
            }
            else
            {
                alert = Alert.YesNo(Lang.Get("确定花费{0}氪晶修改联盟名和联盟旗帜吗？", 100), "League");
            }

            alert.SetYesCallback(() =>
            {
                // Only the prompt closes here; the dialog itself closes once the modify request's
                // callback runs.
                alert.Close();
                Singleton<LeagueInfo>.Instance.ModifyLeagueNameAndFlag(newLeagueName, newFlag, data => { Close(); });
            });
        });

        AddEvent(EventCenter.Instance.LeagueChange, () =>
        {
            // On a league change, this dialog closes only while the create-league dialog is shown.
            if (DialogManager.IsDialogShown<_D_Top_CreateLeague>())
            {
                Close();
            }
        });

        // The regex also accepts lowercase, so this only normalises the name to uppercase before
        // it is sent.
        _inputLeagueName.onEndEdit.AddListener(value => { _inputLeagueName.text = value.ToUpper(); });
    }

    private void SelectIcon(int index)
    {
        _iconIndex = index;
        _icon.SetIcon(_iconIndex);
        for (int i = 0, count = _flagIconList._listItems.Count; i < count; i++)
        {
            var item = (_LeagueIconItem)_flagIconList._listItems[i];
            item.CheckSelect(_iconIndex);
            if (item.Index == _iconIndex)
            {
                // Horizontal distance by which the content must move to bring the selected item to
                // the viewport's reference x.
                float offset     = _listRectTransform.localPosition.x - _listRectTransform.InverseTransformPoint(item.transform.position).x;
                var   content    = _flagIconList.ScrollRect.content;
                // leftSpace is how far the content can move right before its left edge reaches x =
                // 0. rightSpace is how much content still lies past the viewport's right edge.
                float leftSpace  = -content.localPosition.x;
                float rightSpace = content.rect.width + content.localPosition.x - _listRectTransform.rect.width;
                // If the shift fits, it is applied as is; otherwise the content is pinned to its
                // start or end. Example: viewport 600, content 1000 at x = -200 gives 200 of space
                // on each side, so an offset of 300 pins the content at x = 0.
                if (offset > 0f && offset <= leftSpace || offset < 0f && -offset <= rightSpace)
                {
                    content.localPosition += Vector3.right * offset;
                }
                else if (offset > 0f)
                {
                    content.localPosition = new Vector3(0f, content.localPosition.y, content.localPosition.z);
                }
                else if (offset < 0f)
                {
                    // Right end: content x = viewport width − content width, for example 600 −
                    // 1000 = −400.
                    content.localPosition = new Vector3(_listRectTransform.rect.width - content.rect.width,
                                                        content.localPosition.y,
                                                        content.localPosition.z);
                }
            }
        }

        _btnIconLeft.interactable  = _iconIndex > 0;
        _btnIconRight.interactable = _iconIndex < _maxIconCount - 1;
    }

    private void SelectFlag(int index)
    {
        _flagIndex = index;
        _icon.SetFlag(_flagIndex);
    }

    public void OnShow()
    {
        // Expects two integer parts separated by '|'; int.Parse throws on any other form.
        var parts = Singleton<LeagueInfo>.Instance.Info.icon.Split('|');
        _iconIndex = int.Parse(parts[0]);
        _flagIndex = int.Parse(parts[1]);
        // SelectIcon also sets the icon arrows; the flag arrows must be set below because
        // SelectFlag does not.
        SelectIcon(_iconIndex);
        SelectFlag(_flagIndex);
        _inputLeagueName.text = Singleton<LeagueInfo>.Instance.Info.name;

        _btnIconLeft.interactable  = _iconIndex > 0;
        _btnIconRight.interactable = _iconIndex < _maxIconCount - 1;
        _btnFlagLeft.interactable  = _flagIndex > 0;
        _btnFlagRight.interactable = _flagIndex < _maxFlagCount - 1;
    }
}
