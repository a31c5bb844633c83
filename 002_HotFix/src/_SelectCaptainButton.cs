/*
 * Wraps one captain filter tab button. The constructor takes the tab number from the digits in the
 * button's name and sends that number to the callback on click. CheckShow hides tabs that match no
 * captain in the given list. SetSelected highlights the tab whose number matches.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class _SelectCaptainButton
{
    public Transform transform { get { return _btn.transform; } }
    public GameObject gameObject { get { return _btn.gameObject; } }

    public int Tag { get; private set; }

    Button _btn;
    Image _img;
    Sprite _spNormal;
    Sprite _spSelect;
    Color _colNormal = new Color(0.3529412f, 0.87058824f, 1, 1);

    public _SelectCaptainButton(Button button, Action<int> btnCallback)
    {
        _btn = button;
        _img = _btn.GetComponent<Image>();
        _spSelect = JDResources.Load<Sprite>("Button/btn_499");
        _spNormal = JDResources.Load<Sprite>("Button/btn_500");

        int tag;
        // Strips every non-digit from the name. For example, "Btn_12" gives Tag 12. A name with no
        // digits gives an empty string, so the parse fails, Tag stays 0 and no click listener is
        // added.
        if(Int32.TryParse(Regex.Replace(button.name, "[^0-9]", ""), out tag))
        {
            Tag = tag;
            _btn.onClick.AddListener(() =>
            {
                if (btnCallback != null)
                {
                    btnCallback(Tag);
                }
            });
        }
    }

    public void CheckShow(List<int> captains, FromDialog dialog)
    {
        // Tag 0 is always shown, whatever the captain list holds.
        if (Tag == 0)
        {
            gameObject.SetActive(true);
            return;
        }

        List<int> cps = Cfg.Captain.GetCaptainsByTag(Tag);
        for (int i = 0; i < cps.Count; i++)
        {
            // When the dialog is _AlertInviteCaptain1, a tag above 100 is hidden. If the tag's
            // list is empty, the code below hides it as well.
            if(Tag > 100 && dialog == FromDialog._AlertInviteCaptain1)
            {
                gameObject.SetActive(false);
                return;
            }
            if (captains.Contains(cps[i]))
            {
                gameObject.SetActive(true);
                return;
            }
        }
        gameObject.SetActive(false);
    }

    public void SetSelected(int selectTag)
    {
        // The selected tab gets white and the select sprite. Every other tab gets the cyan tint
        // and the normal sprite.
        _img.color = Tag == selectTag ? Color.white : _colNormal;
        _img.sprite = Tag == selectTag ? _spSelect : _spNormal;
    }
}
