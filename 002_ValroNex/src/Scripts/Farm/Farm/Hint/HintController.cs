/*
 * Keeps a list of hint targets for the farm scene and picks the one nearest to where the camera
 * looks. Scene-load handling starts at injection and stops when the core stops. Each load of the
 * scene named "Farm" subscribes to farm view events, so loading, animal additions, building
 * upgrades and unlocks, and shop indicator changes rebuild the list from ready-to-unlock blockers
 * and upgradable buildings. A hint button click centres the camera on the clicked target.
 */
using System.Collections.Generic;

using Discord;

using ValroNex.SceneLoading;
using ValroNex.Common;
using ValroNex.Farm.Camera;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.UI;

using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace ValroNex.Farm.Hint {

	[InjectableObject]
	public class HintController : IDependent {

		[Dependency]
		protected SceneLoader sceneLoader = default(SceneLoader);

		[Dependency]
		protected Core core = default(Core);

		[Dependency("MyFarm")]
		protected FarmControllerAnimalHandler animalHandler = default(FarmControllerAnimalHandler);

		[Dependency]
		protected Reference<FarmView> farmView = default(Reference<FarmView>);

		[Dependency]
		protected Reference<CameraController> cameraController = default(Reference<CameraController>);

		[Dependency]
		protected Reference<HintPanel> hintPanel = default(Reference<HintPanel>);

		private List<HintTarget> currentTargets = new List<HintTarget>();

		public void OnInjected() {

			SceneManager.sceneLoaded += OnSceneLoaded;
			core.onStop += OnStop;
		}

		private void OnStop() {

			SceneManager.sceneLoaded -= OnSceneLoaded;
		}
			
		private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {

			// Any scene load drops the old targets, so transforms from an unloaded scene are never
			// measured.
			currentTargets.Clear ();

			if (scene.name.Equals("Farm")) {

				farmView.Value.AnimalAdded += OnFarmAction;
				farmView.Value.OnUpdateShopIndicator += OnFarmAction;
				farmView.Value.BuildingUpgraded += OnFarmAction;
				farmView.Value.BuildingUnlocked += OnFarmAction;
				farmView.Value.Loaded += Init;
				hintPanel.Value.ButtonHintClicked += OnButtonHintClicked;
			}
		}

		public void Init() {

			UpdateTargets ();
		}
			
		private void OnFarmAction() {
			
			UpdateTargets ();
		}

		private void UpdateTargets() {

			// The list is replaced, not extended, so stale targets disappear on each rebuild.
			currentTargets = GetAvailableTargets ();
		}

		private List<HintTarget> GetAvailableTargets() {

			var listResult = new List<HintTarget> ();

			// Unlock targets come first; on equal distance GetNearTarget keeps the earlier entry
			// because it tests with a strict less-than.
			listResult.AddRange (GetReadyToUnlockAreas());
			listResult.AddRange (GetReadyToUpgradeAreas());

			return listResult;
		}

		/// <summary>
		/// Collects animals whose wish is ready to fulfil, skipping any type with no view on the
		/// farm.
		/// </summary>
		private List<HintTarget> GetReadyToInteractAnimals() {

			var listResult = new List<HintTarget> ();

			foreach (var animal in animalHandler.AllAnimals) {

				if (animal.Wish.ReadyToFulfill) {

					var animalView = farmView.Value.GetAnimalByType (animal.Info.Type);

					if (animalView == null) {
						continue;
					}

					listResult.Add (new HintTarget (animalView.transform, HintType.InteractAnimals));
				}
			}

			return listResult;
		}

		private List<HintTarget> GetReadyToUnlockAreas() {

			var listResult = new List<HintTarget> ();

			var blocker = farmView.Value.GetReadyToUnlockBlocker ();

			if (blocker) {

				// At most one unlock target results, placed at the blocker's centering point.
				listResult.Add (new HintTarget (blocker.Graphics.CenteringPointObject, HintType.UnlockArea));
			}

			return listResult;
		}

		private List<HintTarget> GetReadyToUpgradeAreas() {

			var listResult = new List<HintTarget> ();

			foreach (var building in farmView.Value.Buildings) {

				if (building.IsReadyToUpgrade()) {

					listResult.Add (new HintTarget (building.Graphics.CenteringObject, HintType.UpgradeArea));
				}
			}

			return listResult;
		}

		private List<HintTarget> GetReadyToInteractDogs() {

			return new List<HintTarget> ();
		}

		public HintTarget GetNearTarget() {

			var resultTarget = new HintTarget (null, HintType.Empty);

			// Targets 2000 or more units from the look point are ignored; with none closer, the
			// Empty target with a null transform is returned. Example: distances 2500 and 1800
			// give the 1800 target.
			float nearDistance = 2000f;

			Vector3 point = cameraController.Value.PointCameraLooksAt;

			foreach (var target in currentTargets) {

				float tempDistance = Vector3.Distance (point, target.TargetTransform.position);

				if (tempDistance < nearDistance) {

					resultTarget = target;
					nearDistance = tempDistance;
				}
			}

			return resultTarget;
		}

		private void OnButtonHintClicked(HintTarget target) {

			if (target == null) {
				return;
			}

			cameraController.Value.CenterCamera (target.TargetTransform.position);
		}
	}
}
