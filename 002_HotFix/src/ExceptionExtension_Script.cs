/*
 * Extension that shows an alert for an exception when localOnly is false or the platform is the
 * editor. Unless report is false, it also reports the exception with the extra message; the log
 * line before reporting compiles away unless LOG_ON is defined.
 */
using System;


internal static class ExceptionExtension_Script
{
    /// <summary>
    /// 自定义_异常信息抛出Alert
    /// </summary>
    /// <param name="exception"></param>
    /// <param name="extraMsg"></param>
    public static void ShowAlert(this Exception exception, string extraMsg = null, bool localOnly = true, bool report = true)
    {
        if (!localOnly || PlatformSdk.PlatformType == PlatformType.Editor)
        {
            JDDefaultExceptionHandle.ShowExceptionAlert(exception, extraMsg);
        }
        if (report)
        {
            Debug.Log("准备去调用BuglySDK");
            BuglySDK.ReportException(exception, extraMsg);
        }
    }
}
