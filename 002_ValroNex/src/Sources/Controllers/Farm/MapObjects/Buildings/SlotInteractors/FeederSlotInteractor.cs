/*
 * Feeder slot that keeps a count of food portions. ShootFood takes a food object from the pool at
 * the shoot point, and after timeForShot seconds OnCompleteAddFood adds a portion, grows the food
 * model and returns the object to the pool. Each interaction eats one portion, and the slot
 * accepts an animal only while it is free and has food.
 */
using System;
using DG.Tweening;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.FX;
using ValroNex.GameObjectPooling;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings.SlotInteractors
{
	public class FeederSlotInteractor : SlotInteractor
	{
		[Dependency]
		protected GameObjectPool objectPool;

		[SerializeField]
		protected Transform shootTransform;

		public int FoodCount { get; private set; }

		[SerializeField]
		private Transform foodObject;

		[SerializeField]
		private WorldSpaceFX worldSpaceFx;

		private Tweener resizeFoodTweener;

		[SerializeField]
		private float timeForShot = 1.0f;

		public override bool IsReadyToInteract {
			get {
				return IsFree && FoodCount > 0;
			}
		}

		public override void Init ()
		{
			BuildUp ();

			FoodCount = 0;
			worldSpaceFx.Init ();

			foodObject.localScale = Vector3.zero;
		}

		public override void Interact ()
		{
			base.Interact ();
			RemoveFood ();
		}

		private void ResizeFood(bool isItAdding = false)
		{
			// Stops any running scale tween so that only one tween drives the food model.
			if (resizeFoodTweener != null) {
				resizeFoodTweener.Kill (false);
				resizeFoodTweener = null;
			}

			// Each portion after the first adds 0.2: 1 portion scales to 1.0, 3 to 1.4, and 0 to
			// 0.
			float scale = FoodCount > 0 ? 1.0f + (FoodCount - 1) * 0.2f : 0.0f;
			Vector3 newVectorScale = new Vector3(scale,scale,scale); 

			// The first portion appears at full size at once instead of tweening up from zero
			// scale.
			if ( isItAdding && FoodCount == 1 ) {
				foodObject.localScale = newVectorScale;
				return;
			}

			resizeFoodTweener = foodObject.DOScale ( newVectorScale, 0.3f ).OnComplete (() => {
				resizeFoodTweener = null;
			});
		}

		private void AddFood()
		{
			FoodCount += 1;
			ResizeFood ( true );
			worldSpaceFx.Emit ( "hay", 25 );
		}

		public void RemoveFood()
		{
			FoodCount -= 1;
			ResizeFood ();
		}

		public void OnCompleteAddFood(Action onComplete = null)
		{
			AddFood ();
			
			// Cancels the pending shot delay and any other coroutine on this component, so a
			// direct call does not add food a second time.
			StopAllCoroutines ();
			RemoveFoodShootObject ();

			if ( onComplete != null ) {
				onComplete ();
			}
		}

		/// <summary>
		/// The pooled food object currently in flight, or null when there is none.
		/// </summary>
		private GameObject FoodShootObject { get; set; }

		public void ShootFood(GameObject foodPrefab, Action onComplete = null)
		{
			AddFoodShootObject (foodPrefab);
			StartCoroutine (DoSomethingAfterDelay (timeForShot, () => {
				OnCompleteAddFood( onComplete );
			}));
		}

		private void AddFoodShootObject(GameObject foodPrefab)
		{
			FoodShootObject = objectPool.Get ( foodPrefab.name, foodPrefab, shootTransform );
			FoodShootObject.transform.localScale = Vector3.one;
			FoodShootObject.transform.localPosition = Vector3.zero;
			FoodShootObject.transform.localEulerAngles = Vector3.zero;
			FoodShootObject.layer = 9;

			FoodShootObject.SetActive (true);
		}

		private void RemoveFoodShootObject()
		{
			if ( FoodShootObject == null ) {
				return;
			}

			objectPool.Put ( FoodShootObject );
			FoodShootObject = null;
		}

		public override void FreeAnimal()
		{
			RemoveFoodShootObject ();
			// If an animal was called but had not yet started eating, one portion is still taken
			// away.
			if ( !IsFree && CurrentState == State.WaitAnimal && FoodCount > 0 ) {
				RemoveFood ();
			}

			base.FreeAnimal ();
		}
	}
}
