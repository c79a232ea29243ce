/*
 * Shows rewards and builds this section from another scene object.
 */
using UnityEngine;

namespace ValroNex.Match3.UI.StartLevel
{
	public interface RewardsSection 
	{
		void ShowRewards();
		void BuildFrom(GameObject other);
	}
}
