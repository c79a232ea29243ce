/*
 * Road view whose Initialize takes a direction and changes nothing.
 */
namespace ValroNex.Match3.View
{
	using UnityEngine;
	using FieldMechanics.Roads;

	public class RoadView : BaseMonoBehaviour
	{
		internal void Initialize(RoadDirection direction)
		{
		}
	}
}
