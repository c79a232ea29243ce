/*
 * Building view that adds nothing to BuildingView.
 */
using ValroNex.Farm.Info;
using ValroNex.Farm.Settings;

namespace ValroNex.Farm.MapObjects.Buildings
{
	public class PondView : BuildingView
	{
	}
}
