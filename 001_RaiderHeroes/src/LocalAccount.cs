using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The account of the local platform, which logs in without an SDK: the tester types it into the
/// prefab's fields.
/// </summary>
public class LocalAccount : MonoBehaviour
{
    public static string Account = "local";
    public static string Passwords = "";

    public InputField InputAccount;
    public InputField InputPasswords;

    void Awake()
    {
        InputAccount.onEndEdit.AddListener(text => Account = text);
        InputPasswords.onEndEdit.AddListener(text => Passwords = text);
    }
}
