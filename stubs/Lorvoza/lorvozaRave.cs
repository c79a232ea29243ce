// Stand-in for the publisher SDK's Rave sign-in: nobody signs in; the player has a local id kept in PlayerPrefs.
using UnityEngine;

public class lorvozaRave
{
    private const string LocalIdKey = "lorvozaRave.localId";

    public static string currentRaveId()
    {
        var id = PlayerPrefs.GetString(LocalIdKey, string.Empty);
        if (string.IsNullOrEmpty(id))
        {
            id = System.Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(LocalIdKey, id);
            PlayerPrefs.Save();
        }
        return id;
    }

    public static bool isAuthenticated()
    {
        return false;
    }

    public static void presentSignIn()
    {
        Debug.Log("[lorvozaRave] sign-in is not available: not signed in");
    }

    public static void presentProfile()
    {
        Debug.Log("[lorvozaRave] profile is not available: not signed in");
    }

    public static void logoutCurrentUser()
    {
        Debug.Log("[lorvozaRave] logout: not signed in");
    }
}
