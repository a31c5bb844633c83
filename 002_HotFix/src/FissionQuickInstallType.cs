/// <summary>
/// What FissionQuickInstallCanUse tells the quick buttons: a positive value shows the quick-install tip, zero hides it.
/// </summary>
public enum FissionQuickInstallType
{
    Hide = 0,
    Home = 1,
}
