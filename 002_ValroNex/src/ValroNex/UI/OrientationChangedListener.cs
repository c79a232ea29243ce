/*
 * Listener contract that builds itself from another GameObject.
 */
using UnityEngine;

namespace ValroNex.UI
{
    public interface OrientationChangedListener
    {
        void BuildFrom(GameObject other);
    }
}
