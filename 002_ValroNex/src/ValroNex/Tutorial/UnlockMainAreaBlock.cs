/*
 * Drives the tutorial that clears the first blocker on the farm, across four triggers handled each
 * pass in order. The start step queues a TutorialBlockEvent that reads IsBlockFinished; step 0
 * locks the bank, moves the dog house, hides the shop and Match3 buttons, locks the camera on the
 * blocker and, after the arrow popup is closed, opens the blocker-clearing dialog. If no blocker
 * exists, step 0 instead restores the buttons and bank and finishes the block. Step 1 points at
 * the dialog's submit button, and step 2 finishes the block, has the dog speak, and starts the
 * next saga level when the final panel is closed.
 */
using System;
using Discord;
using ValroNex.Farm;
using ValroNex.Farm.Camera;
using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.UI;
using ValroNex.Match3;
using ValroNex.Saga;
using ValroNex.Triggers;
using ValroNex.UI;
using UnityDI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ValroNex.Tutorial
{
    public class UnlockMainAreaBlock : TutorialBlock
	{
	    private const string Tutorial_UnlockMainArea_Start = "tutorial_unlock_main_area_start";
	    private const string Tutorial_UnlockMainArea_0 = "tutorial_unlock_main_area_0";
	    private const string Tutorial_UnlockMainArea_1 = "tutorial_unlock_main_area_1";
	    private const string Tutorial_UnlockMainArea_2 = "tutorial_unlock_main_area_2";

	    [Dependency]
	    private UiManager uiManager;
	    
	    [Dependency]
	    private Reference<FarmViewBuildingsHandler> farmViewBuildings;

	    [Dependency]
	    private Reference<CameraController> cameraController;

	    [Dependency]
	    private Reference<FarmPanel> farmPanel;

	    [Dependency]
	    private SagaModificator saga;

	    [Dependency]
	    private Reference<FarmViewEventQueue> eventQueue;

	    /// <summary>
	    /// Set the first time step 0 is handled; trigger 0 is disposed only when the popup closes,
	    /// so this flag stops later passes from relocking the camera and rebuilding the popup.
	    /// </summary>
	    private bool isStartHandler = false;

	    public UnlockMainAreaBlock()
	    {
	    }

	    protected override void InitImpl()
	    {
	        this.BlockId = "tutorial_unlock_main_area";

            this.CheckIfActive(BlockId);
	    }
		
		protected override void CheckTriggersImpl()
        {
            if (this.triggerSystem.IsTriggerReady(Tutorial_UnlockMainArea_Start))
		    {
		        triggerSystem.DisposeTrigger(Tutorial_UnlockMainArea_Start);

                // Reset before queuing so the event's lambda does not read a value left over from
                // earlier.
                IsBlockFinished = false;
                // The lambda reads IsBlockFinished each time it is evaluated, so it follows the
                // block's later status changes.
                this.eventQueue.Value.AddEvent(new TutorialBlockEvent(10, () => this.IsBlockFinished));
		    }

            if (this.triggerSystem.IsTriggerReady(Tutorial_UnlockMainArea_0))
            {
                this.farmPanel.Value.SetBankLocked(true);

                this.triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

                var dogHouse = this.farmViewBuildings.Value.GetBuildingByType(BuildingType.DogHouse);
                // Moves the dog house to grid point (3, 2) before the camera goes to the blocker.
                this.farmViewBuildings.Value.MoveBuilding(dogHouse, new Point(3, 2), false);

                this.farmPanel.Value.ShopButtonElement.Hide(false);
                this.farmPanel.Value.Match3ButtonElement.Hide(false);
                
                if (!isStartHandler)
                {
                    isStartHandler = true;

                    var builder = this.tutorialPanel.CreateBuilder();

                    var blockerBuilding = farmViewBuildings.Value.GetBuildingByType(BuildingType.Blocker_0);
                    if (blockerBuilding != null)
                    {
                        var buildingPosition = blockerBuilding.Graphics.CenteringPoint;
                        // Aims the camera 10 units along x and z past the blocker's centring
                        // point, then LockCamera runs the callback when it is done.
                        this.cameraController.Value.PointCameraLooksAt = buildingPosition + new Vector3(10f, 0f, 10f);
                        this.cameraController.Value.LockCamera(buildingPosition, new Vector3(40f, 215f, 0f), 40f, 2.01f, () =>
                        {
                            // The arrow points 5 units above the blocker's centre, converted to
                            // screen space after the camera lock has finished.
                            var arrowPosition = UnityEngine.Camera.main.WorldToScreenPoint(buildingPosition + new Vector3(0f, 5f, 0f));
                            var textPopupPosition = this.gameSize / 2;
                            // The popup sits 280 pixels below screen centre.
                            textPopupPosition.y -= 280f;

                            builder.SetMode(FarmTutorialPanel.Mode.Arrowed)
                                .SetPopupPosition(textPopupPosition).SetText(Strings.Get("farm_tutorial_game_start_3"))
                                .SetCloseOnClick(true)
                                .SetupArrow(arrowPosition, -45f, FarmTutorialPanel.ArrowType.Simple).SetOnClose(() =>
                                {
                                    var windowOptions = new WindowOptions { Data = 9, IsTransparentBlackout = true, CloseOnClick = true };
                                    var window = uiManager.ShowDialogWindow("ClearBlockerWindow", windowOptions);
                                    window.onClose += () =>
                                    {
                                    };

                                    // Trigger 0 is disposed only here, once the popup is closed
                                    // and the dialog is opened.
                                    this.triggerSystem.DisposeTrigger(Tutorial_UnlockMainArea_0);
                                }).Show();
                        }, 5f, true);
                    }
                    else
                    {
                        // With no blocker there is nothing to clear, so the locks and hidden
                        // buttons from above are undone and the block ends at once.
                        this.farmPanel.Value.SetBankLocked(false);

                        this.farmPanel.Value.ShopButtonElement.Show(false);
                        this.farmPanel.Value.Match3ButtonElement.Show(false);

                        this.triggerSystem.DisposeTrigger(Tutorial_UnlockMainArea_0);
                        this.triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
                    }
                }
            }

            if (this.triggerSystem.IsTriggerReady(Tutorial_UnlockMainArea_1))
            {
                this.triggerSystem.DisposeTrigger(Tutorial_UnlockMainArea_1);

                var builder = this.tutorialPanel.CreateBuilder();
                builder.SetMode(FarmTutorialPanel.Mode.Empty).SetCloseOnClick(false).SetCloseOnInteraction(false).Show();

                // After 1 s the blocking panel is hidden; if no blocker dialog is open by then the
                // step stops there, leaving nothing shown.
                DoAfterDelay(1f, () =>
                {
                    this.tutorialPanel.Hide(true);
                    
                    var blockClearingDialog = FindObjectOfType<ClearBlockerDialog>();
                    if (blockClearingDialog == null)
                    {
                        return;
                    }

                    var objectContainer = blockClearingDialog.GetComponent<TutorialObjectContainer>();

                    var blockButton = objectContainer.GetObject<RectTransform>("submit_button");

                    var buttonCenter = (Vector2) UnityEngine.Camera.main.WorldToScreenPoint(blockButton.transform.position);

                    var handPosition = buttonCenter;

                    // The arrow tip moves a third of the width left and a third of the height up
                    // from the submit button's centre; the click zone keeps the centre and the
                    // button's full size.
                    buttonCenter += new Vector2(-blockButton.rect.width / 3f, blockButton.rect.height / 3f);
                    
                    builder = this.tutorialPanel.CreateBuilder();

                    builder.SetMode(FarmTutorialPanel.Mode.ArrowOnly).SetText(string.Empty)
                        .SetPopupPosition(gameSize / 2f)
                        .SetupArrow(buttonCenter, -45f, FarmTutorialPanel.ArrowType.Simple).SetupInteractionZone(TutorialInteractionZone.Mode.Click, handPosition, blockButton.gameObject)
                        .SetInteractionZoneSize(new Vector2(blockButton.rect.width, blockButton.rect.height))
                        .SetCloseOnInteraction(true).SetCloseOnClick(false).SetOnClose(() =>
                        {
                        });

                    builder.Show();
                });
            }

            if (this.triggerSystem.IsTriggerReady(Tutorial_UnlockMainArea_2))
            {
                this.triggerSystem.DisposeTrigger(Tutorial_UnlockMainArea_2);

                // Finished before the camera moves, so the closing sequence below runs with the
                // block already marked done.
                this.triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);

                var dogHouse = farmViewBuildings.Value.GetBuildingByType(BuildingType.DogHouse);

                FarmTutorialPanel.Builder builder = tutorialPanel.CreateBuilder();
                builder.SetMode(FarmTutorialPanel.Mode.Empty).SetCloseOnClick(false).SetCloseOnInteraction(false).Show();
                
                {
                        // Centres on the dog house while keeping the camera's current rotation and
                        // zoom.
                        this.cameraController.Value.LockCamera(dogHouse.Graphics.CenteringPoint, this.cameraController.Value.Camera.transform.eulerAngles,
                            cameraController.Value.ZoomFactor, 0.5f, () =>
                            {
                                this.tutorialPanel.Hide(false);

                                // The dog house must carry a DogBuildingView component for this
                                // line.
                                dogHouse.GetComponent<DogBuildingView>().Say(Strings.Get("tutorial_unlock_main_end"), 1.0f,
                                    0f);

                                var tutorialBuilder = this.tutorialPanel.CreateBuilder();

                                Action hideCallback = (() =>
                                {
                                    // Closing the final panel starts the next saga level.
                                    saga.StartProceedLevel(false);
                                });

                                tutorialBuilder.SetMode(FarmTutorialPanel.Mode.Empty).SetCloseOnClick(true)
                                    .SetCloseOnInteraction(false).SetOnClose(hideCallback);
                                tutorialBuilder.Show();

                                // Tap-to-continue is enabled only 2 s after the dog speaks.
                                DoAfterDelay(2, () =>
                                {
                                    this.tutorialPanel.SetTapToContinueEnabled(true);
                                });
                            }, 5f, true);
                }
            }
        }
    }
}
