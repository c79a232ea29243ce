/*
 * A visual copy of a chip that takes the chip's base sprite. When a combination is created, it
 * slides to a local position while its animator plays the "CreateCombination" trigger.
 */
using Discord;
using ValroNex.Match3.Settings.Graphics;
using UnityDI;
using UnityEngine;
using DG.Tweening;

namespace ValroNex.Match3.View.Field {
[RequireComponent(typeof(Animator))]
public class ChipCloneBehaviour : BaseMonoBehaviour, ChipClone {

	[Dependency]
	protected  Reference<ChipSettings> settings;

	[GetComponent(ComponentLocation.Self)]
	protected Animator animator;

	[GetComponentInChildren]
	protected SpriteRenderer spriteRenderer;

	private void Awake() {
		BuildUp();
	}

	public void Init(BaseChip chip) {
		spriteRenderer.sprite = settings.Value.GetSprites(chip.Type, chip.BonusType).Base;
	}

	public void CreateCombination(Vector2 localPosition, float duration) {
		CachedTransform.DOLocalMove(localPosition, duration);
		animator.SetTrigger("CreateCombination");
	}

	public void Destroy() {
		// The clone is destroyed outright rather than returned to a pool.
		Destroy(gameObject);
	}
	
}
}
