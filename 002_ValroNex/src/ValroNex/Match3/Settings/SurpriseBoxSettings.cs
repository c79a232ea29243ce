/*
 * Serializable setup for surprise boxes: candidate points for drop items and for random placement,
 * a list of actions, and weighted bonus kinds.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace ValroNex.Match3.Settings
{
    [Serializable]
    public class SurpriseBoxSettings
    {
        [SerializeField]
        public List<Point> dropItemPoints = new List<Point>();
        [SerializeField]
        public List<Point> randomPoints = new List<Point>();

        [SerializeField]
        public List<SurpriseBoxAction> actions = new List<SurpriseBoxAction>();

        /// <summary>
        /// These are weights, not percentages. The defaults sum to 135, so when SurpriseBoxHandler
        /// falls back to a bonus, Seeker is picked with odds of 35 in 135.
        /// </summary>
        [SerializeField]
        public List<SurpriseBoxBonusPossibility> bonusPossibilities = new List<SurpriseBoxBonusPossibility>()
        {
            new SurpriseBoxBonusPossibility {type = ChipBonusType.Seeker, possibility = 35},
            new SurpriseBoxBonusPossibility {type = ChipBonusType.Horizontal, possibility = 35},
            new SurpriseBoxBonusPossibility {type = ChipBonusType.Vertical, possibility = 35},
            new SurpriseBoxBonusPossibility {type = ChipBonusType.AOEStage1, possibility = 30},
        };
    }
}
