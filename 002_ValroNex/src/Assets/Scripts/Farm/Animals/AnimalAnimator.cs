/*
 * Drives an animal's Animator through swappable behaviours and relays its state callbacks. Init
 * takes effect once: it loads one behaviour instance per behaviour type from the injected database
 * and maps hashed state names to AnimalAnimatorState values. PlayBehaviour swaps the current
 * behaviour either at once or after the current one exits, then refreshes InteractionBehaviour.
 * Enter, exit and finish reports arriving through the StateReporter handler methods raise the
 * matching events and are passed on to the current behaviour. Sequences run as a custom behaviour
 * wrapped around them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValroNex.Farm.MapObjects.Animals;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm.Animals
{
	public class AnimalAnimator : BaseMonoBehaviour, StateReporter.IStateExitHandler, StateReporter.IStateFinishedHandler, StateReporter.IStateEnterHandler
	{
		private bool initialized;

		[Dependency]
		protected AnimalAnimatorBehavioursDB behavioursDB;

		[Dependency]
		protected Discord.Core core;

		[SerializeField]
		private Animator animator;

		private Info.AnimalType animalType;

		/// <summary>
		/// Starts as an EmptyBehaviour so it is not null before the first PlayBehaviour; the
		/// instant branch there calls IsComplete on it directly.
		/// </summary>
		private AnimalAnimatorBehaviour currentBehaviour = new EmptyBehaviour();

		private Dictionary<MapObjects.Animals.AnimalBehaviour, AnimalAnimatorBehaviour> loadedBehaviours = new Dictionary<MapObjects.Animals.AnimalBehaviour, AnimalAnimatorBehaviour>();

		/// <summary>
		/// Keys are Animator.StringToHash of each enum name, so a member only matches a state whose
		/// name is exactly that member's name.
		/// </summary>
		private Dictionary<int, AnimalAnimatorState> stateHashes = new Dictionary<int, AnimalAnimatorState>();

		private MapObjects.Animals.AnimalBehaviour currentBehaviourType = MapObjects.Animals.AnimalBehaviour.None;

		/// <summary>
		/// Seeded with an empty delegate so raising it needs no null check when nobody listens.
		/// </summary>
		public event Action<AnimalAnimatorState> AnimationExited = delegate
		{
		};

		public event Action<AnimalAnimatorState> AnimationFinished = delegate
		{
		};

		public event Action<AnimalAnimatorState> AnimationEntered = delegate
		{
		};

		public AnimalAnimatorBehaviour CurrentBehaviour
		{
			get
			{
				return currentBehaviour;
			}
		}

		public AnimalAnimatorInteractionBehaviour InteractionBehaviour { get; private set; }

		public Animator Animator
		{
			get
			{
				return animator;
			}
			set
			{
				animator = value;
			}
		}

		/// <summary>
		/// Null when the runtime controller is not an AnimatorOverrideController.
		/// </summary>
		public AnimatorOverrideController OverrideController
		{
			get
			{
				return animator.runtimeAnimatorController as AnimatorOverrideController;
			}
		}

		public void Init(Info.AnimalType type)
		{
			// Later calls are ignored, even with a different type.
			if (!initialized)
			{
				animalType = type;
				initialized = true;
				InteractionBehaviour = new AnimalAnimatorInteractionBehaviourProxy();
				BuildUp();
				foreach (AnimalBehaviours.BehaviourData value in behavioursDB.GetBehaviours(type).Values)
				{
					// Dictionary.Add throws if the database returns two entries with the same
					// Behaviour.
					loadedBehaviours.Add(value.Behaviour, value.GenerateBehaviour(type));
				}
				foreach (AnimalAnimatorState item in Enum.GetValues(typeof(AnimalAnimatorState)).Cast<AnimalAnimatorState>())
				{
					stateHashes.Add(UnityEngine.Animator.StringToHash(item.ToString()), item);
				}
			}
		}

		public void PlayBehaviour(MapObjects.Animals.AnimalBehaviour behaviourType, bool instantly, System.Action onBehaviorChanged = null, System.Action onBehaviorFinished = null, System.Action onBehaviourKilled = null, bool forciblyEnter = false, bool instantlyDeferredEnter = true)
		{
			if (!loadedBehaviours.ContainsKey(behaviourType))
			{
				Discord.Log.Error("Cannot find animal behaviour {0} for animal {1}", new object[2]
				{
					behaviourType,
					animalType
				});
			}
			// An unknown type is logged and then played as a new EmptyBehaviour, which never
			// equals currentBehaviour and so is always entered.
			AnimalAnimatorBehaviour behaviour = ((!loadedBehaviours.ContainsKey(behaviourType)) ? new EmptyBehaviour() : loadedBehaviours[behaviourType]);
			PlayBehaviour(behaviour, instantly, onBehaviorChanged, onBehaviorFinished, onBehaviourKilled, forciblyEnter, instantlyDeferredEnter);
		}

		public void PlayBehaviour(AnimalAnimatorBehaviour behaviour, bool instantly, System.Action onBehaviorChanged = null, System.Action onBehaviorFinished = null, System.Action onBehaviourKilled = null, bool forciblyEnter = false, bool instantlyDeferredEnter = true)
		{
			// Callbacks are assigned before the same-behaviour check, so replaying the running
			// behaviour without forciblyEnter still replaces its callbacks.
			behaviour.Animator = this;
			behaviour.OnStarted = onBehaviorChanged;
			behaviour.OnComplete = onBehaviorFinished;
			behaviour.OnKill = onBehaviourKilled;
			if (behaviour == currentBehaviour && !forciblyEnter)
			{
				return;
			}
			// Switches now when asked to or when the current behaviour is complete, killing an
			// unfinished one first; otherwise the switch waits for the current behaviour's Exit
			// callback, and currentBehaviour keeps its old value until then.
			if (instantly || (currentBehaviour != null && currentBehaviour.IsComplete))
			{
				if (!currentBehaviour.IsComplete)
				{
					currentBehaviour.Kill();
				}
				behaviour.Enter(true);
				currentBehaviour = behaviour;
				currentBehaviourType = behaviour.Type;
				UpdateInteractionBehaviour();
			}
			else
			{
				currentBehaviour.Exit(delegate
				{
					// A deferred entry is immediate when ActiveState is 0 or
					// instantlyDeferredEnter is set.
					behaviour.Enter(Animator.GetInteger("ActiveState") == 0 || instantlyDeferredEnter);
					currentBehaviour = behaviour;
					currentBehaviourType = behaviour.Type;
					UpdateInteractionBehaviour();
				});
			}
		}

		private void UpdateInteractionBehaviour()
		{
			AnimalAnimatorInteractionBehaviour animalAnimatorInteractionBehaviour = currentBehaviour as AnimalAnimatorInteractionBehaviour;
			// Falls back to an empty proxy so InteractionBehaviour is not left null.
			InteractionBehaviour = animalAnimatorInteractionBehaviour ?? new AnimalAnimatorInteractionBehaviourProxy();
		}

		public void OnStateExited(int nameHash)
		{
			// A hash not in stateHashes raises no event and is reported to the behaviour as
			// BlendState finished, not exited.
			if (stateHashes.ContainsKey(nameHash) && currentBehaviour != null)
			{
				this.AnimationExited(stateHashes[nameHash]);
				currentBehaviour.OnStateExited(stateHashes[nameHash]);
			}
			else if (currentBehaviour != null)
			{
				currentBehaviour.OnStateFinished(AnimalAnimatorState.BlendState);
			}
		}

		public void OnStateFinished(int nameHash)
		{
			if (stateHashes.ContainsKey(nameHash))
			{
				this.AnimationFinished(stateHashes[nameHash]);
				if (currentBehaviour != null)
				{
					currentBehaviour.OnStateFinished(stateHashes[nameHash]);
				}
			}
			else if (currentBehaviour != null)
			{
				currentBehaviour.OnStateFinished(AnimalAnimatorState.BlendState);
			}
		}

		public void Play(AnimalAnimatorState state, float normalizedTime = float.NegativeInfinity)
		{
			Animator.Play(state.ToString(), 0, normalizedTime);
		}

		public void Play(AnimalAnimatorState state, AnimalGraphics.PlayerInteractionState interactionState, float normalizedTime = float.NegativeInfinity)
		{
			// The state name joins both enum names; e.g. state A with interaction state B plays
			// the state named "AB".
			Animator.Play(string.Format("{0}{1}", state, interactionState), 0, normalizedTime);
		}

		public void SetActiveStateFlag(AnimalAnimatorState state)
		{
			// Stores the enum's numeric value; PlayBehaviour reads it back and treats 0 as
			// allowing an immediate deferred entry.
			Animator.SetInteger("ActiveState", (int)state);
		}

		public void SetInteractionStateFlag(AnimalGraphics.PlayerInteractionState interactionState)
		{
			Animator.SetInteger("PlayerInteractionState", (int)interactionState);
		}

		public AnimalAnimationSequence CreateSequence()
		{
			return new AnimalAnimationSequenceImplementation(this);
		}

		public void PlaySequence(AnimalAnimationSequenceImplementation sequence)
		{
			CustomSequenceBehaviour behaviour = new CustomSequenceBehaviour(sequence);
			// Always instant, with the sequence's OnComplete and OnKill as the finish and kill
			// callbacks; the wrapper is new on each call, so it is always entered.
			PlayBehaviour(behaviour, true, null, sequence.OnComplete, sequence.OnKill);
		}

		public void OnStateEntered(int nameHash)
		{
			if (stateHashes.ContainsKey(nameHash) && currentBehaviour != null)
			{
				this.AnimationEntered(stateHashes[nameHash]);
				currentBehaviour.OnStateEntered(stateHashes[nameHash]);
			}
		}
	}
}
