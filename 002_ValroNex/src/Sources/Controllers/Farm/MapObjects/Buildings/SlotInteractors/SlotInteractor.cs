/*
 * Base class for building slots where one animal at a time interacts. CallAnimal claims the slot
 * and sets WaitAnimal; Interact saves the animal's parent, parents it to the slot, sets Interact
 * and raises OnInteractionStarted. EndInteraction restores the parent, resets tilt and scale,
 * sends the animal to a random spot and clears the slot before raising OnInteractionEnded. Moving
 * or removing the building frees the animal the same way.
 */
using System;
using UnityEngine;
using ValroNex.Farm.MapObjects.Animals;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm.MapObjects.Buildings.SlotInteractors
{
	public class SlotInteractor : BaseMonoBehaviour
	{
		public enum State
		{
			WaitAnimal,
			Interact,
			Release
		}

		/// <summary>
		/// Both events start with empty handlers, so they can be raised without a null check.
		/// </summary>
		public event Action OnInteractionStarted = () => { };

		public event Action OnInteractionEnded = () => { };

		public AnimalView Animal { get; private set; }

		public State CurrentState { get; private set; }

		[SerializeField]
		private Point cellOffset = new Point(0, 0);

		private Transform animalParent;
		
		public bool IsFree
		{
			get
			{
				return Animal == null;
			}
		}

		public virtual bool IsReadyToInteract
		{
			get
			{
				return IsFree;
			}
		}

		public Point CellOffset
		{
			get
			{
				return cellOffset;
			}
			set
			{
				cellOffset = value;
			}
		}

		public virtual void Init()
		{
		}

		public virtual void CallAnimal(AnimalView animal)
		{
			CurrentState = State.WaitAnimal;
			Animal = animal;
		}

		private void OnAnimalArrivedToInteract()
		{
			Animal.Lock();
			Interact();
		}

		public virtual void Interact()
		{
			if (Animal == null)
			{
				return;
			}
			
			animalParent = Animal.transform.parent;
			Animal.transform.SetParent(transform);

			CurrentState = State.Interact;
			OnInteractionStarted();
		}

		public virtual void EndInteraction()
		{
			if (Animal == null)
			{
				return;
			}

			if (animalParent != null)
			{
				Animal.transform.SetParent(animalParent);
			}

			// Keeps only the yaw, removing any tilt the slot gave the animal.
			Animal.transform.localEulerAngles = new Vector3(0, Animal.transform.localEulerAngles.y, 0);
			Animal.transform.localScale = Vector3.one;

			Animal.ClearInteractionSlot();
			Animal.UnLock();
			Animal.MoveToRandomPosition(false, false);

			// Cleared before OnInteractionEnded, so handlers already see IsFree as true.
			Animal = null;

			OnInteractionEnded();
		}

		public virtual void OnStartMoveBuilding()
		{
			FreeAnimal();
		}

		public virtual void OnEndMoveBuilding()
		{
		}

		public virtual void OnRemoveBuidling()
		{
			StopAllCoroutines();

			EndInteraction();
		}

		public virtual void Update()
		{
		}

		public virtual void FreeAnimal()
		{
			EndInteraction();
		}
	}
}
