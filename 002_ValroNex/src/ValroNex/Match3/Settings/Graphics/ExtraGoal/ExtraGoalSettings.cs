/*
 * Holds per-resource sprite sets for match-3 goals as a Unity asset and looks them up at run time.
 * Arrays filled in the editor pair a Wishes.Resource with either a single UI icon (simple goals)
 * or drop-item and hidden-object sprite groups (extra goals). A caller passes a resource, and the
 * matching getter scans the relevant array in order and returns the first entry whose resource
 * compares equal. A miss is logged through Log.Error and yields null, so callers must handle null.
 * Background sprites are chosen separately by a single flag.
 */
using Discord;
using UnityEngine;
using Wishes = ValroNex.Wishes;

namespace ValroNex.Match3.Settings.Graphics.ExtraGoal
{
    /// <summary>
    /// Sprite group for a drop-item extra goal; the fields are set in the inspector and exposed
    /// read-only, so values come only from serialized data.
    /// </summary>
    [System.Serializable]
    public class DropItemSprites
    {
        [SerializeField]
        private Sprite sprite;

        [SerializeField]
        private Sprite accessory;

        [SerializeField]
        private Sprite uiIcon;

        public Sprite Sprite
        {
            get { return sprite; }
        }

        public Sprite Accessory
        {
            get { return accessory; }
        }

        public Sprite UiIcon
        {
            get { return uiIcon; }
        }
    }

    /// <summary>
    /// Hidden-object counterpart of DropItemSprites, without an accessory sprite.
    /// </summary>
    [System.Serializable]
    public class HiddenObjectSprites
    {

        [SerializeField]
        private Sprite sprite;

        [SerializeField]
        private Sprite uiIcon;

        public Sprite Sprite
        {
            get { return sprite; }
        }

        public Sprite UiIcon
        {
            get { return uiIcon; }
        }
    }

    [System.Serializable]
    public class SimpleGoalSprites
    {
        [SerializeField]
        private Sprite uiIcon;

        public Sprite UiIcon
        {
            get { return uiIcon; }
        }
    }

    /// <summary>
    /// CreateAssetMenu lets an instance be created from the Unity editor's Create menu under the
    /// given menu path.
    /// </summary>
    [CreateAssetMenu(fileName = "ExtraGoalSettings", menuName = "ValroNex/Match3/ExtraGoalSettings", order = 0)]
    [InjectableAsset(InjectableScope.Local, "View/ExtraGoalSettings", AssetBundle = "match3/base")]
    public class ExtraGoalSettings : BaseScriptableObject
    {
        [System.Serializable]
        public class SimpleGoalEntry
        {
            [SerializeField]
            private Wishes.Resource resource;

            [SerializeField, OneLineProperty(DrawTitle = false)]
            private SimpleGoalSprites simpleGoal;

            public Wishes.Resource Resource
            {
                get { return resource; }
            }

            public SimpleGoalSprites SimpleGoal
            {
                get { return simpleGoal; }
            }
        }

        /// <summary>
        /// One row of the icons array: each resource carries both its drop-item and its
        /// hidden-object sprites, so both extra goal getters search the same rows.
        /// </summary>
        [System.Serializable]
        public class ExtraGoalEntry
        {
            [SerializeField]
            private Wishes.Resource resource;

            [SerializeField, OneLineProperty(DrawTitle = false, Space = 1)]
            private DropItemSprites dropItem;

            [SerializeField, OneLineProperty(DrawTitle = false, Space = 1)]
            private HiddenObjectSprites hiddenObject;

            public Wishes.Resource Resource
            {
                get { return resource; }
            }

            public DropItemSprites DropItem
            {
                get { return dropItem; }
            }

            public HiddenObjectSprites HiddenObject
            {
                get { return hiddenObject; }
            }
        }

        /// <summary>
        /// Searched only by GetSimpleGoalSettings.
        /// </summary>
        [SerializeField]
        private SimpleGoalEntry[] simpleGoals;

        /// <summary>
        /// Shared by GetDropItemSettings and GetHiddenObjectSettings; if a resource appears in two
        /// rows, the earlier row wins in both getters.
        /// </summary>
        [SerializeField]
        private ExtraGoalEntry[] icons;

        [SerializeField]
        private Sprite baseBack;

        [SerializeField]
        private Sprite hiddenBack;

        public DropItemSprites GetDropItemSettings(Wishes.Resource resource)
        {
            // Scans in array order and returns at the first match, so later duplicates are never
            // reached.
            for (int i = 0; i < icons.Length; ++i)
            {
                ExtraGoalEntry entry = icons[i];
                if (entry.Resource == resource)
                    return entry.DropItem;
            }
            // Reached only when no row matches; the error is logged and null returned instead of
            // throwing, so a missing row shows up as a null sprite group at the caller.
            Discord.Log.Error("Can't find extra goal settings for resource {0}", resource);
            return null;
        }

        public HiddenObjectSprites GetHiddenObjectSettings(Wishes.Resource resource)
        {
            for (int i = 0; i < icons.Length; ++i)
            {
                ExtraGoalEntry entry = icons[i];
                if (entry.Resource == resource)
                    return entry.HiddenObject;
            }
            Discord.Log.Error("Can't find extra goal settings for resource {0}", resource);
            return null;
        }

        /// <summary>
        /// Same pattern as the extra goal getters, but over simpleGoals and with its own message,
        /// so misses in the two tables can be told apart in the log.
        /// </summary>
        public SimpleGoalSprites GetSimpleGoalSettings(Wishes.Resource resource)
        {
            for (int i = 0; i < simpleGoals.Length; ++i)
            {
                SimpleGoalEntry entry = simpleGoals[i];
                if (entry.Resource == resource)
                    return entry.SimpleGoal;
            }
            Discord.Log.Error("Can't find simple goal settings for resource {0}", resource);
            return null;
        }

        /// <summary>
        /// true selects hiddenBack and false selects baseBack; either can be null if it was left
        /// unassigned in the asset.
        /// </summary>
        public Sprite GetGoalBackgroundSprite(bool isHiddenObject)
        {
            return isHiddenObject ? hiddenBack : baseBack;
        }
    }
}
