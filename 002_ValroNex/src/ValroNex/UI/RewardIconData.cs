using UnityEngine;

namespace ValroNex.UI
{
    public class RewardIconData
    {
        public Sprite sprite;
        public GameObject target;
    }
}
