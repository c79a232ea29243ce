/*
 * Holds the serialized position, direction and visibility shared by board portals. Subclasses
 * override Type and extend Clone for their own fields. Only Position can be changed after
 * construction; Direction and Visible are read-only views of their fields.
 */
using UnityEngine;

namespace ValroNex.Match3
{
    [System.Serializable]
    public class Portal
    {
        [SerializeField]
        private Point position;
        [SerializeField]
        private Direction direction;
        [SerializeField]
        private bool visible;

        public Portal() { }

        public Portal(Point position, Direction direction, bool visible)
        {
            this.position = position;
            this.direction = direction;
            this.visible = visible;
        }

        /// <summary>
        /// MemberwiseClone keeps the runtime type, so subclass overrides can cast base.Clone() to
        /// their own type before copying their reference fields.
        /// </summary>
        public virtual Portal Clone()
        {
            var copy = this.MemberwiseClone() as Portal;
            copy.position = this.position;
            copy.direction = this.direction;
            copy.visible = this.visible;
            return copy;
        }

        public virtual PortalType Type => PortalType.Out;

        public Point Position 
        { 
            get => this.position;
            set => this.position = value;
        }

        public Direction Direction => this.direction;

        public bool Visible => this.visible;
    }
}
