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

        private void Awake()
        {
            BuildUp();
            var button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(Click);
            }
        }

        public void Click()
        {
            panel.Value.Click();
        }
    }
}
