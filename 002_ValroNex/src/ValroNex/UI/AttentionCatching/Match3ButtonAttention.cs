/*
 * Adds wish icons and a tutorial trigger to the animator attention effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI.AttentionCatching
{
    public class Match3ButtonAttention : AnimatorAttention
    {
        [SerializeField] private Image[] wishIcons = new Image[0];
        [SerializeField] private string tutorialTrigger = "Tutorial";

        public void Init(Sprite[] icons)
        {
            // Shows one image per icon, in order, and hides the rest; e.g. 3 images with 2 icons
            // shows images 0 and 1. Extra icons are ignored.
            for (int i = 0; i < wishIcons.Length; i++)
            {
                wishIcons[i].gameObject.SetActive(i < icons.Length);
                if (i < icons.Length)
                    wishIcons[i].sprite = icons[i];
            }
        }

        public void PlayTutorialAnim()
        {
            SetTrigger(tutorialTrigger);
        }
    }
}
