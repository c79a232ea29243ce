/*
 * An animator state behaviour that, when its enter or exit flag is set, looks up the BuildingView
 * on the parent of the animated object as a state is entered or left.
 */
using UnityEngine;

namespace ValroNex.Farm
{
	public class BuildingAnimatorStateReporter : StateMachineBehaviour
	{
		private MapObjects.Buildings.BuildingView cachedBuildingView;

		public bool ReportStateEnter;

		public bool ReportStateExit;

		/// <summary>
		/// The first non-null lookup is kept for the life of this behaviour instance; a null result
		/// is not stored, so the lookup repeats until a view is found.
		/// </summary>
		private MapObjects.Buildings.BuildingView GetBuildingView(GameObject go)
		{
			return cachedBuildingView
			        ?? (cachedBuildingView = go.GetComponent<MapObjects.Buildings.BuildingView>());
		}

		public override void OnStateEnter(Animator animator,
		                                  AnimatorStateInfo stateInfo,
		                                  int layerIndex)
		{
			if (!ReportStateEnter)
			{
				return;
			}

			var buildingView = GetBuildingView(animator.transform.parent.gameObject);
			if (buildingView != null)
			{
			}
		}

		public override void OnStateExit(Animator animator,
		                                 AnimatorStateInfo stateInfo,
		                                 int layerIndex)
		{
			if (!ReportStateExit)
			{
				return;
			}

			var buildingView = GetBuildingView(animator.transform.parent.gameObject);
			if (buildingView != null)
			{
			}
		}
	}
}
