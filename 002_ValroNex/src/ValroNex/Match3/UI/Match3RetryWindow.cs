/*
 * Fills the lost-level window from a Data object passed to Initialize and reports the player's
 * choice through NotifySubmit or NotifyCancel before closing. The lives text first shows the count
 * carried in Data; SetActualHeartsCount later replaces it with the controller's current value, or
 * ∞ for infinite lives.
 */
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using ValroNex.UI;
using ValroNex.Utils;

namespace ValroNex.Match3.UI
{
    // The lost-level window: the goals that were left and the lives before and after the loss;
    // Retry submits, Close cancels.
    public class Match3RetryWindow : WindowBehaviour
    {
        public class Data
        {
            public ReadOnlyArray<Goal> goals;
            public bool hasHidden;
            public int oldLivesCount;
        }

        [Dependency]
        protected IMatch3Controller match3Controller;

        [GetComponentInChildren(ChildName = "Goals")]
        private GoalsWithCounter goalsPanel;
        [GetComponentInChildren(ChildName = "TextLife")]
        private Text heartsCount;
        [GetComponentInChildren(ChildName = "Retry")]
        private Button retryButton;
        [GetComponentInChildren(ChildName = "Close")]
        private Button closeButton;

        protected override void Awake()
        {
            base.Awake();
            // Each button notifies before Close, so listeners learn the choice while the window is
            // still open.
            retryButton.onClick.AddListener(() => { NotifySubmit(); Close(); });
            closeButton.onClick.AddListener(() => { NotifyCancel(); Close(); });
        }

        public override void Initialize(object data)
        {
            var retryData = (Data)data;
            // The second argument is 2 when the level had hidden objects and 0 otherwise. Data
            // that is not a Match3RetryWindow.Data throws InvalidCastException at the cast above.
            goalsPanel.SetGoals(retryData.goals, retryData.hasHidden ? 2 : 0);
            heartsCount.text = retryData.oldLivesCount.ToString();
        }

        public void SetActualHeartsCount()
        {
            heartsCount.text = match3Controller.HasInfiniteLives ? "∞" : match3Controller.Lives.ToString();
        }
    }
}
