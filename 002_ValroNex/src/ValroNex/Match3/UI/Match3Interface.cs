/*
 * Holds the match-3 HUD sub-panels and exposes them as read-only properties. BuildFrom runs the
 * base copy, then passes each sub-panel the same-typed sub-panel of the other interface, so their
 * state carries over to this layout. The hint panel is not copied.
 */
using ValroNex.UI;
using UnityEngine;

namespace ValroNex.Match3.UI
{
    public class Match3Interface : PanelBehaviour
    {
        [SerializeField]
        private GoalsWithCounter goalPanel;
        [SerializeField]
        private MovesCounter movesPanel;
        [SerializeField]
        private LevelNumber levelPanel;
        [SerializeField]
        private Boosters boostersPanel;
        [SerializeField]
        private Pause pausePanel;
        [SerializeField]
        private CoinsPanel coinsPanel;
        [SerializeField]
        private HintPanel hintPanel;

        protected override void Awake()
        {
            base.Awake();
        }

        public GoalsWithCounter GoalPanel { get { return goalPanel; } }
        public MovesCounter MovesPanel { get { return movesPanel; } }
        public LevelNumber LevelPanel { get { return levelPanel; } }
        public Boosters BoosterPanel { get { return boostersPanel; } }
        public Pause PausePanel { get { return pausePanel; } }
        public CoinsPanel CoinsPanel { get { return coinsPanel; } }
        public HintPanel HintPanel { get { return hintPanel; } }     

        /// <summary>
        /// The goal panel call has no effect because its BuildFrom is empty, so goals must be set
        /// again through SetGoals.
        /// </summary>
        public override void BuildFrom(GameObject other)
        {
            base.BuildFrom(other);
            var mif = other.GetComponent<Match3Interface>();

            GoalPanel.BuildFrom(mif.GoalPanel.gameObject);
            MovesPanel.BuildFrom(mif.MovesPanel.gameObject);
            LevelPanel.BuildFrom(mif.LevelPanel.gameObject);
            BoosterPanel.BuildFrom(mif.BoosterPanel.gameObject);
            PausePanel.BuildFrom(mif.PausePanel.gameObject);
            this.CoinsPanel.BuildFrom(mif.CoinsPanel.gameObject);
        }
    }
}
