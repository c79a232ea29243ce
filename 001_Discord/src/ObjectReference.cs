/*
 * Creates a plain object of a chosen type with Activator, then passes it to Core.BuildUp for
 * injection.
 */
using System;
using UnityDI;

namespace Discord
{
    internal class ObjectReference<TBase> : Reference<TBase>
    {
        private Type type;

        /// <summary>
        /// With no argument, the created type is TBase itself, so TBase must be a concrete class.
        /// </summary>
        public ObjectReference()
        {
            type = typeof(TBase);
        }

        public ObjectReference(Type type)
        {
            this.type = type;
        }

        protected override void ResetValue()
        {
            base.ResetValue();
        }

        protected override void CreateValue()
        {
            base.CreateValue();
            // Activator.CreateInstance needs a public parameterless constructor, and the cast
            // fails if type is not assignable to TBase.
            value = (TBase)Activator.CreateInstance(type);

            Core.BuildUp(value);
        }
    }
}
