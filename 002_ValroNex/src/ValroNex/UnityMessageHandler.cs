using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValroNex
{
    /// <summary>
    /// The object the native side sends its messages to; the Escape (Android back) key runs the latest registered action.
    /// </summary>
    public class UnityMessageHandler : MonoBehaviour
    {
        public static readonly List<Action> EscapeActions = new List<Action>();

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && EscapeActions.Count > 0)
            {
                EscapeActions[EscapeActions.Count - 1]();
            }
        }
    }
}
