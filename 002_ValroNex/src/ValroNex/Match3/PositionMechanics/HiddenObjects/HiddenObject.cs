/*
 * Pairs a hidden picture's placement settings with a collected flag. The flag only ever goes from
 * false to true, through Collect. Clone copies both the settings and the flag.
 */
using System;

namespace ValroNex.Match3.PositionMechanics.HiddenObjects
{
    public class HiddenObject : ICloneable
    {
        private HiddenObjectSettings settings;

        public HiddenObject(HiddenObjectSettings settings)
        {
            this.settings = settings;
        }

        public HiddenObjectSettings Settings
        {
            get
            {
                return settings;
            }
        }

        public bool Collected { get; private set; }

        public void Collect()
        {
            Collected = true;
        }

        /// <summary>
        /// Typed shortcut over Clone, so callers get a HiddenObject without casting the object
        /// result.
        /// </summary>
        public HiddenObject clone
        {
            get
            {
                return Clone() as HiddenObject;
            }
        }

        public object Clone()
        {
            HiddenObject hiddenObject = new HiddenObject(this.Settings);
            hiddenObject.Collected = this.Collected;
            return hiddenObject;
        }

        /// <summary>
        /// Judges collection from the board through HiddenObjectsMechanic's cell check, not from
        /// the Collected flag.
        /// </summary>
        public static bool IsCollected(Field field, HiddenObject hiddenObject)
        {
            return HiddenObjectsMechanic.IsHiddenObjectCollected(field, hiddenObject);
        }
    }
}
