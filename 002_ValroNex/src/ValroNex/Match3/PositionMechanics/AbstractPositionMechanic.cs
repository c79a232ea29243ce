/*
 * Base for all position mechanics. ProcessPosition pushes the parent onto a stack, runs Process
 * when NeedProcess allows it, then pops the parent. AddModification peeks the top parent, lets it
 * pass its delays to the modification, and forwards the result to the injected delegate. Nested
 * calls, such as neighbour processing, restore the outer parent when they return. Calling
 * AddModification with no ProcessPosition in progress makes Peek throw.
 */
using ValroNex.Match3.FieldModifications;
using System.Collections;
using System.Collections.Generic;

namespace ValroNex.Match3.PositionMechanics
{
    public abstract class AbstractPositionMechanic : PositionMechanic
    {
        private AddModification AddModificationDelegate;
        private Stack<ModificationParent> parents;

        public AbstractPositionMechanic(AddModification addModification)
        {
            AddModificationDelegate = addModification;
            parents = new Stack<ModificationParent>();
        }

        public virtual void ProcessPosition(ModificationParent parent, Point position, Field activeField, ProcessInfo info, int? chipsRemoved = null)
        {
            parents.Push(parent);
            if (NeedProcess(activeField, position, info))
            {
                Process(activeField, position, info, chipsRemoved);
            }
            parents.Pop();
        }

        protected abstract bool NeedProcess(Field activeField, Point position, ProcessInfo info);

        protected void AddModification(FieldModification modification, Field activeField)
        {
            var parent = parents.Peek();
            BequeathDelaysFromParent(modification, parent);
            AddModificationDelegate(modification, activeField);
        }

        protected virtual void BequeathDelaysFromParent(FieldModification modification, ModificationParent parent)
        {
            parent.BequeathDelays(modification);
        }

        protected abstract void Process(Field activeField, Point position, ProcessInfo info, int? chipsRemoved = null);

        protected virtual ProcessType TypeToProcess
        {
            get
            {
                return ProcessType.Chip;
            }
        }

        /// <summary>
        /// Returns false when info is finished or the cell is missing. In ordered mode it needs a
        /// stopped cell and a barrier-stopped chip. Otherwise info must hold this mechanic's
        /// TypeToProcess.
        /// </summary>
        protected virtual bool ShouldProcess(Field field, Point position, ProcessInfo info)
        {
            if (!info.Finished && field.HasCell(position))
            {
                if (info.Ordered)
                {
                    if (field.Cells[position].IsStopped && field.Chips[position].BarrierStoped)
                    {
                        return true;
                    }
                }
                else if (info.HasProcess(TypeToProcess))
                {
                    return true;
                }
            }
            return false;
        }

    }
}
