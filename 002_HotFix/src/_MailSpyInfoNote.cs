/*
 * Shows a note about spy data that was not obtained, or hides itself when there is nothing to
 * report. Show makes the panel visible, then checks in turn. A soldier value of -1 selects the
 * troops message; otherwise a null ship list selects the main fleet message. Otherwise, when
 * shield, defending ships and defending units are all missing, the harbor message is chosen, and
 * any other case hides the panel. Each message fills the {0} slot of one localized template with
 * the name of the missing section.
 */
using UnityEngine;
using UnityEngine.UI;


public class _MailSpyInfoNote : BindTransform
{
    private Text _textTitle;
    private Text _textContent;

    public _MailSpyInfoNote(Transform trans) : base(trans)
    {
        _textTitle = transform.Find<Text>("Text_title");
        _textContent = transform.Find<Text>("Text_desc");
    }

    public void Show(P_SpyMail _spyMail) 
    {
        transform.gameObject.SetActive(true);
        var str = Lang.Get("本次侦察未能侦察到{0}信息，可尝试再次侦察， 提高侦查等级或加大侦察力度有机会获得更多信息。");
        if (_spyMail.soldier != -1) // 主力战舰
        {
            if (_spyMail.ship != null) // 军港情报
            {
                if (_spyMail.yard_shield == -1 && _spyMail.def_ship == null && _spyMail.def_units == null)
                {
                    _textTitle.text = Lang.Get("军港情报");
                    _textContent.text = string.Format(str, Lang.Get("军港情报"));
                }
                else 
                {
                    transform.gameObject.SetActive(false);
                }
            }
            else // 主力战舰
            {
                _textTitle.text = Lang.Get("主力战舰");
                _textContent.text = string.Format(str, Lang.Get("主力战舰"));
            }
        }
        else // 兵力信息
        {
            _textTitle.text = Lang.Get("兵力信息");
            _textContent.text = string.Format(str, Lang.Get("兵力"));
        }
    }
}
