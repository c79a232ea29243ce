/*
 * Shows a star rating by giving the first countStars objects the active sprite and the rest the
 * inactive one. With 5 stars and a count of 2, stars 1–2 are active and 3–5 inactive; a count of
 * zero or less makes all of them inactive, and a count above the length makes all of them active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    public class StarsSubPanel : WindowBehaviour
    {
        [SerializeField]
        private GameObject[] allStarsList;
        [SerializeField]
        private Sprite sprStarActive;
        [SerializeField]
        private Sprite sprStarNotActive;

        public void SetCount(int countStars)
        {
            for (int i = 0; i < allStarsList.Length; i++)
            {
                int star = i + 1;
                if (star <= countStars)
                {
                    allStarsList[i].GetComponent<Image>().sprite = sprStarActive;
                }
                else
                {
                    allStarsList[i].GetComponent<Image>().sprite = sprStarNotActive;
                }
            }
        }
    }
}
