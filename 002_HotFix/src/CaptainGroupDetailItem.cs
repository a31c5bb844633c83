/*
 * Shows one skill row of a captain group: its name with progress, condition text, attribute text,
 * and which of three states it is in. OnCreate finds the child widgets and wires the unlock
 * button. Refresh stores the id and data that the button's listener later passes to
 * UnlockCaptainGroupBuff, so Refresh must run before any click.
 */
using UnityEngine.UI;
using UnityEngine;

public class CaptainGroupDetailItem : ListItem
{
    Text _nameText;
    Button _unlockBtn;
    Text _conditionText;
    Text _attrText;
    GameObject _signGo;
    GameObject _tipGo;

    int _id;
    CaptainGroupSkillData _data;

    public override void OnCreate()
    {
        _nameText = transform.Find<JDText>("Name");
        _conditionText = transform.Find<JDText>("Condition");
        _unlockBtn = transform.Find<Button>("Button");
        _attrText = transform.Find<JDText>("DescText");
        _signGo = transform.Find("Sign").gameObject;
        _tipGo = transform.Find("UnActive").gameObject;
        _unlockBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            Singleton<CaptainGroupInfo>.Instance.UnlockCaptainGroupBuff(_id, _data.Type, _data.Sum);
        });
    }

    public void Refresh(int id, CaptainGroupSkillData data)
    {
        _id = id;
        _data = data;

        // With Name "A", Count 2 and Sum 5 this shows "A （2/5)"; the opening bracket is full-width
        // and the closing one is ASCII.
        _nameText.text = string.Format("{0} （{1}/{2})", data.Name, data.Count, data.Sum);
        _conditionText.text = data.Desc;
        _attrText.text = data.AttrDesc;

        // An active skill shows only the sign. Otherwise the unlock button shows when IsAvailable
        // is true and the tip when it is false, so exactly one of them is visible.
        if (data.Active)
        {
            _signGo.SetActive(true);
            _tipGo.SetActive(false);
            _unlockBtn.gameObject.SetActive(false);
        }
        else
        {
            _signGo.SetActive(false);
            _tipGo.SetActive(!data.IsAvailable);
            _unlockBtn.gameObject.SetActive(data.IsAvailable);
        }
    }
}
