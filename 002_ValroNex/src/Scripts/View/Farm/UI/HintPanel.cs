/*
 * Each frame, asks HintController for the nearest target and shows a hint for it. The panel fades
 * out when there is no target, when the camera is locking, or when the farm is in a building or
 * area upgrade state. A target inside the central 90% of the screen gets a banner parented to the
 * target and sized by its distance from the camera. Otherwise a clickable indicator with an arrow
 * points toward it from the screen border. Show and hide fades share one CanvasGroup and cancel
 * each other, and clicking the indicator raises ButtonHintClicked with the current target.
 */
using System;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Discord;
using UnityDI;
using ValroNex.Farm.Camera;
using ValroNex.Farm.Hint;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Farm.UI
{
	[InjectableSceneObject]
	public class HintPanel : BaseMonoBehaviour
	{
		public event Action<HintTarget> ButtonHintClicked = delegate { };

		[SerializeField]
		private RectTransform borderUp;

		[SerializeField]
		private RectTransform borderDown;

		[SerializeField]
		private RectTransform borderLeft;

		[SerializeField]
		private RectTransform borderRight;

		[SerializeField]
		private RectTransform hintIndicator;

		[SerializeField]
		private Image iconIndicator;

		[SerializeField]
		private Transform hintBanner;

		[SerializeField]
		private Image iconBanner;

		[SerializeField]
		private Sprite unlockAreaIcon;

		[SerializeField]
		private Sprite upgradeAreaIcon;

		[SerializeField]
		private RectTransform arrow;

		[Dependency]
		protected HintController controller;

		[Dependency]
		protected Reference<CameraController> cameraController;

		[Dependency]
		protected Reference<FarmView> farmView;

		[GetComponent(ComponentLocation.Self)]
		protected CanvasGroup canvasGroup;

		[GetComponent(ComponentLocation.Self)]
		protected RectTransform rectPanel;

		protected Button buttonHint;

		protected CanvasGroup hintIndicatorCanvasGroup;

		protected CanvasGroup hintBannerCanvasGroup;

		/// <summary>
		/// Canvas-space lift added to the target's canvas point before it is clamped to the borders
		/// in ChangeHintPosition.
		/// </summary>
		private Vector2 offsetIndicator = new Vector2(0f, 200f);

		/// <summary>
		/// Banner offsets from the target: offsetBannerBuilding is used for UpgradeArea targets and
		/// offsetBannerArea for every other type, each divided by the accumulated parent scale
		/// before use.
		/// </summary>
		private Vector3 offsetBannerBuilding = new Vector3(0f, 14f, 0f);

		private Vector3 offsetBannerArea = new Vector3(0.4f, 8f, -1f);

		private Tweener showTweener;

		private Tweener hideTweener;

		private HintTarget currentTarget;

		private GameObject mainCanvasGO;

		private Canvas mainCanvas;

		private RectTransform mainCanvasRect;

		/// <summary>
		/// Canvas plane distance: the depth at which the banner icon keeps exactly the canvas
		/// scale.
		/// </summary>
		private float distanceToCanvas;

		private void Awake()
		{
			BuildUp();
			hintIndicatorCanvasGroup = hintIndicator.gameObject.GetComponent<CanvasGroup>();
			hintBannerCanvasGroup = hintBanner.gameObject.GetComponent<CanvasGroup>();
			buttonHint = iconIndicator.gameObject.GetComponent<Button>();
			buttonHint.onClick.RemoveAllListeners();
			buttonHint.onClick.AddListener(delegate
			{
				ButtonHintClicked(currentTarget);
			});
			// Needs an object tagged MainCanvas with Canvas and RectTransform components;
			// FindGameObjectWithTag returns null otherwise and the next line throws.
			mainCanvasGO = GameObject.FindGameObjectWithTag("MainCanvas");
			mainCanvas = mainCanvasGO.GetComponent<Canvas>();
			mainCanvasRect = mainCanvasGO.GetComponent<RectTransform>();
			distanceToCanvas = mainCanvas.planeDistance;
		}

		private void Update()
		{
			if (cameraController.Value.IsLocking || farmView.Value.isBuildingUpgradeState || farmView.Value.isAreaUpgradeState)
			{
				HideHint();
				return;
			}
			HintTarget nearTarget = controller.GetNearTarget();
			if (nearTarget.TargetTransform != null)
			{
				currentTarget = nearTarget;
				ShowHint();
				ChangeHintType(nearTarget.TargetType);
				if (IsInCamera(nearTarget.TargetTransform.position))
				{
					ChangeHintPositionInViewPlace(nearTarget.TargetTransform, nearTarget.TargetType);
					// In-view banners take no clicks; only the off-screen indicator is
					// interactive.
					AllowClick(false);
				}
				else
				{
					NEW_ChangeHintPosition(nearTarget.TargetTransform);
					AllowClick(true);
				}
			}
			else
			{
				currentTarget = null;
				HideHint();
			}
		}

		private bool IsInCamera(Vector3 worldPos)
		{
			Vector2 gameSize = CameraUtils.GetGameSize();
			Vector3 screenPoint = UnityEngine.Camera.main.WorldToScreenPoint(worldPos);
			// Keeps a 5% margin on each side; for example, on a 1000x800 view x must lie in [50,
			// 950) and y in [40, 760).
			return screenPoint.x >= gameSize.x * 0.05f && screenPoint.x < gameSize.x * 0.95f && screenPoint.y >= gameSize.y * 0.05f && screenPoint.y < gameSize.y * 0.95f;
		}

		private void ShowHint()
		{
			// Returns early when fully visible; otherwise starts one 0.1 s fade-in unless one is
			// running, killing any fade-out first.
			if (canvasGroup.alpha == 1f)
			{
				return;
			}
			if (showTweener == null)
			{
				if (hideTweener != null)
				{
					hideTweener.Kill(false);
				}
				showTweener = canvasGroup.DOFade(1f, 0.1f);
				// Killing the tween on completion fires OnKill, which clears the field so a later
				// ShowHint can start a new fade.
				showTweener.OnComplete(delegate
				{
					AllowClick(true);
					showTweener.Kill(false);
				});
				showTweener.OnKill(delegate
				{
					showTweener = null;
				});
			}
		}

		private void ChangeHintPosition(Transform target)
		{
			hintIndicator.gameObject.SetActive(true);
			hintBanner.gameObject.SetActive(false);
			Vector2 targetScreenPoint = RectTransformUtility.WorldToScreenPoint(UnityEngine.Camera.main, target.position);
			Vector2 targetCanvasPoint = CameraUtils.GetCanvasPoint(targetScreenPoint) + offsetIndicator;
			Vector2 origin = Vector2.zero;
			Vector2 to = targetCanvasPoint;
			Vector2 screenPointLeft = RectTransformUtility.WorldToScreenPoint(UnityEngine.Camera.main, borderLeft.position);
			Vector2 canvasPointLeft = CameraUtils.GetCanvasPoint(screenPointLeft);
			Vector2 borderScreenPoint = RectTransformUtility.WorldToScreenPoint(UnityEngine.Camera.main, borderRight.position);
			Vector2 canvasPointRight = CameraUtils.GetCanvasPoint(borderScreenPoint);
			borderScreenPoint = RectTransformUtility.WorldToScreenPoint(UnityEngine.Camera.main, borderDown.position);
			Vector2 canvasPointDown = CameraUtils.GetCanvasPoint(borderScreenPoint);
			borderScreenPoint = RectTransformUtility.WorldToScreenPoint(UnityEngine.Camera.main, borderUp.position);
			Vector2 canvasPointUp = CameraUtils.GetCanvasPoint(borderScreenPoint);
			// Each clamp slides the point along the ray from the canvas origin until it meets the
			// crossed border, keeping its direction. Example: with the right border at x = 400, to
			// = (800, 300) becomes (400, 300 * 400 / 800) = (400, 150).
			if (to.x < canvasPointLeft.x)
			{
				float y = to.y * (canvasPointLeft.x - origin.x) / (to.x - origin.x);
				float x = canvasPointLeft.x;
				to = new Vector2(x, y);
			}
			if (to.x > canvasPointRight.x)
			{
				float y2 = to.y * (canvasPointRight.x - origin.x) / (to.x - origin.x);
				float x2 = canvasPointRight.x;
				to = new Vector2(x2, y2);
			}
			if (to.y < canvasPointDown.y)
			{
				float x3 = to.x * (canvasPointDown.y - origin.y) / (to.y - origin.y);
				float y3 = canvasPointDown.y;
				to = new Vector2(x3, y3);
			}
			if (to.y > canvasPointUp.y)
			{
				float x4 = to.x * (canvasPointUp.y - origin.y) / (to.y - origin.y);
				float y4 = canvasPointUp.y;
				to = new Vector2(x4, y4);
			}
			hintIndicator.anchoredPosition = to;
			// The arrow aims at the unclamped point, so it still faces the target after the
			// indicator is pinned to a border.
			RotateArrow(targetCanvasPoint);
		}

		private void ChangeHintPositionInViewPlace(Transform target, HintType type)
		{
			Vector3 bannerOffset = ((type != HintType.UpgradeArea) ? offsetBannerArea : offsetBannerBuilding);
			Vector3 globalScaleOnParent = GetGlobalScaleOnParent(iconBanner.transform);
			hintIndicator.gameObject.SetActive(false);
			hintBanner.gameObject.SetActive(true);
			hintBanner.SetParent(target, false);
			// Dividing by the accumulated ancestor scale keeps the offset in unscaled units even
			// under a scaled hierarchy.
			hintBanner.localPosition = new Vector3(bannerOffset.x / globalScaleOnParent.x, bannerOffset.y / globalScaleOnParent.y, bannerOffset.z / globalScaleOnParent.z);
			float magnitude;
			Vector3 cameraToTarget = target.position - UnityEngine.Camera.main.transform.position;
			magnitude = cameraToTarget.magnitude;
			// Grows the icon with distance so it keeps a steady on-screen size. Example: canvas
			// scale 0.01, target 20 units from the camera and plane distance 10 give 0.01 * 20 /
			// 10 = 0.02.
			float iconScale = mainCanvasGO.transform.localScale.x * magnitude / distanceToCanvas;
			iconBanner.transform.localScale = new Vector3(iconScale / globalScaleOnParent.x, iconScale / globalScaleOnParent.y, iconScale / globalScaleOnParent.z);
			arrow.gameObject.SetActive(false);
		}

		private void RotateArrow(Vector2 targetCanvasPosition)
		{
			arrow.gameObject.SetActive(true);
			Vector2 canvasPoint = CameraUtils.GetCanvasPoint(RectTransformUtility.WorldToScreenPoint(UnityEngine.Camera.main, arrow.position));
			Vector2 direction = targetCanvasPosition - canvasPoint;
			// Atan2(x, y) measures the angle from canvas up, positive toward the right. It is
			// turned into degrees and negated because a positive Z rotation turns
			// counterclockwise. For example, a target straight to the right gives π/2, which
			// becomes -90 degrees.
			float angle = Mathf.Atan2(direction.x, direction.y);
			float zAngle = -360f * angle / ((float)Math.PI * 2f);
			// Rotating by the difference from the current Z angle sets an absolute angle instead
			// of adding to last frame's.
			arrow.Rotate(Vector3.forward, zAngle - arrow.rotation.eulerAngles.z);
		}

		private void ChangeHintType(HintType type)
		{
			switch (type)
			{
			case HintType.UnlockArea:
				SetIconActiveObj(unlockAreaIcon);
				break;
			case HintType.UpgradeArea:
				SetIconActiveObj(upgradeAreaIcon);
				break;
			}
		}

		private void HideHint()
		{
			// Mirror of ShowHint: a single 0.1 s fade-out that kills any running fade-in.
			if (!(canvasGroup.alpha == 0f))
			{
				if (hideTweener == null)
				{
					if (showTweener != null)
					{
						showTweener.Kill(false);
					}
					hideTweener = canvasGroup.DOFade(0f, 0.1f);
					hideTweener.OnComplete(delegate
					{
						AllowClick(false);
						hideTweener.Kill(false);
						// Takes the banner back from the target it was parented to in view-place
						// mode, so it does not stay attached to a scene object while hidden.
						hintBanner.SetParent(base.gameObject.transform, false);
						hintBanner.gameObject.SetActive(false);
					});
					hideTweener.OnKill(delegate
					{
						hideTweener = null;
					});
				}
			}
		}

		private void AllowClick(bool allow)
		{
			canvasGroup.interactable = allow;
			canvasGroup.blocksRaycasts = allow;
		}

		private Vector3 GetGlobalScaleOnParent(Transform trChild)
		{
			// Multiplies the local scales of all ancestors, excluding the child's own; the chain
			// ends at the root with one.
			if (trChild.parent != null)
			{
				Vector3 localScale = trChild.parent.localScale;
				Vector3 globalScaleOnParent = GetGlobalScaleOnParent(trChild.parent);
				return new Vector3(globalScaleOnParent.x * localScale.x, globalScaleOnParent.y * localScale.y, globalScaleOnParent.z * localScale.z);
			}
			return Vector3.one;
		}

		private void SetIconActiveObj(Sprite icon)
		{
			if (hintIndicator.gameObject.activeSelf)
			{
				iconIndicator.sprite = icon;
			}
			if (hintBanner.gameObject.activeSelf)
			{
				iconBanner.sprite = icon;
			}
		}

		public void ChangeHintVisible(bool value)
		{
			// These alphas sit under the panel-wide fade, so photo mode can hide the hint no
			// matter what ShowHint and HideHint do; missing groups are skipped.
			if (hintIndicatorCanvasGroup)
			{
				hintIndicatorCanvasGroup.alpha = (value ? 1 : 0);
			}
			if (hintBannerCanvasGroup)
			{
				hintBannerCanvasGroup.alpha = (value ? 1 : 0);
			}
		}

		private void NEW_ChangeHintPosition(Transform target)
		{
			hintIndicator.gameObject.SetActive(true);
			hintBanner.gameObject.SetActive(false);
			arrow.gameObject.SetActive(true);
			Vector2 vector2;
			var _camera = UnityEngine.Camera.main;
			var _view_center = mainCanvasGO.transform;
			Vector3 localPosVC = _view_center.position;
			// Offset of the target from the main canvas in world space, projected onto the canvas
			// plane to get its direction across the view.
			Vector3 target_pos_in_view_center = (target.position - localPosVC);
			Vector3 target_pos_in_view_projection = Vector3.ProjectOnPlane(target_pos_in_view_center, _view_center.forward);
			Vector3 target_pos_in_view_according_on_up = target_pos_in_view_center - target_pos_in_view_projection;
			// The signed angle from canvas up to that direction, around the canvas forward axis,
			// sets the arrow rotation absolutely, as in RotateArrow.
			float angleBtwPixHint = Vector3.SignedAngle(_view_center.up, target_pos_in_view_projection, _view_center.forward);
			arrow.Rotate(Vector3.forward, angleBtwPixHint - arrow.rotation.eulerAngles.z);
			Vector2 pos = hintIndicator.anchoredPosition;
			Vector2 projection_xy = new Vector2(Vector3.Dot(target_pos_in_view_projection, _view_center.right), Vector3.Dot(target_pos_in_view_projection, _view_center.up));
			projection_xy.Normalize();
			{
				var border = RectTransformUtility.WorldToScreenPoint(_camera, borderRight.position);
				Vector2 canvasPointRight = CameraUtils.GetCanvasPoint(border);
				border = RectTransformUtility.WorldToScreenPoint(_camera, borderUp.position);
				Vector2 canvasPointUp = CameraUtils.GetCanvasPoint(border);
				// Canvas-space corner formed by the right and top borders; the indicator stays
				// inside the rectangle it spans around the origin.
				vector2 = new Vector2(canvasPointRight.x, canvasPointUp.y);
			}
			Vector2 normalized = vector2.normalized;
			// Dividing the unit direction by the unit corner vector gives per-axis Lerp factors.
			// Mathf.Lerp clamps them to [0, 1], so an axis at or past its border is pinned there.
			// Example: corner (400, 300) normalizes to (0.8, 0.6), and direction (0.6, 0.8) gives
			// factors 0.75 and 1.33, so pos = (300, 300).
			projection_xy.x = projection_xy.x / normalized.x;
			projection_xy.y = projection_xy.y / normalized.y;
			pos.x = Mathf.Lerp(0, vector2.x * Mathf.Sign(projection_xy.x), Mathf.Abs(projection_xy.x));
			pos.y = Mathf.Lerp(0, vector2.y * Mathf.Sign(projection_xy.y), Mathf.Abs(projection_xy.y));
			hintIndicator.anchoredPosition = pos;
		}
	}
}
