/*
 * Carries the data for the three dog dialog kinds. Each subclass stores its constructor arguments
 * in read-only properties plus a matching Type tag, and DogDialogController picks the view by the
 * runtime class. IconBubbleDialog also has a writable IsHiding flag, which the controller sets
 * when another dialog covers the bubble.
 */
using System;

namespace ValroNex.Farm.UI.Dog
{
    public abstract class DogDialog
    {
        protected DogDialog()
        { }
    }

    public class SimpleDialog : DogDialog
    {
        /// <summary>
        /// Scale multiplies the text bubble's start scale and offset_y is added to its start Y
        /// position.
        /// </summary>
        public SimpleDialog(string text, float scale, float offset_y, System.Action onShown = null)
        {
            Text = text;
            Scale = scale;
            OffsetY = offset_y;
            Type = Type.Simple;
            OnShown = onShown;
        }

        public string Text { get; private set; }
        public float Scale { get; private set; }
        public float OffsetY { get; private set; }
        public Type Type { get; private set; }
        public Action OnShown { get; private set; }
    }

    public class NewAnimalsDialog : DogDialog
    {
        public NewAnimalsDialog(System.Action onShown = null)
        {
            Type = Type.NewAnimals;
            OnShown = onShown;
        }

        public Type Type { get; private set; }
        public Action OnShown { get; private set; }
    }

    public class IconBubbleDialog : DogDialog
    {
        public IconBubbleDialog(Icon icon, Priority priority, System.Action onShown = null)
        {
            Icon = icon;
            Priority = priority;
            IsHiding = false;
            Type = Type.IconBubble;
            OnShown = onShown;
        }

        public Icon Icon { get; private set; }
        public Priority Priority { get; private set; }
        /// <summary>
        /// IsHiding starts false and is then set only by the controller when another kind covers or
        /// re-shows the bubble.
        /// </summary>
        public bool IsHiding { get; set; }
        public Type Type { get; private set; }
        public Action OnShown { get; private set; }
    }
}
