/*
 * Shows an animal's name label that fades in and out over fadeTime seconds. Two flags control it:
 * isVisible is set by Activate and follows the animal's fade-in and fade-out events, and
 * isVisibleForPhoto forces the label on and blocks hiding. Show does nothing unless one flag is
 * set, and it reads the name from the animal info each time. Activate must come before Show, which
 * uses animalInfo.
 */
namespace ValroNex.Farm.UI
{
    using DG.Tweening;
    using Discord;
    using ValroNex.Farm.Info;
    using ValroNex.Farm.MapObjects.Animals;
    using UnityEngine;
    using UnityEngine.UI;

    public class AnimalNameBanner : BaseMonoBehaviour, AnimalFadeInHandler, AnimalFadeOutHandler
    {
        [SerializeField]
        private Text animalName;

        [GetComponent(ComponentLocation.Self)]
        protected CanvasGroup canvasGroup;

        private AnimalInfo animalInfo;
        private bool isVisible;
        private bool isVisibleForPhoto;
        private float fadeTime = 0.8f;

        public void Activate(AnimalInfo info)
        {
            this.BuildUp();
            this.animalInfo = info;
            this.transform.localPosition = new Vector3(0f, 0f, 0f);
            this.canvasGroup.alpha = 0;
            this.isVisible = true;
        }

        public void Show()
        {
            if (!this.isVisible && !this.isVisibleForPhoto)
            {
                return;
            }

            this.animalName.text = this.animalInfo.Name;
            // Killing the running fade first keeps an opposite fade from overlapping this one.
            this.canvasGroup.DOKill();
            this.canvasGroup.DOFade(1, this.fadeTime);
        }

        public void Hide()
        {
            // Photo mode blocks hiding, so the label stays even when the animal fades out.
            if (!this.isVisibleForPhoto)
            {
                this.canvasGroup.DOKill();
                this.canvasGroup.DOFade(0, this.fadeTime);
            }
        }

        public void OnAnimalFadingIn(bool instantly)
        {
            this.isVisible = true;
        }

        public void OnAnimalFadingOut(bool instantly)
        {
            this.isVisible = false;
            this.Hide();
        }

        public void SetVisibleForPhoto(bool visible)
        {
            this.isVisibleForPhoto = visible;
            if (visible)
            {
                this.Show();
            }
            else
            {
                // Leaving photo mode hides the label even if isVisible is still true.
                this.Hide();
            }
        }
    }
}
