/*
 * Gives an extra-resource chip its sprite from the view controller's drop-item settings. It also
 * returns a pooled instance to a neutral look: white color, enabled renderer, identity transforms
 * on the sprite and its parent, and a rebound Animator.
 */
using UnityEngine;
using UnityDI;
using ValroNex.Match3.Settings.Graphics;

public class ExtraResourceContainerBehaviour : ValroNex.Match3.View.Chip.AbstractChipBehaviour
{
	[Dependency]
	protected Discord.Reference<ValroNex.Match3.View.ViewController> viewCtrl;

	//*******************************************************************
	//	ChipComponent
	//*******************************************************************
	
	override public void Initialize(ValroNex.Match3.BaseChip chip)
	{
		spriteRenderer.sprite = viewCtrl.Value.GetDropItemSettings().Sprite;
	}

	//*******************************************************************
	//  PooledObject
	//*******************************************************************

	override public void OnPutIntoObjectPool()
	{
		base.OnPutIntoObjectPool();

		spriteRenderer.color = Color.white;

		spriteRenderer.enabled = true;

		// Both the sprite's parent and the sprite itself are reset, so an offset left on either
		// level is gone on the next use.
		Transform parentTransform = spriteRenderer.transform.parent;
		parentTransform.localPosition = Vector3.zero;
		parentTransform.localScale = Vector3.one;
		parentTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);

		spriteRenderer.transform.localPosition = Vector3.zero;
		spriteRenderer.transform.localScale = Vector3.one;
		spriteRenderer.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

		// Rebind returns the Animator to its default state, so the next use does not start
		// mid-animation.
		Animator.Rebind();
	}
}
