/*
 * Dialog for founding a league: the player picks an icon from a scrolling list or arrows, a flag
 * with arrows, types a name and confirms the cost. OnCreate fills the icon list once and wires the
 * buttons; OnShow resets both selections to 0, clears the name and sets which arrows are enabled.
 * Create checks the name, asks for confirmation and, if the item count is enough, sends name, icon
 * and flag and language code; on success it closes this dialog and the join list, then shows the
 * country dialog after glory info refreshes.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_Top_CreateLeague : Dialog {
    /// <summary>
    /// Matches exactly three ASCII letters of either case, so "abc" and "ABC" pass while "AB1" or
    /// "ABCD" fail.
    /// </summary>
    private readonly Regex _regexWord = new Regex("^[A-Za-z]{3}$");
    public override DialogDestroyPattern DestroyPattern { get { return DialogDestroyPattern.Delay; } }

    protected override void InitRef() {
        _btnIconLeft = transform.Find<Button>("content/Icon/BtnLeft", true);
        _btnIconRight = transform.Find<Button>("content/Icon/BtnRight", true);
        _btnFlagLeft = transform.Find<Button>("content/Flag/BtnLeft", true);
        _btnFlagRight = transform.Find<Button>("content/Flag/BtnRight", true);
        _icon = new _StateFlag(transform.Find("content/Flag/flag"));
        _inputLeagueName = transform.Find<InputField>("content/Input/InputField", true);
        _flagIconList = ListView.Create<_LeagueIconItem>(transform.Find("content/Icon/Scroll View"));
        _listRectTransform = _flagIconList.ScrollRect.GetComponent<RectTransform>();
        _btnCreate = transform.FindButton("content/BtnCreate");
    }
    public override bool IsFullScreen() {
        return false;
    }
    protected override void OnCreate() {

        _maxIconCount = _StateFlag.IconCount;
        _maxFlagCount = _StateFlag.FlagCount;
        for (int i = 0, count = _maxIconCount; i < count; i++) {
            // Each item gets its own index, the selection at the moment it is created and
            // SelectIcon as its click callback.
            _flagIconList.AddItem<_LeagueIconItem>().Refresh(i, _iconIndex, SelectIcon);
        }

        // Icon arrows rely on SelectIcon to update their enabled state; the flag arrows below do
        // it inline because SelectFlag does not.
        _btnIconLeft.onClick.AddListener(() => {
            SelectIcon(_iconIndex - 1);
        });
        _btnIconRight.onClick.AddListener(() => {
            SelectIcon(_iconIndex + 1);
        });
        _btnFlagLeft.onClick.AddListener(() => {
            SelectFlag(_flagIndex - 1);
            // Disabling an arrow at either end keeps _flagIndex within 0 to FlagCount - 1, since
            // SelectFlag does not clamp the index.
            _btnFlagLeft.interactable = _flagIndex > 0;
            _btnFlagRight.interactable = _flagIndex < _maxFlagCount - 1;
        });
        _btnFlagRight.onClick.AddListener(() => {
            SelectFlag(_flagIndex + 1);
            _btnFlagLeft.interactable = _flagIndex > 0;
            _btnFlagRight.interactable = _flagIndex < _maxFlagCount - 1;
        });

        _btnCreate.onClick.AddListener(() => {

            // 正则表达式判断输入的联盟名字的合法性
            var test = this._regexWord.IsMatch(_inputLeagueName.text);
            if (test == false) {
                Alert.Ok(Lang.Get("请输入3个英文字符组成联盟名称"));
                // An invalid name is cleared so the player must type a new one.
                _inputLeagueName.text = "";
            } else {

                // {0} takes the league name and {1} the cost of 400.
                var alert = Alert.YesNo(string.Format(Lang.Get("确定花费{1}氪晶创建联盟{0}吗？"), _inputLeagueName.text, CreateLeagueCost));
                alert.SetYesCallback(() => {
                    // The cost is checked against item 10 before any request; when the count is
                    // short no request is sent, but the confirmation still closes.
                    if (ItemHelper.IsCountEnough(10, CreateLeagueCost)) {
                        // Icon and flag indices are joined by a bar, so icon 2 with flag 5 is sent
                        // as "2|5".
                        Singleton<LeagueInfo>.Instance.CreateLeague(_inputLeagueName.text, "{0}|{1}".Fmt(_iconIndex, _flagIndex), LangManager.GetCurrentLangCode(), data => {
                            Close();
                            DialogManager.CloseDialog<_D_JoinLeagueList>();
                            Singleton<LeagueInfo>.Instance.RefreshStateGloryInfo(() => {
                                if (!DialogManager.IsDialogShown<_D_Country>()) {
                                    DialogManager.Show<_D_Country>().OnShow();
                                }
                            });
                        });
                    }
                    alert.Close();
                });
            }
        });

        // Upper-cases the name when editing ends, so a name entered as "abc" is shown and sent as
        // "ABC".
        _inputLeagueName.onEndEdit.AddListener(value => {
            _inputLeagueName.text = value.ToUpper();
        });

        // Channge -> Close
        AddEvent(EventCenter.Instance.LeagueChange, () => { if (DialogManager.IsDialogShown<_D_Top_CreateLeague>()) Close(); });
    }
    private void SelectIcon(int index) {
        _iconIndex = index;
        _icon.SetIcon(_iconIndex);

        for (int i = 0, count = _flagIconList._listItems.Count; i < count; i++) {
            var x = (_LeagueIconItem)_flagIconList._listItems[i];
            x.CheckSelect(_iconIndex);
            if (x.Index == _iconIndex) {
                // offsetX is the content shift that lines the selected item up with the viewport's
                // position; max and min are how far the content can still move right or left
                // before its edge passes the viewport.
                float offsetX = _listRectTransform.localPosition.x - _listRectTransform.InverseTransformPoint(x.transform.position).x;
                var content = _flagIconList.ScrollRect.content;
                var max = -content.localPosition.x;
                float min = content.rect.width + content.localPosition.x - _listRectTransform.rect.width;
                // A shift that fits the room in its direction is applied as is; otherwise the
                // content is pinned to its left end (x 0) or right end (viewport width minus
                // content width). Example: a 500-wide viewport over 1200-wide content pins the
                // right end at -700.
                if (offsetX > 0 && offsetX <= max || offsetX < 0 && -offsetX <= min) {
                    content.localPosition += Vector3.right * offsetX;
                } else if (offsetX > 0){
                    content.localPosition = new Vector3(0, content.localPosition.y, content.localPosition.z);
                } else if (offsetX < 0) {
                    content.localPosition = new Vector3(_listRectTransform.rect.width - content.rect.width,
                        content.localPosition.y, content.localPosition.z);
                }
            }
        }
        // Disabling the arrows at the ends keeps arrow selection within 0 to IconCount - 1.
        _btnIconLeft.interactable = _iconIndex > 0;
        _btnIconRight.interactable = _iconIndex < _maxIconCount - 1;
    }
    private void SelectFlag(int index) {
        _flagIndex = index;
        _icon.SetFlag(_flagIndex);
    }
    /// <summary>
    /// Selecting icon 0 also scrolls the list back so the first icon is in view.
    /// </summary>
    public void OnShow() {
        _iconIndex = 0;
        _flagIndex = 0;
        SelectIcon(_iconIndex);
        SelectFlag(_flagIndex);
        _inputLeagueName.text = "";
        _btnIconLeft.interactable = _iconIndex > 0;
        _btnIconRight.interactable = _iconIndex < _maxIconCount - 1;
        _btnFlagLeft.interactable = _flagIndex > 0;
        _btnFlagRight.interactable = _flagIndex < _maxFlagCount - 1;
    }

    // control
    int _iconIndex;
    int _flagIndex;
    int _maxIconCount;
    int _maxFlagCount;
    Button _btnFlagLeft;
    Button _btnFlagRight;
    Button _btnIconLeft;
    Button _btnIconRight;
    _StateFlag _icon;    
    ListView _flagIconList;
    RectTransform _listRectTransform;
    InputField _inputLeagueName;
    Button _btnCreate;
    /// <summary>
    /// Count of item 10 checked before creating, also shown in the confirmation text.
    /// </summary>
    const int CreateLeagueCost = 400;
}
