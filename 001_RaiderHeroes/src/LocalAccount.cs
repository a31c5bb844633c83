using UnityEngine;

/// <summary>
/// The account of the local platform, which logs in without an SDK.
/// </summary>
public class LocalAccount : MonoBehaviour
{
    public static string Account = "local";
    public static string Passwords = "";
}
