/*
 * Sets the backdrop sprite when Initialize is called, using the started level's type and index to
 * pick a resource path from the background settings.
 */
using Discord;
using UnityDI;
using UnityEngine;

namespace ValroNex.Match3.View
{
    // The board's backdrop: the picture Match3BackgroundSettings names for the level.
    public class BackgroundBehaviour : BaseMonoBehaviour, Background
    {
        [Dependency]
        protected Reference<Match3BackgroundSettings> settings;
        [Dependency]
        protected IMatch3Controller match3Controller;

        [SerializeField]
        private SpriteRenderer spriteRenderer;

        private void Awake()
        {
            BuildUp();
        }

        public void Initialize()
        {
            var level = match3Controller.StartedLevel;
            var entry = settings.Value.GetBackgroundInfo(level.Type, match3Controller.LevelIndex);
            // Resources.Load returns null when no Sprite exists at that path, which leaves the
            // renderer with no sprite.
            spriteRenderer.sprite = Resources.Load<Sprite>(entry);
        }
    }
}
