/*
 * Hides and shows decorations, buildings for a given GameObject and terrain objects, and has one
 * call to show hidden objects again.
 */
using UnityEngine;

namespace ValroNex.Farm
{
	public interface FarmVisibilityHandler : FarmViewActivatedBehaviour
	{
    void HideDecorations();
    void ShowDecorations();
    void HideBuildings( GameObject gameObject );
    void HideTerrainObjects();
    void ShowHiddenGameObjects();
	}
}
