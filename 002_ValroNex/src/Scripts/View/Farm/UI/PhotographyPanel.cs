/*
 * Photo mode controller. Start wires the take-photo, exit and unlock buttons and hides the active
 * controls. Show adapts to the terrain input mode: with an animal selected it shows the animal's
 * name and the unlock button, otherwise it puts the camera into photo mode. Show then sets the
 * Photography extra input mode and hides bubbles, the animal dialog and hints. Hide undoes those
 * steps and plays an exit sound.
 */
using ValroNex.Audio;
using Discord;
using UnityDI;
using ValroNex.Farm.Camera;
using ValroNex.Farm.Terrain;
using ValroNex.Triggers;
using ValroNex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Farm.UI
{
	[InjectableSceneObject]
	public class PhotographyPanel : BaseMonoBehaviour
	{
		[GetComponent(ComponentLocation.Children, ChildName = "ObjActive")]
		protected Transform objActive;

		[GetComponent(ComponentLocation.Children, ChildName = "TakePhotoButton")]
		protected Button takePhotoBtn;

		[GetComponent(ComponentLocation.Children, ChildName = "ExitButton")]
		protected Button exitBtn;

		[GetComponent(ComponentLocation.Children, ChildName = "UnlockButton")]
		protected Button unlockBtn;

		[GetComponent(ComponentLocation.Children, ChildName = "NameAnimalText")]
		protected Text nameAnimalText;

		[SerializeField]
		private TerrainInputHandler terrainInputHandler;

		[Dependency]
		protected AudioManager audioManager;

		[Dependency]
		protected Reference<FarmViewIndicatorsHandler> farmViewIndicators;

		[Dependency]
		protected Reference<FarmPanel> farmPanel;

		[Dependency]
		protected Reference<AnimalPanel> animalPanel;

		[Dependency]
		protected Reference<CameraController> cameraController;

		[Dependency]
		protected UiManager uiManager;

		[Dependency]
		protected TriggerSystem triggerSystem;

		[Dependency]
		protected Reference<ScreenSpaceAnimalDialog> animalDialog;

		[Dependency]
		protected Reference<HintPanel> hintPanel;

		private void Start()
		{
			BuildUp();
			// Clearing runtime listeners first means running setup again does not stack duplicate
			// handlers.
			takePhotoBtn.onClick.RemoveAllListeners();
			takePhotoBtn.onClick.AddListener(delegate
			{
				TakePhoto();
			});
			exitBtn.onClick.RemoveAllListeners();
			exitBtn.onClick.AddListener(delegate
			{
				Hide();
			});
			unlockBtn.onClick.RemoveAllListeners();
			unlockBtn.onClick.AddListener(delegate
			{
				ZoomOut();
			});
			objActive.gameObject.SetActive(false);
			SetUnlockBtnActive(false);
		}

		public void Show()
		{
			// In Animal mode the animal panel is unlocked and its current name is shown with the
			// unlock button. Otherwise the camera enters photo mode and name labels appear over
			// all animals.
			if (terrainInputHandler.Mode == TerrainInputHandler.InputMode.Animal)
			{
				animalPanel.Value.SetLocked(false);
				farmPanel.Value.SetHidden(true);
				SetUnlockBtnActive(true);
				SetAnimalNameActive(true);
				UpdateAnimalName();
			}
			else
			{
				farmViewIndicators.Value.SetVisibleNameAnimalsForPhoto(true);
				farmPanel.Value.SetHidden(true);
				cameraController.Value.SetPhotoModeActive(true);
				SetUnlockBtnActive(false);
				SetAnimalNameActive(false);
			}
			// Set in both branches; Hide resets it to None.
			terrainInputHandler.ExtraMode = TerrainInputHandler.ExtraInputMode.Photography;
			objActive.gameObject.SetActive(true);
			triggerSystem.NotifyEventHappened(TriggerEvents.photography_panel_opened);
			farmViewIndicators.Value.SetAnimalBubblesVisible(false);
			animalDialog.Value.ChangeVisible(false);
			hintPanel.Value.ChangeHintVisible(false);
		}

		private void Hide()
		{
			// Branches on the same input mode as Show, so the state restored matches the one Show
			// changed only if the mode is unchanged meanwhile.
			if (terrainInputHandler.Mode == TerrainInputHandler.InputMode.Animal)
			{
				animalPanel.Value.SetLocked(true);
				farmPanel.Value.SetHidden(false);
			}
			else
			{
				farmViewIndicators.Value.SetVisibleNameAnimalsForPhoto(false);
				farmViewIndicators.Value.SetAnimalBubblesVisible(true);
				farmPanel.Value.SetHidden(false);
				farmPanel.Value.SetLocked(false);
				cameraController.Value.SetPhotoModeActive(false);
			}
			terrainInputHandler.ExtraMode = TerrainInputHandler.ExtraInputMode.None;
			objActive.gameObject.SetActive(false);
			audioManager.PlaySound("click_exit");
			farmViewIndicators.Value.SetAnimalBubblesVisible(true);
			animalDialog.Value.ChangeVisible(true);
			hintPanel.Value.ChangeHintVisible(true);
		}

		private void TakePhoto()
		{
			// Taking a photo only opens the FacebookFarmLevelUpWindow dialog by name.
			uiManager.ShowDialogWindow("FacebookFarmLevelUpWindow", new WindowOptions());
		}

		private void ZoomOut()
		{
			// Leaves the single-animal view but stays in photo mode, switching to name labels over
			// all animals.
			animalPanel.Value.Hide();
			farmViewIndicators.Value.SetVisibleNameAnimalsForPhoto(true);
			SetAnimalNameActive(false);
		}

		public void SetUnlockBtnActive(bool active)
		{
			unlockBtn.gameObject.SetActive(active);
		}

		public void SetAnimalNameActive(bool active)
		{
			nameAnimalText.gameObject.SetActive(active);
		}

		public void UpdateAnimalName()
		{
			nameAnimalText.text = animalPanel.Value.GetCurrentName();
		}
	}
}
