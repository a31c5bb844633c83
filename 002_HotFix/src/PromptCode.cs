/// <summary>
/// PromptInfo codes of the confirm dialogs.
/// </summary>
public enum PromptCode
{
    BuyGold = 9, // buying an item for gold, as _D_BuyProp asks it
}
