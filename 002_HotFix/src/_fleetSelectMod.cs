/*
 * Drives one selectable fleet slot built from an ObjectGroup, made of a locked, a ready and a
 * selected button, two tag markers, and name and count texts. SetClose shows the slot as locked
 * and resets its type. SetBaseType unlocks the slot, names it and picks button sprites for the
 * type, and SetSelect then toggles between the selected and ready buttons. A click on the ready
 * button reports the slot's type at click time through the callback given to SetButtonClick.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal class _fleetSelectMod
{
    private BaseType _type = BaseType.Undefined;
    private ObjectGroup UI;
    private Button _locked;
    private Button _ready;
    private Button _selected;
    private GameObject _tag;
    private GameObject _tagNeedHelp;
    private Text _txtName0;
    private Text _txtName1;
    private Text _txtNum;
    private int _fleetNum;
    
    public BaseType baseType => this._type;
    
    /// <summary>
    /// The comparison goes through UnityEngine.Object, so a destroyed group also yields null.
    /// </summary>
    public GameObject gameObject => !((Object) this.UI != (Object) null) ? (GameObject) null : this.UI.gameObject;
    
    public _fleetSelectMod(ObjectGroup ui)
    {
        this.UI = ui;
        this._locked = ui.Get<Button>("_locked");
        this._ready = ui.Get<Button>("_ready");
        this._selected = ui.Get<Button>("_selected");
        this._tag = ui.Get<GameObject>("_tag");
        this._tagNeedHelp = ui.Get<GameObject>("_tagNeedHelp");
        this._txtName0 = ui.Get<Text>("_txtName0");
        this._txtName1 = ui.Get<Text>("_txtName1");
        this._txtNum = ui.Get<Text>("_txtNum");
        ui.Get<Text>("_txtLock").text = Lang.Get("未解锁");
    }
    
    /// <summary>
    /// The lambda reads baseType when clicked, not when registered, so a later SetBaseType or
    /// SetClose changes what is reported; each call adds another listener.
    /// </summary>
    public void SetButtonClick(System.Action<BaseType> callback) => this._ready.onClick.AddListener((UnityAction) (() => callback(this.baseType)));
    
    public void SetClose()
    {
        this._ready.gameObject.SetActive(false);
        this._selected.gameObject.SetActive(false);
        this._locked.gameObject.SetActive(true);
        this._tag.gameObject.SetActive(false);
        this._tagNeedHelp.gameObject.SetActive(false);
        this._fleetNum = 0;
        this._type = BaseType.Undefined;
    }
    
    public void SetNum(int num)
    {
        this._fleetNum = num;
        // Positive counts show _tag, negative counts show _tagNeedHelp, and zero hides both; the
        // raw number, sign included, goes to _txtNum.
        this._tag.gameObject.SetActive(this._fleetNum > 0);
        this._tagNeedHelp.gameObject.SetActive(this._fleetNum < 0);
        this._txtNum.text = num.ToString();
    }
    
    public void SetSelect(bool x)
    {
        this._selected.gameObject.SetActive(x);
        // Ready shows only when the slot is neither selected nor locked, so a closed slot stays
        // locked after it is deselected.
        this._ready.gameObject.SetActive(!x && !this._locked.gameObject.activeSelf);
    }
    
    public void SetBaseType(BaseType newType)
    {
        this._ready.gameObject.SetActive(true);
        this._locked.gameObject.SetActive(false);
        this._selected.gameObject.SetActive(false);
        this._type = newType;
        this._txtName0.text = GameText.GetBaseName(this._type);
        this._txtName1.text = GameText.GetBaseName(this._type);
        // Types other than the four listed keep whatever sprites the buttons already had.
        switch (this.baseType)
        {
            case BaseType.MainBase:
                this._ready.image.sprite = JDResources.Load<Sprite>("Button/btn_412");
                this._selected.image.sprite = JDResources.Load<Sprite>("Button/btn_413");
                break;
            case BaseType.Moon1:
                this._ready.image.sprite = JDResources.Load<Sprite>("Button/btn_418");
                this._selected.image.sprite = JDResources.Load<Sprite>("Button/btn_419");
                break;
            case BaseType.Moon2:
                this._ready.image.sprite = JDResources.Load<Sprite>("Button/btn_416");
                this._selected.image.sprite = JDResources.Load<Sprite>("Button/btn_417");
                break;
            case BaseType.DeadStar:
                this._ready.image.sprite = JDResources.Load<Sprite>("Button/btn_414");
                this._selected.image.sprite = JDResources.Load<Sprite>("Button/btn_415");
                break;
        }
    }
}
