/*
 * Popup panel that lists the aggregator's cards, grouped into one mode panel per non-empty group.
 * Show activates the panel, raises the aggregator_window_opened trigger, subscribes UpdatePanel to
 * contentUpdater.Updated and renders. Hide deactivates the panel and resets that delegate to null.
 * A render rebuilds every mode and card object when nothing has been built yet or the card count
 * has changed. Otherwise it pushes fresh data into the existing views, matched by position. Each
 * frame, Update resizes the content rect to the layout's preferred size.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Discord;
using ValroNex.FarmQuests;
using ValroNex.Triggers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ValroNex.Farm.Aggregator
{
    [InjectableSceneObject]
    public class AggregatorPanel : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField]
        private RectTransform content;
        [SerializeField]
        private VerticalLayoutGroup verticalLayout;

        [UnityDI.Dependency]
        private TriggerSystem triggerSystem;
        [UnityDI.Dependency]
        private UIContentUpdater contentUpdater;
        [UnityDI.Dependency]
        private AggregatorController aggregator;
        [UnityDI.Dependency]
        private AggregatorSettings aggrSettings;

        private bool isCreated;
        private readonly List<AggregatorPanelMode> panelModes = new List<AggregatorPanelMode>();

        public bool IsShowed { get; private set; }

        private void Awake()
        {
            // Fills the UnityDI.Dependency fields. Show, Hide and UpdatePanel all rely on them.
            Core.BuildUp(this);

            IsShowed = false;
        }

        private void OnDisable()
        {
            // Assigning null drops every handler on Updated, not only UpdatePanel.
            contentUpdater.Updated = null;
        }

        private IEnumerator Start()
        {
            // The panel stays active until the first fixed-update step and is then hidden through
            // the normal Hide path. That path also sets IsShowed and clears Updated.
            yield return new WaitForFixedUpdate();
            Hide();
        }

        public void Click()
        {
            if (gameObject.activeSelf)
            {
                Hide();
            }

            else
            {
                Show();
            }
        }

        private void Show()
        {
            gameObject.SetActive(true);
            triggerSystem.NotifyEventHappened(TriggerEvents.aggregator_window_opened, 1);
            // Hide resets Updated to null, so after a Hide the next Show starts with a single
            // UpdatePanel handler.
            contentUpdater.Updated += UpdatePanel;
            IsShowed = true;
            UpdatePanel();
        }

        private void UpdatePanel()
        {
            var aggrCards = GetAggregatorCards();
            var allCards = GetCards();

            Check.NotNull(aggrCards, "Aggregator Cards are null");
            Check.NotNull(allCards, "View Cards are null");

            // Example: with 3 source cards and 3 views, each view is refreshed in place. If a
            // fourth card appears, everything is destroyed and rebuilt. Empty groups add nothing
            // to either flattened array, so the two orders line up.
            if (!isCreated || aggrCards.Length != allCards.Length)
            {
                CreateContent();
            }

            else
            {
                UpdateContent(aggrCards, allCards);
            }
        }

        private void Hide()
        {
            gameObject.SetActive(false);
            IsShowed = false;
            contentUpdater.Updated = null;
        }

        private void CreateContent()
        {
            var modePrefab = aggrSettings.ModePrefab;
            var cardPrefab = aggrSettings.CardPrefab;
            ClearModePanels();

            // Empty groups are skipped, so every mode panel gets at least one card and
            // cards.First() below cannot fail.
            foreach (var group in aggregator.Cards)
            {
                var cards = group.ToList();
                var anyAvailableCard = cards.Any();
                if (!anyAvailableCard) continue;
                
                var panelCards = new List<AggregatorPanelCard>();

                // Instantiate cards
                foreach (var card in cards)
                {
                    // The card is created unparented at the origin. AggregatorPanelMode.Initialize
                    // later reparents it and resets its local transform.
                    var cardGo = Instantiate(cardPrefab, Vector3.zero, new Quaternion());
                    var panelCard = cardGo.GetComponent<AggregatorPanelCard>();
                    // The card receives Show and Hide so that its own button can close this panel
                    // before it opens the card's window.
                    panelCard.Initialize(card, Show, Hide);
                    // Hide is added to the card button's onClick. The button's own handler also
                    // calls hidePanel, so a click still hides the panel after InitializeButton
                    // clears the listeners.
                    panelCard.OnClick += Hide;
                    // When the source card raises UpdateContent, the view forwards it here and the
                    // whole panel re-renders.
                    panelCard.OnContentUpdated += UpdatePanel;
                    panelCards.Add(panelCard);
                }

                // Instantiate mode panel
                var modeGo = Instantiate(modePrefab, transform);
                var panelMode = modeGo.GetComponent<AggregatorPanelMode>();
                // The mode title key comes from the first card of the group.
                panelMode.Initialize(cards.First().Mode, panelCards);
                panelModes.Add(panelMode);
            }

            isCreated = true;
        }

        /// <summary>
        /// Pairs views with source cards by index. This assumes equal lengths, which UpdatePanel
        /// checks before calling.
        /// </summary>
        private void UpdateContent(AggregatorController.Card[] aggrCards, AggregatorPanelCard[] allCards)
        {
            var length = aggrCards.Length;
            var i = 0;
            while (i < length)
            {
                allCards[i].UpdateContent(aggrCards[i]);
                i++;
            }
        }

        // Update size
        private void Update()
        {
            // Runs every frame so the content rect always matches what the layout group wants. The
            // scroll area then follows cards being added or resized.
            content.sizeDelta = new Vector2(verticalLayout.preferredWidth, verticalLayout.preferredHeight);
        }

        private AggregatorController.Card[] GetAggregatorCards()
        {
            return aggregator.Cards.SelectMany(x => x).ToArray();
        }

        private AggregatorPanelCard[] GetCards()
        {
            return panelModes.SelectMany(x => x.Cards).ToArray();
        }

        private void ClearModePanels()
        {
            foreach (var item in panelModes)
            {
                var go = item.gameObject;
                // DestroyImmediate removes the mode objects, and the cards parented under them, at
                // once. The rebuild in the same call then starts from an empty hierarchy.
                DestroyImmediate(go);
            }

            panelModes.Clear();
        }
    }
}
