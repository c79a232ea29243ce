using Discord;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Farm.Aggregator
{
    /// <summary>The farm's button that opens and closes the task list.</summary>
    public class AggregatorButton : BaseMonoBehaviour
    {
        [Dependency] protected Reference<AggregatorPanel> panel;

        private AggregatorPanel aggregatorPanel;

        private void Awake()
        {
            BuildUp();
            var button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(Click);
            }
        }

        // The panel hides itself after its first frame, and hidden it is no longer found: take it now.
        private void Start()
        {
            aggregatorPanel = panel.Value;
        }

        public void Click()
        {
            aggregatorPanel.Click();
        }
    }
}
