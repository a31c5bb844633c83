// A stand-in of the Bugly crash-reporting SDK, written from the project's callers (global, as they
// name it): a device service, so it records what it is given and sends nothing.
using System;
using System.Collections.Generic;

public static class BuglySDK
{
    public static string Uid { get; private set; }
    public static readonly List<string> Reports = new List<string>();

    public static void SetUid(string uid)
    {
        Uid = uid;
    }

    public static void ReportException(Exception exception, string extraMsg)
    {
        Reports.Add(extraMsg + " " + exception);
    }
}
