/*
 * A view set up from the model HiddenObject, qualified because this interface has the same name.
 */
using ValroNex.Match3.PositionMechanics.HiddenObjects;
using UnityEngine;

namespace ValroNex.Match3.View
{
	public interface HiddenObject
	{
		void Initialize(PositionMechanics.HiddenObjects.HiddenObject hiddenObject);
		void Destroy();
	}
}
