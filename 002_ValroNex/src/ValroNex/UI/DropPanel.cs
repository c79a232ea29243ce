/*
 * Slides a drop panel on screen showing one of three zones (gift, inventory or remove) and slides
 * it away again. It uses DOTween anchor-position tweens on an axis chosen by the inspector
 * orientation, and it can also place a mock image.
 */
using Discord;
using ValroNex.Audio;
using ValroNex.UI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ValroNex.UI
{
    [InjectableSceneObject]
    public class DropPanel : BaseMonoBehaviour
    {
        public enum Mode { Inventory, Gift, Remove }
        public Mode CurrentMode { get; private set; }

        [SerializeField]
        private GameObject giftZone;

        [SerializeField]
        private GameObject inventoryZone;

        [SerializeField]
        private GameObject removeZone;

        [SerializeField]
        private RawImage mockImage;

        [SerializeField]
        private ScreenOrientation orientation;

        [GetComponent(ComponentLocation.Self)]
        private RectTransform rectTransform;

        protected void Awake()
        {
            BuildUp();
        }

        public void Show(Mode mode)
        {
            // Killing running tweens stops a pending Hide so its OnComplete cannot deactivate the
            // panel that is being shown.
            GetComponent<RectTransform>().DOKill();
            gameObject.SetActive(true);
            CurrentMode = mode;

            // turn all zones off
            giftZone.SetActive(false);
            inventoryZone.SetActive(false);
            removeZone.SetActive(false);

            // Only the zone for the chosen mode is turned back on.
            switch (mode)
            {
                case Mode.Gift:
                    giftZone.SetActive(true);
                    break;
                case Mode.Inventory:
                    inventoryZone.SetActive(true);
                    break;
                case Mode.Remove:
                    removeZone.SetActive(true);
                    break;
            }

            // Portrait slides Y to 150 and other orientations slide X to -150 over 0.5 s; Hide
            // moves to the opposite sign on the same axis.
            if (orientation == ScreenOrientation.Portrait)
            {
                GetComponent<RectTransform>().DOAnchorPosY(150, 0.5f);
            }
            else
            {
                GetComponent<RectTransform>().DOAnchorPosX(-150, 0.5f);
            }


        }

        public void Hide()
        {
            if (orientation == ScreenOrientation.Portrait)
            {
                // The object is deactivated only once the slide finishes.
                GetComponent<RectTransform>().DOAnchorPosY(-150, 0.5f).OnComplete(() => {
                    gameObject.SetActive(false);
                });
            }
            else
            {
                GetComponent<RectTransform>().DOAnchorPosX(150, 0.5f).OnComplete(() => {
                    gameObject.SetActive(false);
                });
            }
        }

        /// <summary>
        /// tex defaults to null, so a call without a texture clears the image; pos is a world-space
        /// position.
        /// </summary>
        public void SetupMockImage(bool enabled, Vector3 pos, Texture tex = null)
        {
            mockImage.enabled = enabled;
            mockImage.texture = tex;
            mockImage.transform.position = pos;
        }
    }
}
