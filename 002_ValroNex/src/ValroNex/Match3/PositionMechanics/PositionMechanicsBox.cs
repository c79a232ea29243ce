/*
 * Connects the designer's mechanic list to processing. The asset holds mechanic types. The box
 * injects that asset, creates one instance of each type with the add-modification delegate, and
 * runs every instance on each position in the listed order.
 */
using Discord;
using UnityDI;
using UnityEngine;

namespace ValroNex.Match3.PositionMechanics
{
    [CreateAssetMenu(fileName = "PositionMechanicContainer", menuName = "ValroNex/Match3/PositionMechanicContainer")]
    [InjectableAsset(InjectableScope.Game, "GameDesign/PositionMechanicContainer", AssetBundle = "match3/base")]
    public class PositionMechanicContainer : BaseScriptableObject
    {
        /// <summary>
        /// The attribute limits the pick to AbstractPositionMechanic subclasses.
        /// </summary>
        [TypeReferenceBase(typeof(AbstractPositionMechanic))]
        [SerializeField]
        private TypeReference[] mechanics;

        public TypeReference[] Mechanics
        {
            get
            {
                return mechanics;
            }
        }
    }

    public interface PositionMechanicsBox
    {
        void ProcessPosition(FieldModifications.ModificationParent parent, Point position, Field field, ProcessInfo info, int? chipsRemoved = null);
    }

    public class PositionMechanicsBoxImplementation : PositionMechanicsBox
    {
        [Dependency]
        private Reference<PositionMechanicContainer> container;

        private AbstractPositionMechanic[] mechanicList;

        public PositionMechanicsBoxImplementation(AddModification addModification)
        {
            // Injection must come first, because InitSequence reads container.Value.
            BuildUp();
            InitSequence(addModification);
        }

        private void BuildUp()
        {
            Core.BuildUp(this);
        }

		private void InitSequence(AddModification addModification)
		{
			var mechanicsArray = container.Value.Mechanics;
			var length = mechanicsArray.Length;
			mechanicList = new AbstractPositionMechanic[length];
			for (int i = 0; i < length; i++)
			{
			    var type = mechanicsArray[i];
			    // Each element is created through GetObject with the shared delegate, keeping the
			    // asset's order.
			    AbstractPositionMechanic sequenceElement = type.GetObject(addModification) as AbstractPositionMechanic;
			    mechanicList[i] = sequenceElement;
			}
		}

        public void ProcessPosition(FieldModifications.ModificationParent parent, Point position, Field field, ProcessInfo info, int? chipsRemoved = null)
        {
            // Every mechanic sees the same parent, info and chipsRemoved. The array order
            // therefore decides which mechanic acts on a position first.
            foreach(var item in mechanicList)
            {
                item.ProcessPosition(parent, position, field, info, chipsRemoved);
            }
        }
    }
}
