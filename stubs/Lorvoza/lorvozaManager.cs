// Stand-in for the publisher SDK's manager: support, terms, privacy and web pages are logged, not shown.
using UnityEngine;

public class lorvozaManager
{
    public static long UserId { get; private set; }

    public static void setUserID(long userId)
    {
        UserId = userId;
        Debug.Log("[lorvozaManager] user id " + userId);
    }

    public static void showSupport()
    {
        Debug.Log("[lorvozaManager] show support");
    }

    public static void showTerms()
    {
        Debug.Log("[lorvozaManager] show terms");
    }

    public static void showPrivacy()
    {
        Debug.Log("[lorvozaManager] show privacy");
    }

    public static void showWebBrowser(string url)
    {
        Debug.Log("[lorvozaManager] open " + url);
    }
}
