/*
 * Places a fog transform at one of two positions, depending on whether the trigger block
 * tutorial_game_start is finished. The extra fog is shown only while that block is not finished.
 */
using ValroNex.Triggers;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings
{
    public class BlockerFogView : BaseMonoBehaviour
    {
        [SerializeField] protected Transform fog;
        [SerializeField] protected Vector3 firstPosition;
        [SerializeField] protected Vector3 secondPosition;
        [SerializeField] private GameObject additiveFog;
        
        [Dependency] private TriggerSystem triggerSystem;

        void Awake()
        {
            // Injection happens in Awake so that triggerSystem is ready when Start reads it.
            BuildUp();
        }

        void Start()
        {
            ChangeFogPosition();
        }

        protected virtual void ChangeFogPosition()
        {
            bool blockIsFinished = triggerSystem.IsBlockFinished("tutorial_game_start");
            fog.position = blockIsFinished ? secondPosition : firstPosition;
            additiveFog.SetActive(!blockIsFinished);
        }
    }
}
