public enum FromDialog
{
    /// <summary>
    /// Implicit values 0 to 3; reordering changes them.
    /// </summary>
    _D_Top_SelectCaptain,
    _D_CaptainHome,
    _D_Top_SelectCertainCaptain,
    _AlertInviteCaptain1,

}
