public static class _3D_CtrlsLib
{
    /// <summary>
    /// The sorting order that full-screen pages are placed above.
    /// </summary>
    public const int PageSortLine = 10000;
}
