/*
 * Wraps one support-arm slot that the caller builds from a Transform, not a ListItem. Refresh sets
 * the slot's id and the caller's callbacks, then hides the slot when the info is null or its level
 * is 0 or less. Otherwise it shows the chosen or unchosen button according to info.choose. Clicks
 * on the slot body or the unselect button report the id through the select callback, and the skill
 * button reports it through the skill callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using msg.proto.SmallStarActivity;

public class _Act2081SelectSupportArmItem
{
    public Transform transform { get; private set; }
    public GameObject gameObject => transform.gameObject;
    public int Id { get; private set; }
    public _Act2081SelectSupportArmItem(Transform t)
    {
        transform = t;
        _busy = transform.Find("Prop").gameObject;
        _empty = transform.Find("Empty").gameObject;
        _btnSelect = transform.Find<Button>("Prop/BtnSelect");
        _btnUnSelect = transform.Find<Button>("Prop/BtnUnselect");
        _btnSelect2 = transform.Find<Button>("Prop");
        _btnShowSkill = transform.Find<Button>("Prop/BtnShowSkill");
        // Both this button and the whole "Prop" node send the id to the same select callback, so
        // the caller decides what a click means.
        _btnUnSelect.onClick.AddListener(() =>
        {
            _selectCallback?.Invoke(Id);
        });
        _btnSelect2.onClick.AddListener(() =>
        {
            _selectCallback?.Invoke(Id);
        });
        _btnShowSkill.onClick.AddListener(ShowSkill);
    }

    private GameObject _busy;
    private GameObject _empty;
    private Button _btnSelect;
    private Button _btnUnSelect;
    private Button _btnSelect2;
    private Button _btnShowSkill;
    private Action<int> _selectCallback;
    private Action<int> _showSkillCallback;
    public void Refresh(int id,P_2081SupportArm info, Action<int> selectCallback, Action<int> showSkillCallback)
    {
        Id = id;
        // The callbacks are stored before the visibility check, so a hidden slot still holds the
        // latest ones.
        _selectCallback = selectCallback;
        _showSkillCallback = showSkillCallback;
        
        
        if (info == null || info.lv <= 0)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        _btnSelect.gameObject.SetActive(info.choose > 0);
        _btnUnSelect.gameObject.SetActive(info.choose == 0);
    }



    /// <summary>
    /// Switches the two buttons directly from a local selection, without new P_2081SupportArm data.
    /// </summary>
    public void SetSelected(bool isSelected)
    {
        _btnSelect.gameObject.SetActive(isSelected);
        _btnUnSelect.gameObject.SetActive(!isSelected);
    }
    
    private void ShowSkill()
    {
        _showSkillCallback?.Invoke(Id);
    }
   
}
