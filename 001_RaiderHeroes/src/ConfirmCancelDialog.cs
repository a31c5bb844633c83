/*
 * Opens a Confirm/Cancel alert through _AlertBase.SelectAlert, handing on both callbacks
 * unchanged.
 */
using System;

public static class ConfirmCancelDialog
{
    public static void Show(string title, string msg, Action onConfirm, Action onCancel)
    {
        _AlertBase.SelectAlert(title, msg, "Confirm", "Cancel", onConfirm, onCancel);
    }
}
