/*
 * View for one aggregator card. It shows the icon, mini icon, localized objective or completion
 * text, an optional progress bar, an action button, a lock overlay and two animators. Initialize
 * stores the panel's show and hide callbacks, subscribes to the card's UpdateContent event and
 * renders every part. The public UpdateContent(card) re-renders every part from newer card data.
 * The parameterless UpdateContent turns the card's event into OnContentUpdated, which the panel
 * uses to re-render itself. OnClick is a thin wrapper over the button's onClick listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ValroNex.Farm.Aggregator
{
    public class AggregatorPanelCard : MonoBehaviour
    {
        [Header("Components")] 
        [SerializeField]
        private Image mainIcon;
        [SerializeField]
        private Image miniIcon;
        [SerializeField]
        private Text descriptionText;
        [SerializeField]
        private GameObject buttonGo;

        [Header("Progress bar")] 
        [SerializeField]
        private GameObject progressBar;
        [SerializeField]
        private Image progressBarImage;
        [SerializeField]
        private Text progressBarText;

        [Header("Description Text")] 
        [SerializeField]
        private Color descriptionTextColor;
        [SerializeField]
        private Color completeTextColor;

        [Header("Button")] 
        [SerializeField]
        private Button button;
        [SerializeField]
        private Animator buttonAnimator;
        [SerializeField]
        private string pulseBoolKey;

        [Header("Complete Animation")]
        [SerializeField]
        private GameObject completeAnimObject;
        [SerializeField]
        private Animator completeAnimator;
        [SerializeField]
        private string completeAnimationKey;

        [SerializeField]
        private Image lockImage;

        private Action hidePanel;
        private Action showPanel;

        public void Initialize(AggregatorController.Card card, Action showPanel, Action hidePanel)
        {
            this.hidePanel = hidePanel;
            this.showPanel = showPanel;
            
            card.UpdateContent += UpdateContent;

            InitializeIcon(card);
            InitializeMiniIcon(card);
            InitializeText(card);
            InitializeProgressBar(card);
            InitializeButton(card);
            UpdateWinAnim(card);

            lockImage.gameObject.SetActive(!card.Available);
        }

        /// <summary>
        /// Handlers go straight onto button.onClick. InitializeButton's RemoveAllListeners also
        /// removes them whenever the button is active.
        /// </summary>
        public event UnityAction OnClick
        {
            add { button.onClick.AddListener(value); }
            remove { button.onClick.RemoveListener(value); }
        }

        public event UnityAction OnContentUpdated;

        private void InitializeIcon(AggregatorController.Card card)
        {
            // A null icon leaves the current sprite in place, either the prefab default or an
            // earlier card's icon.
            if (card.Icon != null)
            {
                mainIcon.sprite = card.Icon;
            }
        }

        private void InitializeText(AggregatorController.Card card)
        {
            var complete = card.IsComplete;            
            // Both message fields are localization keys resolved through Strings.Get. A complete
            // card also switches to the completion text colour.
            var textKey = complete ? card.MessageComplete : card.MessageObjective;
            var textColor = complete ? completeTextColor : descriptionTextColor;
            descriptionText.text = Strings.Get(textKey);
            descriptionText.color = textColor;
        }

        private void InitializeProgressBar(AggregatorController.Card card)
        {
            //Set value if it is not empty
            if (card.ItemsTotal.HasValue && card.ItemsReady.HasValue)
            {
                progressBar.SetActive(true);
                progressBarText.text = card.ItemsReady + "/" + card.ItemsTotal;
                progressBarImage.fillAmount = (float) card.ItemsReady.Value / card.ItemsTotal.Value;
            }

            // Hide progress bar by default
            else
            {
                progressBar.SetActive(false);
            }
        }

        private void InitializeButton(AggregatorController.Card card)
        {
            // The button appears only when the card has a Show action and is available. A locked
            // card shows the lock image and no button.
            var activeButton = (card.Show != null) && card.Available;
            buttonGo.gameObject.SetActive(activeButton);

            if (activeButton)
            {
                // Clearing first stops handlers from piling up when UpdateContent re-runs this
                // step for the same view.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    hidePanel();
                    // The panel is hidden before the card's window opens, and Show receives no
                    // completion callback.
                    card.Show(null);
                });
            }
            UpdateButtonAnimation(card);
        }

        /// <summary>
        /// This is the handler for the card's UpdateContent event. It just raises OnContentUpdated.
        /// </summary>
        private void UpdateContent()
        {
            if (OnContentUpdated != null)
            {
                OnContentUpdated();
            }
        }

        private void InitializeMiniIcon(AggregatorController.Card card)
        {
            var icon = card.MiniIcon;
            var active = (icon != null);
            miniIcon.gameObject.SetActive(active);

            if (active)
            {
                miniIcon.sprite = icon;
            }
        }

        private void UpdateButtonAnimation(AggregatorController.Card card)
        {
            buttonAnimator.SetBool(pulseBoolKey, card.IsComplete);
        }

        public void UpdateWinAnim(AggregatorController.Card card)
        {
            // The win animation plays for a finished card and also for one that only has enough
            // resources. The button pulse depends on IsComplete alone.
            var active = (card.IsComplete || card.IsEnoughResources);
            completeAnimObject.SetActive(active);
            completeAnimator.SetBool(completeAnimationKey, active);
        }

        /// <summary>
        /// Re-renders every part from the given card. It does not subscribe to that card's event.
        /// </summary>
        public void UpdateContent(AggregatorController.Card card)
        {
            InitializeIcon(card);
            InitializeMiniIcon(card);
            InitializeText(card);
            InitializeButton(card);
            InitializeProgressBar(card);
            UpdateButtonAnimation(card);
            UpdateWinAnim(card);

            lockImage.gameObject.SetActive(!card.Available);
        }
    }
}
