/*
 * Holds the building the panel is opened for and activates the panel content when shown.
 */
using Discord;
using ValroNex.Farm.MapObjects.Buildings;
using UnityEngine;

namespace ValroNex.Farm.UI
{
    /// <summary>Panel of the building the camera is zoomed on.</summary>
    [InjectableSceneObject]
    public class BuildingPanel : BaseMonoBehaviour
    {
        [SerializeField] private GameObject content;

        public BuildingView Building { get; private set; }

        public void Show(BuildingView building)
        {
            // The building is stored even when no content object is assigned.
            Building = building;
            if (content != null)
            {
                content.SetActive(true);
            }
        }
    }
}
