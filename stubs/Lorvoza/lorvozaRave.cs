// Stand-in for the publisher SDK's Rave sign-in: the player has a local id kept in PlayerPrefs; signing in attaches an
// account id at once and, as the SDK does, tells the game through the "RaveCallbackHandler" object; logging out drops it.
using UnityEngine;

public class lorvozaRave
{
    private const string LocalIdKey = "lorvozaRave.localId";
    private const string AccountIdKey = "lorvozaRave.accountId";

    public static string currentRaveId()
    {
        if (isAuthenticated())
        {
            return PlayerPrefs.GetString(AccountIdKey);
        }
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
        return PlayerPrefs.HasKey(AccountIdKey);
    }

    public static void presentSignIn()
    {
        if (!isAuthenticated())
        {
            PlayerPrefs.SetString(AccountIdKey, "rave" + System.Guid.NewGuid().ToString("N"));
            PlayerPrefs.Save();
        }
        SendStatus("RaveLoggedIn");
    }

    public static void presentProfile()
    {
        Debug.Log(isAuthenticated() ? "[lorvozaRave] profile of " + currentRaveId() : "[lorvozaRave] profile: not signed in");
    }

    public static void logoutCurrentUser()
    {
        if (!isAuthenticated())
        {
            Debug.Log("[lorvozaRave] logout: not signed in");
            return;
        }
        PlayerPrefs.DeleteKey(AccountIdKey);
        PlayerPrefs.Save();
        SendStatus("RaveLoggedOut");
    }

    private static void SendStatus(string status)
    {
        var handler = GameObject.Find("RaveCallbackHandler");
        if (handler != null)
        {
            handler.SendMessage("OnRaveStatusChanged", status);
        }
    }
}
