/*
 * Plain holder for the name and avatar sprite that UserProfileDialog displays.
 */
using UnityEngine;

namespace ValroNex.User.UI
{
    public class UserProfileData
    {
        public string name;
        public Sprite avatar;
    }
}
