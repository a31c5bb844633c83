/// <summary>
/// Client settings read at start.
/// </summary>
public static class ModelHelper
{
    public class Config
    {
        /// <summary>
        /// The SDK's exit dialog is used only within this many seconds of the last exit.
        /// </summary>
        public int Display_SdkExit_MaxSecond = 3;
    }

    public static readonly Config InitConfig = new Config();
}
