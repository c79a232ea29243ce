/*
 * Supplies the Unity GUIStyle for normal and for selected cheater buttons.
 */
using UnityEngine;

namespace ValroNex.Cheater
{
    public interface CheaterViewStylesGetter
    {
        GUIStyle ButtonStyle { get; }
        GUIStyle SelectedButtonStyle { get; }
    }
}
