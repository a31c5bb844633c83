/*
 * Lets the player filter chips by name family: OnShow lists an empty-tag entry plus one entry for
 * each distinct name prefix among owned chips that can be equipped, and choosing any entry passes
 * its tag to the callback and closes.
 */
using UnityEngine.UI;
using System.Collections.Generic;

class _D_Top_ScreenChip : Dialog
{
    private ListView _listView;
    private string _tag = string.Empty;
    private System.Action<string> _callback;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_ScreenChipItem>(transform.Find("Main/Scroll View"));
    }

    protected override void OnCreate()
    {

    }

    public void OnShow(string defaultTag, System.Action<string> callback)
    {
        _tag = defaultTag;
        _callback = callback;
        _listView.Clear();
        // The empty tag stands for no filter; the row labels it with the localized text for all.
        _listView.AddItem<_ScreenChipItem>().Refresh(string.Empty, _tag, OnSelect);

        var chipList = Singleton<FleetChipInfo>.Instance.ChipInfoList;
        HashSet<string> dic = new HashSet<string>();
        for (int i = 0; i < chipList.Count; i++)
        {
            var chip = chipList[i];
            var chipInfo = Cfg.FleetChip.GetChipData(chip.chip_id);
            if (chipInfo.slot == 0)     // 过滤不可装备芯片
                continue;
            // The family is the text before the first '-', e.g. a name "Alpha-3" gives "Alpha"; a
            // name without '-' is used whole.
            var strProcess = chipInfo.name.Split('-');
            string name = strProcess[0];
            // The set keeps each family once, in the order first met in ChipInfoList.
            if (!dic.Contains(name))
            {
                dic.Add(name);
                _listView.AddItem<_ScreenChipItem>().Refresh(name, _tag, OnSelect);
            }
        }
    }

    private void OnSelect(string nameTag)
    {
        _callback?.Invoke(nameTag);
        Close();
    }
}

class _ScreenChipItem : ListItem
{
    private JDText _textName;
    private UnityEngine.UI.Button _btnSelect;
    private UnityEngine.UI.Image _imgBack;
    private string _name;
    private System.Action<string> _callback;
    public override void OnCreate()
    {
        _textName = transform.Find<JDText>("Text", true);
        _btnSelect = transform.GetComponent<UnityEngine.UI.Button>();
        _imgBack = transform.GetComponent<UnityEngine.UI.Image>();

        _btnSelect.onClick.AddListener(() =>
        {
            _callback?.Invoke(_name);
        });
    }

    public void Refresh(string name, string selectName, System.Action<string> callback)
    {
        _name = name;
        _callback = callback;
        _textName.text = string.IsNullOrEmpty(_name) ? Lang.Get("全部") : _name;
        // The row whose name equals the current tag gets the highlighted sprite; an empty default
        // tag highlights the first row.
        _imgBack.sprite = JDResources.Load<UnityEngine.Sprite>(selectName == _name ? "Button/btn_499" : "Button/btn_500");
    }
}
