/// <summary>
/// The language in use: the sub version's language where it has one, else the major version's.
/// </summary>
public class LangMgr
{
    public static LangMgr Ins { get; } = new LangMgr();

    public string Lang { get; private set; }

    public void Init(string majorLang, string subLang)
    {
        Lang = string.IsNullOrEmpty(subLang) ? majorLang : subLang;
    }
}
