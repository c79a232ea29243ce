/*
 * Button that moves the camera to the nearest animal with a wish and selects that animal.
 * CheckForShow decides again whether the button is visible each time the farm view loads, changes
 * the animal selection or reports a met wish.
 */
using System.Collections.Generic;
using Discord;
using ValroNex.Farm.Camera;
using ValroNex.Farm.MapObjects.Animals;
using UnityDI;

namespace ValroNex.Farm.UI
{
    public class SwitchAnimalButton : BaseMonoBehaviour
    {
        [GetComponent(ComponentLocation.Self)]
        private CanvasGroupHandler canvasGroupHandler;
        [GetComponent(ComponentLocation.Self)]
        private UnityEngine.UI.Button button;

        [Dependency]
        protected Reference<FarmViewAnimalsHandler> farmViewAnimals;
        [Dependency]
        protected Reference<CameraController> cameraController;
        [Dependency]
        protected Reference<FarmView> farmView;

        private void Awake()
        {
            BuildUp();

            // BuildUp must run first, because it fills the button, the canvas group handler and
            // the references used here and in the event handlers.
            button.onClick.AddListener(OnClick);

            farmView.Value.Loaded += CheckForShow;
            farmView.Value.UpdatedAnimalSelection += CheckForShow;
            farmView.Value.MeetedAnimalWish += CheckForShow;
        }

        private void OnClick()
        {
            var animal = farmViewAnimals.Value.GetNearestAnimalWithWish();

            // Unity's object bool check treats a missing or destroyed animal as not found.
            if (animal)
            {
                cameraController.Value.CenterCamera(animal.Position);
                farmViewAnimals.Value.SelectedAnimal = animal;
                animal.OnAnimalClicked();

                // The button hides itself after acting; the next farm view event decides whether
                // it comes back.
                Hide(CanvasGroupHandler.DefaultSettings);
            }
            else
            {
                UnityEngine.Debug.Log("Animal with wish was not found");
            }
        }

        public void CheckForShow()
        {
            var animal = farmViewAnimals.Value.SelectedAnimal;

            // With no animal selected, the button keeps its current visibility.
            if (animal == null)
            {
                return;
            }

            // The button appears only when the selected animal has no real wish and
            // HasAnimalsWithWish returns true for a list holding just that animal; in every other
            // case it is hidden instantly.
            if (!animal.Controller.Wish.IsRealWish
                && (farmViewAnimals.Value.HasAnimalsWithWish(new List<AnimalView>() { animal })))
            {
                Show();
            }
            else
            {
                Hide(CanvasGroupHandler.DefaultInstantlySettings);
            }

        }

        private void Show()
        {
            canvasGroupHandler.Show(null);
        }

        private void Hide(List<CanvasGroupHandler.Setting> settings)
        {
            canvasGroupHandler.Hide(settings, null);
        }
    }
}
