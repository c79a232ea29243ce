/*
 * Shows boosters and builds this section from another scene object.
 */
using UnityEngine;

namespace ValroNex.Match3.UI.StartLevel
{
	public interface BoostersSection 
	{
		void ShowBoosters();
		void BuildFrom(GameObject other);
	}
}
