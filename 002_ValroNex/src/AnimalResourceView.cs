/*
 * Drops one resource pickup near a point and animates it. FallTo stores the resource and amount,
 * shows only the child model mapped to that resource, and stops coroutines left from earlier use.
 * It then resets the animator, places, rotates and scales the view, and plays "Start" with a State
 * integer. The pick-up and jump-complete callbacks are handed to the base view.
 */
using System;
using ValroNex.Wishes;
using UnityEngine;

public class AnimalResourceView : ResourceView
{
	public enum OffsetType
	{
		None = 0,
		Small = 10,
		Big = 20,
		FirstPlan = 30
	}

	[SerializeField]
	private GameObject AppleObject;

	[SerializeField]
	private GameObject ChamomileObject;

	[SerializeField]
	private GameObject DropObject;

	[SerializeField]
	private GameObject PearObject;

	[SerializeField]
	private GameObject BlueberryObject;

	[SerializeField]
	private GameObject PeaObject;

	[SerializeField]
	private GameObject CombObject;

	[SerializeField]
	private GameObject MaracasObject;

	[SerializeField]
	private GameObject BallObject;

	[SerializeField]
	private GameObject SpongeObject;

	[SerializeField]
	private GameObject ToolboxObject;

	[SerializeField]
	private GameObject StarsObject;

	[SerializeField]
	private Resource curResource;

	public Resource CurResource
	{
		get
		{
			return curResource;
		}
	}

	public void FallTo(Resource resourceType, int value, Vector3 emissionPosition, Vector3 rotation, Action pickUp, float scaleFactor = 1f, OffsetType offset = OffsetType.Small, int animIndex = 0, Action onCompleteJumping = null)
	{
		base.value = value;
		curResource = resourceType;
		// A resource with no case here leaves curObject as it was from the previous call, while
		// the SetActive calls below hide every model.
		switch (resourceType)
		{
		case Resource.Apple:
			curObject = AppleObject;
			break;
		case Resource.Chamomile:
			curObject = ChamomileObject;
			break;
		case Resource.Drop:
			curObject = DropObject;
			break;
		case Resource.Carrot:
			curObject = PearObject;
			break;
		case Resource.Blueberry:
			curObject = BlueberryObject;
			break;
		case Resource.Pea:
			curObject = PeaObject;
			break;
		case Resource.Comb:
			curObject = CombObject;
			break;
		case Resource.Maracas:
			curObject = MaracasObject;
			break;
		case Resource.Ball:
			curObject = BallObject;
			break;
		case Resource.Sponge:
			curObject = SpongeObject;
			break;
		case Resource.Toolbox:
			curObject = ToolboxObject;
			break;
		case Resource.Horseshoe:
			curObject = StarsObject;
			break;
		}
		// Each model's active state is set explicitly, so a reused view hides whichever model it
		// showed before.
		AppleObject.SetActive(resourceType == Resource.Apple);
		ChamomileObject.SetActive(resourceType == Resource.Chamomile);
		DropObject.SetActive(resourceType == Resource.Drop);
		PearObject.SetActive(resourceType == Resource.Carrot);
		BlueberryObject.SetActive(resourceType == Resource.Blueberry);
		PeaObject.SetActive(resourceType == Resource.Pea);
		CombObject.SetActive(resourceType == Resource.Comb);
		MaracasObject.SetActive(resourceType == Resource.Maracas);
		BallObject.SetActive(resourceType == Resource.Ball);
		SpongeObject.SetActive(resourceType == Resource.Sponge);
		ToolboxObject.SetActive(resourceType == Resource.Toolbox);
		StarsObject.SetActive(resourceType == Resource.Horseshoe);
		StopAllCoroutines();
		isReady = true;
		base.pickUp = pickUp;
		this.onCompleteJumping = onCompleteJumping;
		// Toggling the animator and calling Rebind returns it to its default state before "Start"
		// is played, so a reused view starts from a fresh animator state.
		animator.enabled = false;
		animator.enabled = true;
		animator.Rebind();
		float offsetX = 0f;
		float offsetZ = 0f;
		// None leaves the view exactly at emissionPosition, and Small spreads X and Z each over
		// [-1, 1]; height is never offset.
		switch (offset)
		{
		case OffsetType.Small:
			offsetX = UnityEngine.Random.Range(-1f, 1f);
			offsetZ = UnityEngine.Random.Range(-1f, 1f);
			break;
		// Big biases the spread: X falls in [-1, -0.5] and Z in [-1, 5.5].
		case OffsetType.Big:
			offsetX = UnityEngine.Random.Range(-1f, -0.5f);
			offsetZ = UnityEngine.Random.Range(-1f, 5.5f);
			break;
		case OffsetType.FirstPlan:
		{
			// FirstPlan keeps X + Z equal to 3 with X between 1 and 3; e.g. randomX 1.8 gives
			// offsetZ 1.2.
			int offsetSum = 3;
			float randomX = UnityEngine.Random.Range(1f, offsetSum);
			offsetX = randomX;
			offsetZ = offsetSum - randomX;
			break;
		}
		}
		Vector3 eulerAngles = rotation;
		base.transform.position = emissionPosition + new Vector3(offsetX, 0f, offsetZ);
		base.transform.eulerAngles = eulerAngles;
		// Scale is multiplied rather than assigned, so the factor compounds on whatever scale the
		// view already has.
		base.transform.localScale = base.transform.localScale * scaleFactor;
		animator.Play("Start");
		// animIndex 0 picks a random State of 1, 2 or 3, because the int Range excludes 4; any
		// other value is used as given.
		animator.SetInteger("State", (animIndex == 0) ? UnityEngine.Random.Range(1, 4) : animIndex);
	}
}
