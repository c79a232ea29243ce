/*
 * Shows a combination effect with the chip's base sprite. Separate animators play the area effect
 * and the horizontal and vertical lines, each started by one trigger.
 */
using Discord;
using ValroNex.Match3.Settings.Graphics;

using UnityDI;
using UnityEngine;
using DG.Tweening;

namespace ValroNex.Match3.View.Field {
public class CombinationAoeAndLineBehaviour : BaseMonoBehaviour, CombinationAoeAndLine {

	[SerializeField]
	SpriteRenderer spriteRenderer;

	[Dependency]
	protected Reference<ChipSettings> settings;

	[Header("Animators")]
	[SerializeField]
	Animator aoe;

	[SerializeField]
	Animator horizontal;

	[SerializeField]
	Animator vertical;

	public CombinationAoeAndLineBehaviour() {}

	public void Initialize(BaseChip chip) {
		// Dependencies are injected here rather than in Awake, so the settings can only be used
		// after Initialize.
		BuildUp();
		ChipSprites sprites = settings.Value.GetSprites(chip.Type, chip.BonusType);
		spriteRenderer.sprite = sprites.Base;
	}

	public void ShowVerticalAoe()
	{
		aoe.SetTrigger("Vertical");
	}

	public void ShowVerticalLine()
	{
		vertical.SetTrigger("Play");
	}

	public void ShowHorizontalAoe()
	{
		aoe.SetTrigger("Horizontal");
	}

	public void ShowHorizontalLine()
	{
		horizontal.SetTrigger("Play");
	}

	/// <summary>
	/// Destroys the whole GameObject; this object is not pooled.
	/// </summary>
	public void Destroy()
	{
		Destroy(gameObject);
	}
}
}
