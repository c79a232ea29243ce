/*
 * Shop/Barn toggle: each ToggleMode slides the knob, flips the mode and raises OnModeChanged; the
 * mode starts as Shop.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class AnimalShopModeSlider : MonoBehaviour
{
	public enum Mode
	{
		Shop,
		Barn
	}

	[SerializeField]
	private GameObject sliderPoint;

	private Mode currentMode;

	public event Action<Mode> OnModeChanged = delegate
	{
	};

	public Mode CurrentMode
	{
		get
		{
			return currentMode;
		}
	}

	public void ToggleMode()
	{
		// The knob moves to x = 10 when leaving Shop and to -10 when leaving Barn, over 0.2 s.
		sliderPoint.GetComponent<RectTransform>().DOAnchorPosX((currentMode != Mode.Shop) ? (-10) : 10, 0.2f);
		currentMode = ((currentMode != Mode.Shop) ? Mode.Shop : Mode.Barn);
		this.OnModeChanged(currentMode);
	}
}
