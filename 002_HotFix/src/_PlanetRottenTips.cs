/*
 * Corrosion tip label: pushes 2611 and 2612 end the corrosion with a final message. Refresh shows
 * the tip while BossInfo.corrosion_status is above 0 and names level 2 when boss is 1, or 12
 * otherwise. After either push, Refresh keeps the existing text and visibility unless the activity
 * info or the boss info is missing.
 */
using UnityEngine;
using UnityEngine.UI;
public class _PlanetRottenTips : JDBehaviour
{
    JDText _textTips;
    bool _isRottenEnd = false;
    public override void Awake()
    {
        _textTips = UguiExtension.Find<JDText>(transform, "Text");
        EventCenter.Instance.AddPushListener(2611, (opcode, dataStr) =>
        {
            _isRottenEnd = true;
            _textTips.text = Lang.Get("腐蚀已消除，恭喜您夺回星球");
        });
        EventCenter.Instance.AddPushListener(2612, (opcode, dataStr)=> {
            _isRottenEnd = true;
            _textTips.text = Lang.Get("未能消除世界Boss对星球的腐蚀，星球已归属于海盗");
        });
    }
    public void Refresh()
    {
        var actInfo = ActInfo_2072.Inst;
        if (actInfo == null || actInfo.BossInfo == null)
        {
            gameObject.SetActive(false);
            return;
        }
        if(!_isRottenEnd)
        {
            gameObject.SetActive(actInfo.BossInfo.corrosion_status > 0);
            _textTips.text = Lang.Get("所有{0}级星均被世界Boss腐蚀，请前往夺回您的星球", actInfo.BossInfo.boss == 1 ? 2 : 12);
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
