using System;
using System.Collections;
using UnityEngine;

namespace ValroNex.UI
{
    public static class NetworkConnection
    {
        public static IEnumerator CheckNetworkExist(Action<bool> onChecked)
        {
            yield return null;
            onChecked(Application.internetReachability != NetworkReachability.NotReachable);
        }
    }
}
