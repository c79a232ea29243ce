/*
 * BuildingGraphics subtype with empty Awake and Start; its behaviour comes from the base class.
 */
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings
{
    public class GardenAreaGraphics : BuildingGraphics
    {
        [SerializeField] private GameObject flowersParent;
        
        private Animator[] animators;

        private void Awake()
        {
        }

        private void Start()
        {
        }
    }
}
