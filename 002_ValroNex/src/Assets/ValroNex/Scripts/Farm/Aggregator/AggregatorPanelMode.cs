/*
 * Mode group view: a localized title plus cards reparented under a background, with a separator
 * prefab between neighbours. Every frame, the root and background are resized to the layout's
 * preferred size. Cards returns the live list that AggregatorPanel flattens when it matches views
 * to source cards.
 */
using System.Collections.Generic;
using Discord;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Farm.Aggregator
{
    public class AggregatorPanelMode : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField]
        private RectTransform root;
        [SerializeField]
        private RectTransform background;
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private VerticalLayoutGroup verticalLayout;

        [UnityDI.Dependency]
        private AggregatorSettings settings;

        private readonly List<AggregatorPanelCard> modeCards = new List<AggregatorPanelCard>();

        /// <summary>
        /// Dependencies are injected on the first Initialize call. The check on settings skips
        /// injection once it has been done.
        /// </summary>
        private void BuildUp()
        {
            if (settings == null)
            {
                Core.BuildUp(this);
            }
        }

        public void Initialize(string mode, IEnumerable<AggregatorPanelCard> cards)
        {
            BuildUp();

            titleText.text = Strings.Get(mode);
            var index = 0;
            // Clearing first makes Cards reflect only the latest Initialize call.
            modeCards.Clear();
            var separatorPrefab = settings.SeparatorPrefab;

            foreach (var card in cards)
            {
                // Adds a separator before every card except the first. Three cards get two
                // separators.
                if (index++ > 0)
                {
                    Instantiate(separatorPrefab, background);
                }
                // Resetting the local transform after reparenting puts each card at the layout's
                // default position, rotation and scale.
                card.transform.SetParent(background);
                card.transform.localPosition = Vector3.zero;
                card.transform.localRotation = new Quaternion();
                card.transform.localScale = Vector3.one;

                modeCards.Add(card);
            }
        }

        public List<AggregatorPanelCard> Cards { get { return modeCards; } }

        // Update size
        private void Update()
        {
            // Root and background share the size so the background always covers the whole layout.
            var size = new Vector2(
                verticalLayout.preferredWidth, verticalLayout.preferredHeight);
            root.sizeDelta = size;
            background.sizeDelta = size;
        }
    }
}
