/*
 * Fills one row of the player's own help-request list: Refresh turns a P_StateHelpInfo into a type
 * label, a name line and a progress bar. The row's widgets are looked up once in OnCreate, so
 * Refresh relies on OnCreate having run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyStateHelpItem : ListItem
{
    Text _typeText;
    Text _nameText;
    Slider _slider;
    Text _sliderText;

    public override void OnCreate()
    {
        _typeText = transform.FindText("typeText");
        _nameText = transform.FindText("nameText");
        _slider = transform.Find<Slider>("Loading");
        _sliderText = transform.FindText("Loading/Text_exp");
    }

    public void Refresh(P_StateHelpInfo info)
    {
        bool isAccelerate = false;
        // Odd types take the build branch and even ones the research branch, and types above 2 are
        // accelerations, so 1 is a plain build, 2 plain research, 3 a build acceleration and 4 a
        // research acceleration.
        bool isBuild=info.type%2==1;
        if (info.type > 2)
        {
            isAccelerate = true;
        }

        // The cast to float comes before the division; integer division would give 0 for 3/5
        // instead of 0.6.
        _slider.value = (float)info.help_count / info.max_count;
        _sliderText.text = string.Format("{0}/{1}", info.help_count, info.max_count);
        string baseTypeStr;
        switch (info.baseType)
        {
            case 0:
                baseTypeStr=Lang.Get("基地");
                break;
            case 1:
                baseTypeStr=Lang.Get("行星");
                break;
            case 2:
                baseTypeStr=Lang.Get("月球");
                break;
            case 3:
                baseTypeStr=Lang.Get("死星");
                break;
            default:
                baseTypeStr="";
                break;
        }

        if(isBuild){
            _typeText.text=Lang.Get("{0}建造",baseTypeStr);
            _nameText.text = isAccelerate ? Cfg.StateTactic.GetProduceName(1) : 
                string.Format(Lang.Get("Lv.{0} {1}"), info.tlv, Cfg.Building.GetBuildingName(info.tid));
        }else{
            _typeText.text=Lang.Get("{0}研发",baseTypeStr);
            _nameText.text = isAccelerate ? Cfg.StateTactic.GetProduceName(2) : 
                string.Format(Lang.Get("Lv.{0} {1}"), info.tlv, Cfg.Tech.GetTechName(info.tid));
        }
    }
}
