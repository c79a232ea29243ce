/*
 * Moves farm animals around at random intervals. A coroutine sets a flag after a random 2–5 second
 * delay, and Update polls for it. A pass runs only when the farm is loaded, in Default mode and
 * with no pathfinding graph update or scan in progress. Each pass clears the flag, moves about
 * half of the movable animals and schedules the next delay.
 */
using System;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.Settings;
using ValroNex.UI;
using UnityEngine;
using static Discord.Coroutines;

namespace ValroNex.Farm
{
    [RequireComponent(typeof(FarmView))]
    public class FarmAI : BaseMonoBehaviour
    {
        [SerializeField]
        private bool disableAI;

        [GetComponent(ComponentLocation.Self)]
        protected FarmView farmView;

        bool isTimeToUpdateFarm;

        private void Start()
        {
            BuildUp();
            SetUpdateAITime();
            // The flag is not yet set here, so this first call returns without moving anything.
            ProcessFarmAI();

        }

        private void SetUpdateAITime() {
            StartCoroutine(DoSomethingAfterDelay(UnityEngine.Random.Range(2f, 5f), () => {
                isTimeToUpdateFarm = true;
            }));
        }
        protected void Update()
        {
            ProcessFarmAI();
        }

        void ProcessFarmAI() {
            if (!farmView.IsLoaded || !isTimeToUpdateFarm || farmView.CurrentMode != FarmMode.Default)
            {
                return;
            }
            
            if (AstarPath.active.IsAnyGraphUpdatesQueued || AstarPath.active.isScanning) {
                return;
            }
            // If a condition above blocks the pass, the flag stays set and the pass runs on the
            // first frame that allows it. Clearing the flag here ensures only one pass per delay.
            isTimeToUpdateFarm = false;

            DefaultProcessAI();

            SetUpdateAITime();

        }

        void DefaultProcessAI()
        {
            var animals = farmView.GetAvailableToMovingAnimals();
            foreach (var animal in animals)
            {
                // Each animal moves only when its roll is under 50. The first argument is true
                // only when the farm holds more than 10 animals.
                int randomZone = Dice.RollD100();
                if (randomZone < 50)
                {
                    animal.MoveToRandomPosition(farmView.Animals.Count > 10, false);
                }
            }
        }

        private string GetArea(AnimalView animal)
        {
            FarmArea da = animal.DirectionArea != null ? animal.DirectionArea : animal.CurrentArea;
            return da.Name;

        }

    }

}
