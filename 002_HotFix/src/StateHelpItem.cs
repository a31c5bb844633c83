/*
 * Renders one ally help request in the help dialog and sends help for it. Refresh stores the
 * request. The help button's listener is set once in OnCreate and reads that stored request to
 * send help, then plays score particles on the open help dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateHelpItem : ListItem
{
    Image _headIcon;
    Text _itemName;
    Button _helpBtn;
    Slider _slider;
    Text _sliderText;

    P_StateHelpInfo _info;

    public override void OnCreate()
    {
        _headIcon = transform.FindImage("HeadImg/Icon");
        _itemName = transform.FindText("itemName");
        _helpBtn = transform.FindButton("HelpBtn");
        _slider = transform.Find<Slider>("Loading");
        _sliderText = transform.FindText("Loading/Text_exp");
        _helpBtn.onClick.SetListener(() =>
        {
            Singleton<StateHelpInfo>.Instance.GiveNewStateHelp(_info.help_id, (int score) =>
             {
                 // Example: a score of 45 gives 3 particles, 40 gives 2, and 0 gives none.
                 int showParticleNum = Mathf.CeilToInt(score / 20f);  //calculate how many particles shows
                 _D_StateHelp dialog = DialogManager.GetInstanceOfDialog<_D_StateHelp>();
                 if (dialog != null)
                 {
                     dialog.PlayHelpScoreAnimation(_helpBtn.transform.position, showParticleNum,50);
                 }
             });
        });
    }

    public void Refresh(P_StateHelpInfo info)
    {
        _info = info;
        bool isPlan = false;
        // A zero tid with a tlv of 3 or less counts as a plan entry; it is named by its type
        // through StateTactic and shown without a level.
        if (_info.tid == 0 && _info.tlv <= 3)
        {
            isPlan = true;
        }

        string name;
        if (isPlan)
        {
            name = Cfg.StateTactic.GetProduceName(info.type);
        }
        else
        {
            name = info.type == 1 ? Cfg.Building.GetBuildingName(info.tid) : Cfg.Tech.GetTechName(info.tid);
        }
        // When no name resolves, the method returns after _info is already updated, so the reused
        // row's text, icon and bar keep their previous values.
        if (name == null)
        {
            return;
        }
        _headIcon.sprite = Cfg.Role.GetHeadIcon(info.uphoto);
        string levelString = isPlan ? name : Lang.Get("Lv.{0} {1}", info.tlv, name);
        _itemName.text = string.Format("<color=#00CCFFFF>{0}</color> {1}", info.uname, levelString);
        _slider.value = info.help_count * 1f / info.max_count;
        _sliderText.text = string.Format("{0}/{1}", info.help_count, info.max_count);
    }
}
