/*
 * Tooltip that shows a title and description from the help config, sizes itself to the text and
 * places itself next to an anchor point. The HelpType overloads look up the config and call the
 * string overload. _type is set only for the length of that call, so the string overload can swap
 * the Glory title for the prosperity still needed to level up.
 */
using UnityEngine;
using UnityEngine.UI;
public class _D_Tips_HelpDesc : TipDialog
{
    private Text _nameText;
    private Text _descText;
    private RectTransform _contentTrans;

    private HelpType _type;


    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void InitRef()
    {
        _nameText = transform.Find<JDText>("Content/Text/Title");
        _descText = transform.Find<JDText>("Content/Text/TextDesc");
        _contentTrans = transform.Find<RectTransform>("Content");
    }

    public void OnShow(HelpType type, Vector3 itemPos, Direction direct, float width, Vector2 delta)
    {
        _type = type;
        
        cfg_help data = Cfg.Help.GetData((int)type);
        // When there is no config entry for the type, the tip closes instead of showing empty
        // text.
        if (data == null)
        {
            Close();
            return;
        }
        OnShow(data.title, data.desc, itemPos, direct, width, delta);

        // _type is reset so that later direct calls to the string overload do not get the Glory
        // title.
        _type = HelpType.None;
    }
    
    public void OnShow(HelpType type, Vector3 itemPos, Direction direct = Direction.LeftDown, float width = 400f)
    {
        // This overload uses a default offset of (-25, -25).
        OnShow(type, itemPos, direct, width, new Vector2(-25f, -25f));
    }
    public void OnShow(string title, string desc, Vector3 itemPos, Direction direct, float width, Vector2 delta)
    {
        _nameText.text = title;
        if (_type == HelpType.Glory)
        {
            P_StateGlory info = Singleton<LeagueInfo>.Instance.GloryInfo;
            _nameText.text = Lang.Get("升级还需{0}繁荣度", Cfg.State.GetNeedGloryToLvUp(info.p_lv, info.p_value));
        }
        _descText.text = desc;
        // The width is applied first so that preferredHeight is measured with the final wrapping.
        // Height is then text height plus 100, e.g. width 400 with 120 of text gives 400×220.
        _contentTrans.sizeDelta = new Vector2(width, _contentTrans.sizeDelta.y);
        float quality = _descText.preferredHeight;
        _contentTrans.sizeDelta = new Vector2(width, quality + 100);
        SetTipPos(itemPos, _contentTrans, direct, delta);
    }
}
