/*
 * Serialized art for level goals: one sprite for the extra goal and a table that matches chip
 * types to move-counter sprites.
 */
using UnityEngine;
using System.Linq;

namespace ValroNex.Match3.Settings.Graphics
{
    [CreateAssetMenu(fileName = "GoalSettings", menuName = "ValroNex/Match3/ViewGoalSettings", order = 0)]
    [Discord.InjectableAsset(Discord.InjectableScope.ProjectLifetimeSingle, "View/GoalSettings", AssetBundle = "match3/base")]
    public class GoalSettings : BaseScriptableObject
    {
        [SerializeField] private UnityEngine.Sprite fakeHiddenObject = null;

        [Header("Moves")]
        [SerializeField, OneLineProperty] private MovesSprite[] movesSprites = null;

        public Sprite GetExtraGoalSprite()
        {
            return fakeHiddenObject;
        }

        public Sprite GetMovesSprite(ChipType type)
        {
            // Uses the first entry whose type matches; First throws InvalidOperationException when
            // no entry has that type.
            return movesSprites.First(x => x.type == type).sprite;
        }
    }
}
