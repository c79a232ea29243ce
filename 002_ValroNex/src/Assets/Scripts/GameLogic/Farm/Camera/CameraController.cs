/*
 * Drives a farm camera that always sits zoomFactor units back along its own forward axis from a
 * ground look-at point, with the point kept inside x/z bounds. Drag, pinch and drift events from
 * TerrainInputHandler move that point with rubber-band overshoot and fading inertia, which Update
 * applies each frame. Lock methods tween the point, distance and rotation toward an animal,
 * building or given pose and block input until UnlockCamera or ResetMode clears isLocking.
 * Cinematic methods instead move the transform along named paths while mode is Cinematic.
 * CenterCamera requests are held until the reward controller reports, and the shared state
 * throughout is pointCameraLooksAt, zoomFactor, mode and isLocking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Discord;
using ValroNex.Farm;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.Settings;
using ValroNex.Farm.Terrain;
using ValroNex.Triggers;
using ValroNex.Wishes.Rewards;
using Opencoding.CommandHandlerSystem;
using UnityDI;
using UnityEngine;
using Time = UnityEngine.Time;

namespace ValroNex.Farm.Camera
{
	/// <summary>
	/// ExecuteInEditMode lets Update and OnDrawGizmos run in the editor, which is why several
	/// members fetch the camera lazily instead of relying on Init.
	/// </summary>
	[RequireComponent(typeof(UnityEngine.Camera)), InjectableSceneObject, ExecuteInEditMode]
	public class CameraController : BaseMonoBehaviour, IDependent
	{
        /// <summary>
        /// Returns the names of all cinematic paths in list order; these are the keys the
        /// AnimateByPath methods match with Equals.
        /// </summary>
        public string[] PathKeys
        {
            get
            {
                return cinematicPaths.Select(x => x.name).ToArray();
            }
        }

        public Path SelectedPath
        {
            get
            {
                return selectedPath;
            }

            set
            {
                selectedPath = value;
            }
        }

        public float ZoomFactor { get { return zoomFactor; } }
        public bool IsLocking { get { return isLocking; } }
        /// <summary>
        /// Set only when a lock tween sequence completes, whereas isLocking turns on as soon as a
        /// lock starts; UnlockCamera clears both.
        /// </summary>
        public bool Locked { get; private set; }

		/// <summary>
		/// In Default mode the setter moves the camera at once, so tweening this property also
		/// drags the camera along. In Cinematic and Photo mode only the stored point changes; Photo
		/// mode catches up in Update.
		/// </summary>
		public Vector3 PointCameraLooksAt
		{
			get
			{
				return pointCameraLooksAt;
			}

			set
			{
				pointCameraLooksAt = value;

				switch (mode)
				{
					case Mode.Default:
						UpdateCameraPosition();
						break;
					case Mode.Cinematic:
						break;
				}
			}
		}

		/// <summary>
		/// Fetches the camera on first use so it works before Init runs, for example in edit mode.
		/// </summary>
		public UnityEngine.Camera Camera
		{
			get
			{
				if(camera == null)
				{
					camera = GetComponent<UnityEngine.Camera>();
				}
			
				return camera;
			}
		}

	#region Fields

		/// <summary>
		/// Hides the inherited Component.camera member; UpdateCameraPosition, OnDrawGizmos and Init
		/// also refill it with GetComponent when it is null.
		/// </summary>
		[GetComponent(ComponentLocation.Self)]
		new private UnityEngine.Camera camera;
        [Dependency]
        protected Reference<TerrainInputHandler> terrainInputHandler;
        [Dependency]
        protected FarmAnimalSettings animalSettings;
        [Dependency]
        protected Reference<FarmBuildingSettings> buildingSettings;
        [Dependency]
        protected TriggerSystem triggerSystem;
        [Dependency]
        private DefaultRewardController rewardController;

        /// <summary>
        /// World x/z rectangle the look-at point is clamped to; y is never clamped.
        /// </summary>
        [Header("Camera parameters")]
        [SerializeField]
        private CameraBounds lookAtBounds = new CameraBounds();

        /// <summary>
        /// Upper limit, in world units per second, on the inertia speed set when a fast drag ends.
        /// </summary>
        [Header("Inertia parameters")]
        [SerializeField]
        private float maxInertiaSpeed = 15;
        [SerializeField]
        private float intertiaSpeedModifier = 1;
        [SerializeField]
        private float inertiaFadeTime = 1;
        /// <summary>
        /// Largest distance a drag may push the look-at point past lookAtBounds before it stops
        /// following the finger.
        /// </summary>
        [SerializeField]
        private float dragRubberOffset = 15;
        /// <summary>
        /// Largest amount a pinch may push zoomFactor past the current min or max; copied into
        /// currentZoomRubberOffset except in photo mode.
        /// </summary>
        [SerializeField]
        private float zoomRubberOffset = 1;

        [Header("Drag parameters")]
        [Range(0.01f, 0.1f), SerializeField]
        private float dragSensitivity = 0.01f;
        /// <summary>
        /// Speed multiplier for SetCameraDrift; the drift direction itself is a unit ground vector.
        /// </summary>
        [SerializeField]
        private float cameraDriftSpeed = 10f;

        [Header("Initial state")]
        [SerializeField]
        private Vector3 pointCameraLooksAt = Vector3.zero;
        /// <summary>
        /// Distance from the look-at point back to the camera along its forward axis, so a smaller
        /// value puts the camera closer.
        /// </summary>
        [SerializeField]
		private float zoomFactor = 100f;
        /// <summary>
        /// Rotation that UnlockCamera tweens back to.
        /// </summary>
        [SerializeField]
        private Vector3 defaultRotation = new Vector3(40f, 215f, 0f);

        [Header("Gizmo settings")]
        [SerializeField]
        private Color gizmosColor = Color.red;
        /// <summary>
        /// Multiplies the camera height to get the start height of the downward collision ray in
        /// CheckCollision.
        /// </summary>
        [SerializeField]
        private float collisionTestingOffset = 1000f;

        private Path selectedPath = null;

        /// <summary>
        /// Last target pose computed by the animal or building LockCamera overload, returned by
        /// GetCurrentZoomParams.
        /// </summary>
        private CurrentZoomParam currentZoomParam;

        /// <summary>
        /// Screen position and look-at point captured at drag start; every drag step is measured
        /// from these, not from the previous step.
        /// </summary>
        private Vector3 dragStart = Vector3.zero;
        private Vector3 dragStartCameraPos = Vector3.zero;

        /// <summary>
        /// Active zoom range used by OnZoom and OnZoomFinish; Awake and SetPhotoModeActive
        /// overwrite these initial values.
        /// </summary>
        private float currentMinZoom = 50f;
        private float currentMaxZoom = 50f;
        private float currentZoomRubberOffset = 20f;

        /// <summary>
        /// Holds only the most recent deferred CenterCamera call; a newer deferred call replaces an
        /// older one.
        /// </summary>
        Action waitingCenterCameraAction = null;

        /// <summary>
        /// Height of the horizontal plane that screen points are projected onto and that the gizmos
        /// are drawn on.
        /// </summary>
        [SerializeField]
        private float planeYPosition = 0;
        private float zoomStartTime = 0;
        private Vector2 gameSize = Vector2.zero;

        private Plane plane;

        private float startZoomValue;

        [SerializeField]
        private CameraZoomParameters zoomParameters;

        /// <summary>
        /// Zoom range used while photo mode is active.
        /// </summary>
        [SerializeField]
        private float minPhotoZoom;
        [SerializeField]
        private float maxPhotoZoom;

        [SerializeField]
        private bool showGizmos;

        /// <summary>
        /// Zoom to return to in UnzoomCamera; lock, cinematic lock and ZoomCamera calls overwrite
        /// it.
        /// </summary>
        private float oldZoomFactor;

        /// <summary>
        /// Selects how Update and UpdateCameraPosition behave; see the Mode enum.
        /// </summary>
        [SerializeField]
        private Mode mode;

        [Header("Collision Testing")]
        [SerializeField]
        private bool colliisonTestingEnalbed = false;
        [SerializeField]
        private LayerMask collisionTestingMask = 0;

        private Tweener moveInertiaTweener;
        private Tweener zoomInertiaTweener;
        private Tweener centeringTweener;

        private bool isDragging = false;

        private float dragStartTime = 0;

        /// <summary>
        /// maxMoveInertia is the full inertia velocity and moveInertiaFactor its fading 0..1 scale;
        /// Update moves the look-at point while the factor is above zero.
        /// </summary>
        private Vector3 maxMoveInertia;
        private float moveInertiaFactor;
        private float maxZoomInertia;
        private float zoomInertiaFactor;

        /// <summary>
        /// Blocks Update and drag handling; set when a lock or locking cinematic starts.
        /// </summary>
        private bool isLocking = false;

        /// <summary>
        /// Stays false until a reward or the no-reward check is reported, so CenterCamera calls
        /// with afterReward are deferred until then.
        /// </summary>
        private bool centeringMovingEnable = false;

        [Header("Cinematics")]
        [SerializeField]
        public List<Path> cinematicPaths;

		/// <summary>
		/// Optional path volume found in the scene; when present, points inside its volume are
		/// snapped onto it.
		/// </summary>
		private CameraMovePath cameraMovePath;

        private bool IsMovingAlongPath
        {
            get
            {
                return !(cameraMovePath == null);
            }
        }

        /// <summary>
        /// Uses the first CameraMovePathComponent found in the scene, if any, and initializes it;
        /// without one no path clamping happens.
        /// </summary>
        private void FindMovePath()
        {
            cameraMovePath = FindObjectOfType<CameraMovePathComponent>();

            if(cameraMovePath != null)
            {
                cameraMovePath.Init();
            }
        }

        /// <summary>
        /// Clamping onto the path only applies when a path exists and the point lies inside its
        /// volume.
        /// </summary>
        private bool ShouldClampToMovePath(Vector3 point)
        {
            return IsMovingAlongPath && cameraMovePath.InsideVolume(point);
        }

        /// <summary>
        /// Points outside the path volume are returned unchanged.
        /// </summary>
        private Vector3 ClampPositionAlongMovePath(Vector3 point)
        {
            if(ShouldClampToMovePath(point))
            {
                return cameraMovePath.ClampPoint(point);
            }
            
            return point;
        }

		#endregion

        #region Public methods

        /// <summary>
        /// Console command that plays a path with no pivot offset, linear easing and a lock, then
        /// returns to Default mode through ResetMode.
        /// </summary>
        [CommandHandler(Name = "Animate_Camera")]
        private void AnimateCameraWithPath(string pathName, float duration, float delay)
        {
            AnimateByPathInterpolated(pathName, duration, delay, Vector3.zero, true, ResetMode, Ease.Linear);
        }

        /// <summary>
        /// Unlocks and returns to Default mode, then snaps the camera back behind the stored
        /// look-at point using its current rotation.
        /// </summary>
        public void ResetMode()
        {
            isLocking = false;
            mode = Mode.Default;
            UpdateCameraPosition();
        }

        #endregion

        #region MonoBehaviour lifecycle

        /// <summary>
        /// Zoom limits start from zoomParameters here; SetPhotoModeActive swaps them later.
        /// </summary>
        private void Awake()
		{
            BuildUp();

            CommandHandlers.RegisterCommandHandlers(this);
            centeringMovingEnable = false;
            currentMinZoom = zoomParameters.minZoomFactor;
            currentMaxZoom = zoomParameters.maxZoomFactor;
            currentZoomRubberOffset = zoomRubberOffset;
        }

        /// <summary>
        /// Init uses the injected rewardController and terrainInputHandler, so it runs here instead
        /// of in Awake.
        /// </summary>
        public void OnInjected()
        {
            Init();
        }

        private void Start()
        {
        }

        #endregion

        #region Init methods

        /// <summary>
        /// Order matters: input subscribing throws if the terrain handler is missing, and the plane
        /// must exist before ScreenToPlane is used.
        /// </summary>
        private void Init()
        {
            camera = GetComponent<UnityEngine.Camera>();
            EnableInput();
            FindMovePath();
            rewardController.RewardGiven += OnRewardGiven;
            rewardController.NoRewardCheckCompleted += OnNoRewardCheckComplete;
            InitPlane();
            oldZoomFactor = zoomFactor;
        }

        private void OnDisable()
        {
        }

        #endregion

        #region Destroy

        /// <summary>
        /// Undoes the subscriptions made in Init; the reward controller is null-checked in case
        /// injection never happened.
        /// </summary>
        private void UnsubscribeToEvents()
        {
            DisableInput();
            if (rewardController != null)
            {
                rewardController.RewardGiven -= OnRewardGiven;
                rewardController.NoRewardCheckCompleted -= OnNoRewardCheckComplete;
            }
        }

        /// <summary>
        /// Unregisters the console commands registered in Awake as well as all event subscriptions.
        /// </summary>
        private void OnDestroy()
        {
            UnsubscribeToEvents();
            CommandHandlers.UnregisterCommandHandlers(this);
        }

        #endregion

        #region Update

        /// <summary>
        /// While locked nothing runs here, so the camera moves only when a lock tween sets
        /// PointCameraLooksAt.
        /// </summary>
        public void Update()
		{
            if(IsLocking)
            {
                return;
            }

            switch (mode)
            {
                case Mode.Default:
                    // Inertia velocity scaled by the fading factor and frame time, e.g. 12 units/s
                    // at factor 0.5 and 0.02 s moves the point 0.12 units.
                    if (moveInertiaFactor > 0)
                    {
                        Vector3 inertiaOffset = maxMoveInertia * moveInertiaFactor;
                        PointCameraLooksAt += inertiaOffset * Time.deltaTime;
                        // Clamped after moving so inertia cannot carry the point out of bounds or
                        // off the move path.
                        ClampCameraPosition();
                    }

                    UpdateCameraPosition();
                    break;
                case Mode.Cinematic:
                    break;
                // Photo mode does not move the camera in the setter, so the camera is repositioned
                // every frame here.
                case Mode.Photo:
                    UpdateCameraPosition();
                    break;
            }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Draws the bounds rectangle, the ground footprint of the view and the line from camera to
		/// look-at point.
		/// </summary>
		public void OnDrawGizmos()
		{
            if(!showGizmos)
            {
                return;
            }

            if (camera == null)
            {
                camera = GetComponent<UnityEngine.Camera>();
            }

			Gizmos.color = gizmosColor;

			// The four edges of lookAtBounds on the plane, then one diagonal.
			Gizmos.DrawLine(new Vector3(lookAtBounds.minX, planeYPosition, lookAtBounds.maxZ), new Vector3(lookAtBounds.minX, planeYPosition, lookAtBounds.minZ));
			Gizmos.DrawLine(new Vector3(lookAtBounds.maxX, planeYPosition, lookAtBounds.maxZ), new Vector3(lookAtBounds.maxX, planeYPosition, lookAtBounds.minZ));
			Gizmos.DrawLine(new Vector3(lookAtBounds.minX, planeYPosition, lookAtBounds.maxZ), new Vector3(lookAtBounds.maxX, planeYPosition, lookAtBounds.maxZ));
			Gizmos.DrawLine(new Vector3(lookAtBounds.minX, planeYPosition, lookAtBounds.minZ), new Vector3(lookAtBounds.maxX, planeYPosition, lookAtBounds.minZ));

			Gizmos.DrawLine(new Vector3(lookAtBounds.minX, planeYPosition, lookAtBounds.minZ), new Vector3(lookAtBounds.maxX, planeYPosition, lookAtBounds.maxZ));

			// Screen corners projected to the plane; a corner whose ray misses the plane comes
			// back as the origin.
			Vector2 gameSize = CameraUtils.GetGameSize();

			Vector3 topLeft = ScreenToPlane(new Vector2(0, gameSize.y));
			Vector3 topRight = ScreenToPlane(new Vector2(gameSize.x, gameSize.y));
			Vector3 bottomRight = ScreenToPlane(new Vector2(gameSize.x, 0));
			Vector3 bottomLeft = ScreenToPlane(new Vector2(0, 0));

			Gizmos.DrawLine(topLeft, topRight);
			Gizmos.DrawLine(topRight, bottomRight);
			Gizmos.DrawLine(bottomRight, bottomLeft);
			Gizmos.DrawLine(bottomLeft, topLeft);
			Gizmos.DrawLine(bottomRight, topLeft);

			if (camera != null)
			{
				Gizmos.DrawLine(camera.transform.position, PointCameraLooksAt);
				Gizmos.DrawWireSphere(PointCameraLooksAt, 0.25f);
			}
		}

		/// <summary>
		/// Only Default and Photo mode accept drags; any running centering tween is stopped so it
		/// does not fight the finger.
		/// </summary>
		public void OnCameraDragStart(Vector3 pos)
		{
            if (IsLocking)
            {
                return;
            }

            if (mode == Mode.Default || mode == Mode.Photo)
            {
                KillTweener(centeringTweener);

                dragStart = pos;
                // The drag anchors to the stored look-at point and unscaled time, so time scale
                // does not affect the later speed check.
                dragStartCameraPos = pointCameraLooksAt;
                isDragging = true;
                dragStartTime = Time.unscaledTime;
            }
		}

		/// <summary>
		/// Ignores drag moves when no drag started or while locked.
		/// </summary>
		public void OnCameraDrag(Vector3 currentPos)
		{
            if(!isDragging || IsLocking)
            {
                return;
            }

            if (mode == Mode.Default || mode == Mode.Photo)
            {
                KillTweener(centeringTweener);

                // Start minus current makes the ground move with the finger. Only x and y are
                // used, converted with CameraUtils.PXToDP and scaled by dragSensitivity.
                Vector3 dragDelta = (dragStart - currentPos);
                Vector3 dragOffset = new Vector3(CameraUtils.PXToDP(dragDelta.x), CameraUtils.PXToDP(dragDelta.y)) * dragSensitivity;

                // The screen direction is mapped to a ground direction, then scaled back by the
                // screen length, so length comes from the screen and direction from the ground.
                Vector3 normalizedOffset = dragOffset.normalized;
                Vector3 directedDragOffset = ProjectScreenVectorToPlane(normalizedOffset) * dragOffset.magnitude;

                Vector3 pointCameraLooksAtDragged = dragStartCameraPos + directedDragOffset;

                //apply rubber effect
                Vector3 clampedPosition = ClampCameraPosition(dragStartCameraPos + directedDragOffset);
                float clampedRubberOffset = dragRubberOffset;

                // Overshoot past the bounds, capped at dragRubberOffset, is turned into a 0..1
                // force.
                float rubber = Mathf.Clamp((pointCameraLooksAtDragged - clampedPosition).magnitude, 0, clampedRubberOffset);
                float rubberForce = rubber / clampedRubberOffset;
                Vector3 dragDirection = (pointCameraLooksAtDragged - dragStartCameraPos).normalized;
                // Example with maxX 5 and offset 15: a drag to x 8 overshoots 3, force 0.2, result
                // 5 + 0.2 * 15 = 8; a drag to x 25 caps at 5 + 15 = 20. The overshoot is applied
                // along the drag direction.
                pointCameraLooksAtDragged = clampedPosition + dragDirection * rubberForce * dragRubberOffset;

                PointCameraLooksAt = pointCameraLooksAtDragged;
            }
		}

		/// <summary>
		/// Ends a drag with a springback when out of bounds, else with inertia when the drag was
		/// short and fast.
		/// </summary>
		public void OnCameraDragFinish(Vector3 currentPos)
		{
            if(!isDragging)
            {
                return;
            }

            if (mode == Mode.Default || mode == Mode.Photo)
            {
                KillTweener(centeringTweener);

                isDragging = false;

                float time = Time.unscaledTime;

                // Unlike during the drag, the release target also snaps onto the move path.
                Vector3 clampedPosition = ClampCameraPosition(PointCameraLooksAt);
                clampedPosition = ClampPositionAlongMovePath(clampedPosition);

                Vector3 cameraRubber = clampedPosition - PointCameraLooksAt;
                float cameraRubberDiff = cameraRubber.magnitude;

                // More than 0.1 units outside the limits: tween back to the clamped point over 0.5
                // s and start no inertia.
                if (cameraRubberDiff > 0.1f)
                {
                    centeringTweener = DOTween.To(() => PointCameraLooksAt,
                        x => PointCameraLooksAt = x,
                        clampedPosition,
                        0.5f)
                       .OnComplete(() => centeringTweener = null);
                }
                else if (time - dragStartTime < 0.5f)
                {
                    // Inertia is only considered for drags shorter than 0.5 s whose converted
                    // screen distance exceeds 20.
                    Vector3 dragDelta = (dragStart - currentPos);
                    Vector3 dragOffset = new Vector3(CameraUtils.PXToDP(dragDelta.x), CameraUtils.PXToDP(dragDelta.y));

                    if (dragOffset.magnitude > 20)
                    {
                        Vector3 normalizedOffset = dragOffset.normalized;
                        Vector3 directedDragOffset = ProjectScreenVectorToPlane(normalizedOffset) * dragOffset.magnitude;

                        // Speed is the ground distance moved divided by drag time, e.g. 3 units in
                        // 0.25 s gives 12 units/s.
                        float dragSpeed = (dragStartCameraPos - pointCameraLooksAt).magnitude / (time - dragStartTime);
                        // Speed is scaled by intertiaSpeedModifier and capped at maxInertiaSpeed,
                        // e.g. min(12 * 1, 15) = 12.
                        maxMoveInertia = directedDragOffset.normalized * Mathf.Min(dragSpeed * intertiaSpeedModifier, maxInertiaSpeed);
                        moveInertiaFactor = 1f;

                        KillTweener(moveInertiaTweener);
                        // Fades the inertia factor from 1 to 0 over inertiaFadeTime; Update
                        // applies it each frame.
                        moveInertiaTweener = DOTween.To(() => moveInertiaFactor,
                            x => moveInertiaFactor = x,
                            0,
                            inertiaFadeTime)
                           .OnComplete(() => moveInertiaTweener = null);
                    }
                }
            }
		}

		/// <summary>
		/// Records the zoom at pinch start; OnZoom divides it by the cumulative pinch value.
		/// </summary>
		public void OnZoomStart()
		{
			KillTweener(centeringTweener);

			startZoomValue = zoomFactor;
            zoomStartTime = Time.unscaledTime;
		}

		public void OnZoom(float zoomValue)
		{
			// A pinch value above 1 lowers zoomFactor and moves the camera closer, e.g. start 10
			// with value 2 gives 5.
			float clampedZoom = startZoomValue / zoomValue;
			clampedZoom = Mathf.Clamp(clampedZoom, currentMinZoom, currentMaxZoom);

			// Overshoot beyond the range is kept up to ±currentZoomRubberOffset, e.g. start 10,
			// value 0.5 gives 20, clamped 15, rubber 5 limited to 1, so zoomFactor 16.
			float zoomRubber = (startZoomValue / zoomValue) - clampedZoom;
			zoomRubber = Mathf.Clamp(zoomRubber, -currentZoomRubberOffset, currentZoomRubberOffset);

			// Tiny overshoot under 0.05 is dropped so the zoom rests exactly on the limit.
			if (Math.Abs(zoomRubber) > 0.05f)
			{
				zoomFactor = clampedZoom + zoomRubber;
			}
			else
			{
				zoomFactor = clampedZoom;
			}

			UpdateCameraPosition();
		}

		/// <summary>
		/// Springs zoomFactor back into range over 0.25 s if the pinch left it more than 0.05
		/// outside.
		/// </summary>
		public void OnZoomFinish()
		{
			KillTweener(centeringTweener);
			KillTweener(zoomInertiaTweener);

			float clampedZoom = Mathf.Clamp(zoomFactor, currentMinZoom, currentMaxZoom);

			// The tween updates the camera on every step because changing zoomFactor alone does
			// not move the camera.
			if (Mathf.Abs(clampedZoom - zoomFactor) > 0.05f)
			{
				KillTweener(zoomInertiaTweener);
				zoomInertiaTweener = DOTween.To(() => zoomFactor,
					x => zoomFactor = x,
					clampedZoom,
					0.25f)
				   .OnUpdate(() => UpdateCameraPosition())
				   .OnComplete(() => zoomInertiaTweener = null);
			}
		}

        /// <summary>
        /// Tweens the look-at point to newCenter. Before centering is enabled, calls with
        /// afterReward are stored and replayed by SetCenteringMovingEnable; calls with afterReward
        /// false run at once.
        /// </summary>
        public void CenterCamera(Vector3 newCenter, Action onComplete = null, bool afterReward = true, float duration = 1)
        {
            if (!centeringMovingEnable)
            {
                if (afterReward)
                {
                    waitingCenterCameraAction = () =>
                    {
                        CenterCamera(newCenter, onComplete, afterReward, duration);
                    };
                    return;
                }
            }

            // Stops inertia and any previous centering so only this tween drives the point.
            moveInertiaFactor = 0;
            KillTweener(moveInertiaTweener);
            KillTweener(centeringTweener);
            centeringTweener = DOTween.To(() => PointCameraLooksAt,
                x => PointCameraLooksAt = x,
                newCenter,
                duration)
               .OnComplete(() =>
               {
                   centeringTweener = null;
                   if (onComplete != null)
                   {
                       onComplete();
                   }
               });
        }

		#endregion

        #region Cinematics

        /// <summary>
        /// Moves the transform along a named path whose points are offsets from the current look-at
        /// point, turning to face pointLookAt; roll is kept at zero.
        /// </summary>
        public void AnimateByPathOrbit(string key, float duration, float delay, Vector3 pointLookAt, bool lockAfter, Action onComplete)
		{
            // Cinematic mode stops Update and UpdateCameraPosition from moving the camera. Mode
            // and the optional lock are set before the lookup, so they remain even when no path
            // matches and onComplete runs at once.
            mode = Mode.Cinematic;
			Path path = cinematicPaths.Find(x => x.name.Equals(key));
            if(lockAfter)
            {
                isLocking = true;
                oldZoomFactor = ZoomFactor;
            }
            if (path != null)
            {
                // Requires the path to have at least one point; the camera starts on the first
                // one.
                transform.position = path.points[0].position + pointCameraLooksAt;
                transform.LookAt(pointCameraLooksAt, new Vector3(0, 1, 0));
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);

                DoAfterDelay(delay, delegate ()
                {
                    List<Vector3> points = new List<Vector3>();

                    for (int i = 0; i < path.points.Count; i++)
                    {
                        points.Add(path.points[i].position + pointCameraLooksAt);
                    }

                    // CatmullRom path through every point over duration; roll is zeroed on each
                    // update because LookAt can tilt it.
                    transform.DOPath(points.ToArray(), duration, PathType.CatmullRom).SetLookAt(pointLookAt).OnUpdate(delegate() {
                    transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
                    }).OnComplete(delegate () {
                            if (onComplete != null)
                            {
                                onComplete();
                            }
                        });
                });
            }
            else if (onComplete != null)
            {
                onComplete();
            }
		}

        /// <summary>
        /// Plays a named path by sampling Catmull-Rom splines of both point positions and point
        /// Euler angles, so the camera follows each point's stored rotation instead of looking at a
        /// target.
        /// </summary>
        public void AnimateByPathInterpolated(string key, float duration, float delay, Vector3 pivotPoint, bool lockAfter, Action onComplete, Ease ease = Ease.OutSine)
        {
            mode = Mode.Cinematic;
            CameraController.Path path = cinematicPaths.Find(x => x.name.Equals(key));
            if (lockAfter)
            {
                isLocking = true;
                oldZoomFactor = ZoomFactor;
            }
            if (path != null)
            {
                // The camera jumps to the first point and its rotation before the delay starts.
                transform.position = path.points[0].position + pivotPoint;
                transform.eulerAngles = path.points[0].euler;
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);

                DoAfterDelay(delay, delegate ()
                {
                    List<Vector3> points = new List<Vector3>();

                    for (int i = 0; i < path.points.Count; i++)
                    {
                        points.Add(path.points[i].position + pivotPoint);
                    }

                    // Euler angles are splined component by component, like positions.
                    Vector3[] euler = path.points.Select(x => x.euler).ToArray();

                    // Passed to Interpolate.NewCatmullRom as the sampling resolution; both splines
                    // use the same value so indices line up.
                    const int resolution = 1000;

                    List<Vector3> pointSpline = new List<Vector3>();
                    pointSpline.AddRange(Interpolate.NewCatmullRom(points.ToArray(), resolution, false));

                    List<Vector3> eulerSpline = new List<Vector3>();
                    eulerSpline.AddRange(Interpolate.NewCatmullRom(euler, resolution, false));

                    float t = 0;
                    // t runs 0..1 with the given ease and picks a sample index, so easing changes
                    // speed along the path.
                    DOTween.To(() => t, x => t = x, 1f, duration).OnUpdate(() =>
                    {
                        // Index is t times the sample count, clamped so t = 1 gives the last
                        // sample, e.g. 3000 samples at t 0.5 give index 1500.
                        int index = Mathf.Clamp(Mathf.FloorToInt((t) * pointSpline.Count), 0, pointSpline.Count - 1);
                        transform.position = pointSpline[index];

                        transform.eulerAngles = eulerSpline[index];
                        // Roll is cleared after the sampled rotation is applied.
                        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
                    }).SetEase(ease).OnComplete(() =>
                    {
                        if (onComplete != null)
                        {
                            onComplete();
                        }
                    });
                });
            }
            else if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Swaps the zoom range and rubber and resets zoom to default; it does not change mode.
        /// Photo mode uses zero zoom rubber, so pinches stop exactly at the limits.
        /// </summary>
        public void SetPhotoModeActive(bool active)
        {
            if (active)
            {
                currentMinZoom = minPhotoZoom;
                currentMaxZoom = maxPhotoZoom;
                currentZoomRubberOffset = 0.0f;

                zoomFactor = zoomParameters.defaultZoom;
                UpdateCameraPosition();
            }
            else
            {
                currentMinZoom = zoomParameters.minZoomFactor;
                currentMaxZoom = zoomParameters.maxZoomFactor;
                currentZoomRubberOffset = zoomRubberOffset;

                zoomFactor = zoomParameters.defaultZoom;
                UpdateCameraPosition();
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Treats drift as a screen-space direction, projects it to the ground and scales it by
        /// cameraDriftSpeed. No fade tween starts, so drift continues until Stop, CenterCamera or a
        /// new inertia fade changes the factor.
        /// </summary>
        public void SetCameraDrift(Vector3 drift)
        {
            maxMoveInertia = ProjectScreenVectorToPlane(drift) * cameraDriftSpeed;
            moveInertiaFactor = 1.0f;
        }

        /// <summary>
        /// Bound to pointer down, so touching the terrain halts inertia and drift at once.
        /// </summary>
        private void Stop(UnityEngine.EventSystems.PointerEventData evtData)
        {
            moveInertiaFactor = 0;
            KillTweener(moveInertiaTweener);
        }

		/// <summary>
		/// Places the camera zoomFactor units behind the look-at point along its forward axis
		/// without changing rotation, e.g. point (0,0,0), forward (0,-0.6,0.8), zoom 10 gives
		/// (0,6,-8).
		/// </summary>
		public void UpdateCameraPosition()
		{
            if(mode == Mode.Cinematic)
            {
                return;
            }

            if (camera == null)
            {
                camera = GetComponent<UnityEngine.Camera>();
            }

            // Collision testing may move the look-at point first; it writes the field directly, so
            // it does not re-enter this method through the property setter.
            CheckCollision();
            camera.transform.position = PointCameraLooksAt - camera.transform.forward * zoomFactor;
        }

        /// <summary>
        /// Stops the given tween.
        /// </summary>
        private void KillTweener(Tweener tweener)
        {
            tweener.Kill();
            tweener = null;
        }

        #endregion

        private void HandleMouseWheel()
        {
        }

		/// <summary>
		/// Lowers zoomFactor by the mouse sensitivity, which moves the camera closer, then
		/// re-clamps the look-at point.
		/// </summary>
		private void ZoomOut()
		{
			if (zoomFactor <= currentMinZoom)
			{
				return;
			}

			zoomFactor -= zoomParameters.mouseZoomSensitivity;
			zoomFactor = Mathf.Clamp(zoomFactor, currentMinZoom, currentMaxZoom);

			UpdateCameraPosition();
			ClampCameraPosition();
		}

		/// <summary>
		/// Raises zoomFactor by the mouse sensitivity within the current range, which moves the
		/// camera farther back.
		/// </summary>
		private void ZoomIn()
		{
			if (zoomFactor >= currentMaxZoom)
			{
				return;
			}

			zoomFactor += zoomParameters.mouseZoomSensitivity;
			zoomFactor = Mathf.Clamp(zoomFactor, currentMinZoom, currentMaxZoom);

			UpdateCameraPosition();
			ClampCameraPosition();
		}

		/// <summary>
		/// Clamps the stored point to the bounds and the move path and writes it back through the
		/// setter, which moves the camera in Default mode.
		/// </summary>
		private void ClampCameraPosition()
		{
			Vector3 clampedPosition = PointCameraLooksAt;
			clampedPosition.x = Mathf.Clamp(clampedPosition.x, lookAtBounds.minX, lookAtBounds.maxX);
			clampedPosition.z = Mathf.Clamp(clampedPosition.z, lookAtBounds.minZ, lookAtBounds.maxZ);
			clampedPosition = ClampPositionAlongMovePath(clampedPosition);
			PointCameraLooksAt = clampedPosition;
		}

		/// <summary>
		/// Bounds-only clamp that leaves the move path and the stored point alone; used for drag
		/// rubber measurement.
		/// </summary>
		private Vector3 ClampCameraPosition(Vector3 pos)
		{
			Vector3 clampedPosition = pos;
			clampedPosition.x = Mathf.Clamp(clampedPosition.x, lookAtBounds.minX, lookAtBounds.maxX);
			clampedPosition.z = Mathf.Clamp(clampedPosition.z, lookAtBounds.minZ, lookAtBounds.maxZ);
			return clampedPosition;
		}

		/// <summary>
		/// Returns ten times the vector back into bounds when the point is more than 0.1 outside,
		/// otherwise zero.
		/// </summary>
		private Vector3 ClampDrift(Vector3 pos)
		{
			Vector3 clampedPosition = pos;
			clampedPosition.x = Mathf.Clamp(clampedPosition.x, lookAtBounds.minX, lookAtBounds.maxX);
			clampedPosition.z = Mathf.Clamp(clampedPosition.z, lookAtBounds.minZ, lookAtBounds.maxZ);

			if ((clampedPosition - pos).magnitude > 0.1f)
			{
				return (clampedPosition - pos) * 10;
			}

			return Vector3.zero;
		}

		/// <summary>
		/// Maps a screen direction to a unit ground direction by projecting the screen center and
		/// the center plus vec onto the plane.
		/// </summary>
		private Vector3 ProjectScreenVectorToPlane(Vector3 vec)
		{
			Vector2 gameSize = CameraUtils.GetGameSize();
			Vector3 fromPos = ScreenToPlane(gameSize / 2);
			Vector3 toPos = ScreenToPlane(gameSize / 2 + (Vector2) vec);
			return (toPos - fromPos).normalized;
		}

        /// <summary>
        /// Intersects the camera ray with the horizontal plane; a miss, such as a ray parallel to
        /// or pointing away from the plane, returns Vector3.zero.
        /// </summary>
        public Vector3 ScreenToPlane(Vector2 screenPosition)
        {
            float distance = 0;
            Ray ray = camera.ScreenPointToRay(screenPosition);
            bool hit = plane.Raycast(ray, out distance);

            if (hit)
            {
                return ray.origin + ray.direction * distance;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Horizontal plane facing up at height planeYPosition.
        /// </summary>
        private void InitPlane()
        {
            plane = new Plane(new Vector3(0, 1, 0), new Vector3(0, planeYPosition, 0));

        }

        #region Lock representation

        /// <summary>
        /// Target pose of the last animal or building lock; returned by value, so callers get a
        /// copy.
        /// </summary>
        public struct CurrentZoomParam
        {
            public Vector3 position;
            public Vector3 angle;
            public float zoom;
        }

        /// <summary>
        /// Locks onto an animal by tweening look-at point, zoom and rotation together over 1 s,
        /// using per-type look data. Returns the duration in seconds.
        /// </summary>
        public float LockCamera(AnimalView animal, Action onComplete = null, Vector3 offsetPos = new Vector3(), Vector3 offsetAngle = new Vector3())
        {
            isDragging = false;
            mode = Mode.Default;
            isLocking = true;

            oldZoomFactor = zoomFactor;

            Vector2 gameSize = CameraUtils.GetGameSize();

            // Reference aspect ratio for the lift correction.
            float baseScreenRatio = 0.56304985f;
            float screenRatio = gameSize.x / gameSize.y;

            FarmAnimalSettingsItem.LookCameraData lookData = animalSettings.GetAnimalTypeData(animal.Info.Type).LookCamera;

            // Lift shrinks on wider screens, e.g. a screen twice as wide relative to its height as
            // the reference halves the lift.
            float lift = lookData.Lift * (baseScreenRatio / screenRatio);

            // Shifts use the camera's right and up before the rotation tween, so they follow the
            // old orientation.
            Vector3 shiftX = camera.transform.right * lookData.ShiftX;
            Vector3 shiftY = camera.transform.up * lookData.ShiftY;

            Vector3 newPos = animal.transform.position + new Vector3(0, lift, 0) + shiftX + shiftY + offsetPos;
            // Pitch comes from the look data and yaw is fixed at 215, the same as
            // defaultRotation's y.
            Vector3 newAngle = new Vector3(lookData.Rotation, 215, 0) + offsetAngle;

            currentZoomParam.position = newPos;
            currentZoomParam.angle = newAngle;
            currentZoomParam.zoom = lookData.Zoom;

            KillTweener(moveInertiaTweener);
            KillTweener(centeringTweener);

            // Append starts the sequence and each Join runs alongside it, so all three tweens take
            // the same 1 s.
            Sequence seq = DOTween.Sequence();

            seq.Append(DOTween.To(() => PointCameraLooksAt,
                x => PointCameraLooksAt = x,
                newPos,
                1f));

            seq.Join(DOTween.To(() => zoomFactor,
                x => zoomFactor = x,
                lookData.Zoom,
                1));

            seq.Join(transform.DORotate(newAngle, 1));

            seq.OnComplete(() =>
            {
                Locked = true;
                if(onComplete != null)
                {
                    onComplete();
                }
            });

            // Matches the sequence length.
            return 1;
        }

        /// <summary>
        /// Same as the animal overload but with building look data and no extra offsets.
        /// </summary>
        public float LockCamera(BuildingView building, Action onComplete = null)
        {
            mode = Mode.Default;
            isLocking = true;

            oldZoomFactor = zoomFactor;

            Vector2 gameSize = CameraUtils.GetGameSize();

            float baseScreenRatio = 0.56304985f;
            float screenRatio = gameSize.x / gameSize.y;

            FarmBuildingSettings.LookCameraData lookData = buildingSettings.Value.GetBuildingData(building.Info.Type).LookCamera;

            float lift = lookData.Lift * (baseScreenRatio / screenRatio);
            Vector3 shiftX = camera.transform.right * lookData.ShiftX;
            Vector3 shiftY = camera.transform.up * lookData.ShiftY;

            Vector3 newPos = building.transform.position + new Vector3(0, lift, 0) + shiftX + shiftY;
            Vector3 newAngle = new Vector3(lookData.Rotation, 215, 0);

            currentZoomParam.position = newPos;
            currentZoomParam.angle = newAngle;
            currentZoomParam.zoom = lookData.Zoom;

            KillTweener(moveInertiaTweener);
            KillTweener(centeringTweener);

            Sequence seq = DOTween.Sequence();

            seq.Append(DOTween.To(() => PointCameraLooksAt,
                x => PointCameraLooksAt = x,
                newPos,
                1f));

            seq.Join(DOTween.To(() => zoomFactor,
                x => zoomFactor = x,
                lookData.Zoom,
                1));

            seq.Join(transform.DORotate(newAngle, 1));

            seq.OnComplete(() =>
            {
                Locked = true;
                if (onComplete != null)
                {
                    onComplete();
                }
            });

            return 1;
        }

        /// <summary>
        /// Locks onto an explicit pose over time seconds. In Default mode it tweens look-at point,
        /// zoom and rotation; in other modes it moves the transform directly and then returns to
        /// Default.
        /// </summary>
        public float LockCamera(Vector3 position, Vector3 angle, float zoom, float time, Action onComplete = null, float lift = 5, bool saveZoom = true)
        {
            isLocking = true;

            // saveZoom false keeps the previous oldZoomFactor, so a later UnzoomCamera returns
            // past this lock.
            if (mode == Mode.Default)
            {
                if (saveZoom)
                {
                    oldZoomFactor = zoomFactor;
                }

                Vector2 gameSize = CameraUtils.GetGameSize();

                float screenRatio = gameSize.x / gameSize.y;

                Vector3 newPos = position + new Vector3(0, lift, 0);

                KillTweener(moveInertiaTweener);
                KillTweener(centeringTweener);

                Sequence seq = DOTween.Sequence();

                seq.Append(DOTween.To(() => PointCameraLooksAt,
                    x => PointCameraLooksAt = x,
                    newPos,
                    time));

                seq.Join(DOTween.To(() => zoomFactor,
                    x => zoomFactor = x,
                    zoom,
                    time));

                seq.Join(transform.DORotate(angle, time));

                seq.OnComplete(() =>
                {
                    Locked = true;
                    if(onComplete != null)
                    {
                        onComplete();
                    }
                });
            }
            else
            {
                // Here the setter does not move the camera, so the point is stored instantly and
                // the transform is tweened separately; lift and saveZoom are not used in this
                // branch.
                Sequence seq = DOTween.Sequence();
                PointCameraLooksAt = position;

                Vector3 ang = angle;
                Quaternion q = Quaternion.Euler(ang);
                // Forward vector for the target angle, e.g. angle (90,0,0) gives (0,-1,0), so with
                // zoom 10 the camera ends 10 units above position.
                Vector3 v = q * new Vector3(0, 0, 1);
                Vector3 positionRelativeToView = PointCameraLooksAt - v * zoom;

                seq.Append(DOTween.To(() => transform.position,
                    x => transform.position = x,
                    positionRelativeToView,
                    time));

                seq.Join(transform.DORotate(angle, time));

                // Switching to Default and setting zoomFactor makes later UpdateCameraPosition
                // calls keep the camera where the tween left it.
                seq.OnComplete(() =>
                {
                    mode = Mode.Default;
                    zoomFactor = zoom;
                    Locked = true;
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
            }

            return 1;
        }

        /// <summary>
        /// Over 1 s returns zoom to default and rotation to defaultRotation while keeping the
        /// look-at point, then clears the lock. Returns the duration.
        /// </summary>
        public float UnlockCamera(Action onComplete = null, Action onUnlocking = null)
        {
            Sequence seq = DOTween.Sequence();

            // Tweens the point to its own current value so the setter runs every step and keeps
            // the camera placed as zoom and rotation change.
            seq.Append(DOTween.To(() => PointCameraLooksAt,
                            x => PointCameraLooksAt = x,
                            PointCameraLooksAt,
                            1f));

            seq.Join(DOTween.To(() => zoomFactor,
                    x => zoomFactor = x,
                    zoomParameters.defaultZoom,
                    1));

            seq.Join(transform.DORotate(defaultRotation, 1));

            // onComplete runs while still locked; onUnlocking runs after isLocking and Locked are
            // cleared.
            seq.OnComplete(() =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }

                isLocking = false;
                Locked = false;

                if (onUnlocking != null)
                {
                    onUnlocking();
                }
            });

            return 1;
        }

        /// <summary>
        /// Only lets Update and drags run again; Locked and the current pose are left as they are.
        /// </summary>
        public void UnlockCameraWithoutMoving()
        {
            isLocking = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Empty until an animal or building lock has run.
        /// </summary>
        public CurrentZoomParam GetCurrentZoomParams()
        {
            return currentZoomParam;
        }

        #endregion

        #region Private methods
        private void OnRewardGiven(Reward reward)
        {
            SetCenteringMovingEnable();
        }

        private void OnNoRewardCheckComplete()
        {
            SetCenteringMovingEnable();
        }

        /// <summary>
        /// Replays and clears the deferred centering; the replayed call now passes the check, so it
        /// does not store itself again.
        /// </summary>
        private void SetCenteringMovingEnable()
        {
            centeringMovingEnable = true;

            if (waitingCenterCameraAction != null)
            {
                waitingCenterCameraAction();
                waitingCenterCameraAction = null;
            }
        }
        #endregion

        /// <summary>
        /// True when the point projects into the middle 60% of the screen on both axes.
        /// </summary>
        public bool IsInCamera(Vector3 worldPos)
        {
            if (gameSize == Vector2.zero)
            {
                gameSize = CameraUtils.GetGameSize();
            }
            Vector3 screenPos = camera.WorldToScreenPoint(worldPos);
            // Screen size is cached on first use, e.g. 1000x2000 accepts x in [200,800) and y in
            // [400,1600).
            return screenPos.x >= gameSize.x * 0.2f && screenPos.x < gameSize.x * 0.8f
                && screenPos.y >= gameSize.y * 0.2f && screenPos.y < gameSize.y * 0.8f;
        }

        /// <summary>
        /// Same as a pointer down: clears inertia and drift.
        /// </summary>
        public void ForceStopMovement()
        {
            Stop(null);
        }

        public void SetCenterinEnabled()
        {
            SetCenteringMovingEnable();
        }

        /// <summary>
        /// Throws when the terrain handler is missing; each call adds another subscription, so it
        /// must be paired with DisableInput.
        /// </summary>
        public void EnableInput()
        {
            TerrainInputHandler inputHandler = terrainInputHandler.Value;
            if (inputHandler == null)
            {
                throw new InvalidOperationException("Terrain input handler not found!");
            }

            inputHandler.PointerDown += Stop;
            inputHandler.OnCameraDragStarted += OnCameraDragStart;
            inputHandler.OnCameraDrag += OnCameraDrag;
            inputHandler.OnCameraDragFinished += OnCameraDragFinish;
            inputHandler.OnZoomStarted += OnZoomStart;
            inputHandler.OnZoom += OnZoom;
            inputHandler.OnZoomFinished += OnZoomFinish;
            inputHandler.SetCameraDrift += SetCameraDrift;
        }

        /// <summary>
        /// Safe to call when the handler reference or its value is missing; does nothing then.
        /// </summary>
        public void DisableInput()
        {
            if (terrainInputHandler != null && terrainInputHandler.Value != null)
            {
                TerrainInputHandler inputHandler = terrainInputHandler.Value;
                inputHandler.PointerDown -= Stop;
                inputHandler.OnCameraDragStarted -= OnCameraDragStart;
                inputHandler.OnCameraDrag -= OnCameraDrag;
                inputHandler.OnCameraDragFinished -= OnCameraDragFinish;
                inputHandler.OnZoomStarted -= OnZoomStart;
                inputHandler.OnZoom -= OnZoom;
                inputHandler.OnZoomFinished -= OnZoomFinish;
                inputHandler.SetCameraDrift -= SetCameraDrift;
            }
        }

        /// <summary>
        /// When enabled, moves the look-at point onto the first collider between the camera and the
        /// ground point below the current look-at point.
        /// </summary>
        private void CheckCollision()
        {
            if(!colliisonTestingEnalbed)
            {
                return;
            }

            var temp = pointCameraLooksAt;
            var cameraPosition = camera.transform.position;
            // The downward ray starts at the look-at x/z, at a height of camera y times
            // collisionTestingOffset.
            temp.y = cameraPosition.y * collisionTestingOffset;

            float distance = Mathf.Infinity;
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(temp, Vector3.down, out hit, distance, collisionTestingMask))
            {
                Vector3 raycastTarget = hit.point;
                // A second ray from the camera toward the ground hit finds anything in between.
                if (Physics.Raycast(transform.position, raycastTarget - transform.position, out hit, distance, collisionTestingMask))
                {
                    if (hit.point == raycastTarget)
                    {
                        // Either the ground hit itself or the nearer blocking hit becomes the new
                        // point, written to the field without clamping.
                        pointCameraLooksAt = raycastTarget;
                    }
                    else
                    {
                        pointCameraLooksAt = hit.point;
                    }
                }
                else
                {
                    pointCameraLooksAt = raycastTarget;
                }
            }
        }

        /// <summary>
        /// Tweens zoomFactor to the new value and remembers the old one for UnzoomCamera, e.g. 10
        /// then ZoomCamera(4) stores 10.
        /// </summary>
        public void ZoomCamera(float newZoomFactor, float duration)
        {
            oldZoomFactor = zoomFactor;
            Sequence seq = DOTween.Sequence();
            seq.Append(DOTween.To(() => zoomFactor,
                x => zoomFactor = x,
                newZoomFactor,
                duration));
            // Repositions on every step because zoomFactor alone does not move the camera.
            seq.OnUpdate(UpdateCameraPosition);
        }

        /// <summary>
        /// Tweens back to the remembered zoom and stores the current one, so repeated calls toggle,
        /// e.g. 4 back to 10, then 10 back to 4.
        /// </summary>
        public void UnzoomCamera(float duration)
        {
            float unzoomValue = oldZoomFactor;
            oldZoomFactor = zoomFactor;
            Sequence seq = DOTween.Sequence();
            seq.Append(DOTween.To(() => zoomFactor,
                x => zoomFactor = x,
                unzoomValue,
                duration));
            seq.OnUpdate(UpdateCameraPosition);
        }

        /// <summary>
        /// Default: input, inertia and immediate repositioning. Cinematic: transform driven only by
        /// path tweens. Photo: input allowed, repositioned every Update.
        /// </summary>
        private enum Mode
        {
            Default,
            Cinematic,
            Photo
        }

        /// <summary>
        /// Limits for the look-at point's x and z.
        /// </summary>
        [Serializable]
        public class CameraBounds
        {
            public float minX = -5f;
            public float maxX = 5f;
            public float minZ = -5f;
            public float maxZ = 5f;
        }

        /// <summary>
        /// minZoomFactor and maxZoomFactor are the non-photo zoom range; defaultZoom is used by
        /// photo toggling and UnlockCamera.
        /// </summary>
        [Serializable]
        public class CameraZoomParameters
        {
            public float minZoomFactor = 5f;
            public float maxZoomFactor = 15f;
            public float defaultZoom = 50f;
            public float touchZoomSensitivity = 1f;
            public float mouseZoomSensitivity = 1f;
        }

        #region Path data

        /// <summary>
        /// Named cinematic path; points are offsets from a pivot or the look-at point and need at
        /// least one entry.
        /// </summary>
        [Serializable]
		public class Path
		{
			public string name;
			public List<PathPoint> points;
            public bool selectedIndexChanged = false;
            public int selectedIndex = -1;
		}

		/// <summary>
		/// Euler angles are only used by AnimateByPathInterpolated; the orbit variant ignores them.
		/// </summary>
		[Serializable]
		public class PathPoint
		{
			public Vector3 position;
			public Vector3 euler;
		}

		#endregion

	}
}
