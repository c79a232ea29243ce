/*
 * Graphics for the puppy zone. It exposes, read-only, the three puppies, a centering transform for
 * each, and a carpet object. The puppies and centering transforms are found among children by
 * name, while the carpet is set in the inspector. Activate calls the base first and BuildUp
 * afterwards, so the child lookups are filled only after base activation.
 */
using ValroNex.Match3.Boosters;
using ValroNex.Saga;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings
{
	public class PuppyZoneGraphics : BuildingGraphics
	{
		/// <summary>
		/// Filled by BuildUp from a child whose name is exactly the ChildName given.
		/// </summary>
		[GetComponent(ComponentLocation.Children, ChildName = "Puppy1")]
		protected PuppyView puppy1;

		[GetComponent(ComponentLocation.Children, ChildName = "Puppy2")]
		protected PuppyView puppy2;

		[GetComponent(ComponentLocation.Children, ChildName = "Puppy3")]
		protected PuppyView puppy3;

		[DependencyAttribute]
		protected BoosterShop boosterShop;

		[DependencyAttribute]
		protected SagaInfo sagaInfo;

		[GetComponent(ComponentLocation.Children, ChildName = "CenteringPointPuppy1")]
		protected Transform centeringPuppy1;

		[GetComponent(ComponentLocation.Children, ChildName = "CenteringPointPuppy2")]
		protected Transform centeringPuppy2;

		[GetComponent(ComponentLocation.Children, ChildName = "CenteringPointPuppy3")]
		protected Transform centeringPuppy3;

		[SerializeField]
		protected GameObject carpet;

		public PuppyView Puppy1 => puppy1;

		public PuppyView Puppy2 => puppy2;

		public PuppyView Puppy3 => puppy3;

		public GameObject Carpet => carpet;

		public Transform CenteringPuppy1 => centeringPuppy1;

		public Transform CenteringPuppy2 => centeringPuppy2;

		public Transform CenteringPuppy3 => centeringPuppy3;

		public override void Activate(float zoomFactor)
		{
			base.Activate(zoomFactor);
			BuildUp();
		}
	}
}
