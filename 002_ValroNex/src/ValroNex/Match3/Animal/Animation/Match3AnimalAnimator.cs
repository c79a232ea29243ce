/*
 * Plays animal animations on the child Animator one at a time, with a queue that Play fills only
 * while it is empty. Play looks up the container for a condition and then starts it, replaces the
 * current animation, or queues it, depending on whether the conditions are static or events and on
 * the settings. StateReporter callbacks forward the Animator's enter, exit and finish events to
 * the current animation. Entering the Root state clears the current animation and starts the
 * queued one, or raises NothingToPlay if none is queued. Animations drive the Animator back
 * through PlayState, CrossFadeState and Wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityDI;
using Discord;

namespace ValroNex.Match3.Animal.Animation
{
	public class Match3AnimalAnimator : BaseMonoBehaviour
		, StateReporter.IStateEnterHandler
		, StateReporter.IStateExitHandler
		, StateReporter.IStateFinishedHandler
	{
		[Dependency]
		private Reference<Match3AnimalSettings> settingsRef;

		private Match3AnimalSettings settings { get { return settingsRef.Value; } }

		[Dependency]
		private Match3AnimalAnimationPool pool;

		[GetComponentInChildren]
		private Animator animator;

		private Animator Animator { get { return animator; } }

		private AnimalAnimation currentAnimation;
		private Queue<AnimalAnimation> animationQueue;

		public event Action NothingToPlay;

		private int rootHash;

		public AnimalAnimation CurrentAnimation { get { return currentAnimation; } }

		public bool IsStatic
		{
			get
			{
				// Returns false only while a two-color bomb condition is playing, since those
				// conditions are never static.
				return currentAnimation == null
					|| currentAnimation.State.IsStatic()
					|| !currentAnimation.State.IsTwoColorBombAnims();
			}
		}

		private void Awake()
		{
			BuildUp();

			this.animationQueue = new Queue<AnimalAnimation>();

			this.rootHash = Animator.StringToHash("Root");
		}

		public bool Play(Animal.AnimalCondition state)
		{
			var container = pool.GetContainer(state);

			if (container != null)
			{
				if (currentAnimation == null)
				{
					StartPlay(container);
					return true;
				}
				else
				{
					// Requesting the condition that is already playing, or requesting while an
					// animation is queued, makes Play return false.
					if (currentAnimation.State != container.State &&
						animationQueue.Count < 1)
					{
						// If either condition is static, the new one replaces the current one
						// immediately.
						if (!currentAnimation.State.IsEvent() || !container.State.IsEvent())
						{
							currentAnimation.Stop();
							StartPlay(container);

							return true;
						}
						else if (settings.CanContinue(currentAnimation.State, container.State))
						{
							currentAnimation.Stop();
							StartPlay(container);

							return true;
						}
						else if (currentAnimation.Progress == AnimationProgress.End)
						{
							float remainingTime = GetCurrentStateRemainingTime();

							if (remainingTime <= settings.QueueDelay)
							{
								PutInQueue(container);

								return true;
							}
						}
					}
				}
			}

			return false;
		}

		public bool Stop(Animal.AnimalCondition state)
		{
			if (currentAnimation != null && currentAnimation.State == state)
			{
				currentAnimation.Stop();
				return true;
			}

			return false;
		}

		private void StartPlay(Match3AnimalAnimationContainer container)
		{
			currentAnimation = container.GetAnimation();
			currentAnimation.AnimalAnimator = this;
			currentAnimation.Play();
		}

		private void PutInQueue(Match3AnimalAnimationContainer container)
		{
			animationQueue.Enqueue(container.GetAnimation());
		}

		private void PlayFromQueue()
		{
			currentAnimation = animationQueue.Dequeue();
			currentAnimation.AnimalAnimator = this;
			currentAnimation.Play();
		}

		public int GetCurrentState()
		{
			return Animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
		}

		public float GetCurrentStateRemainingTime()
		{
			var stateInfo = Animator.GetCurrentAnimatorStateInfo(0);

			var clipsInfo = Animator.GetCurrentAnimatorClipInfo(0);

			if (clipsInfo.Length > 0)
			{
				float clipLength = clipsInfo[0].clip.length;
				// normalizedTime counts completed loops, so only the fraction is kept; for
				// example, 2.25 on a 4 s clip gives 1 s played and 3 s left.
				float playTime = stateInfo.normalizedTime % 1f;

				playTime *= clipLength;

				return clipLength - playTime;
			}

			// With no clip on layer 0, this reports zero time left.
			return 0;
		}

		public void PlayState(int stateHash)
		{
			Animator.Play(stateHash);
		}

		public void CrossFadeState(int stateHash, float duration)
		{
			Animator.CrossFade(stateHash, duration);
		}

		#region StateReporter.IStateEnterHandler implementation

		public void OnStateEntered(int nameHash)
		{
			if (nameHash == rootHash)
			{
				OnRootEnter();
			}
			else if (currentAnimation != null)
			{
				currentAnimation.OnStateEnter(nameHash);
			}
		}

		#endregion

		#region StateReporter.IStateExitHandler implementation

		public void OnStateExited(int nameHash)
		{
			if (currentAnimation != null)
			{
				currentAnimation.OnStateExit(nameHash);
			}
		}

		#endregion

		#region StateReporter.IStateFinishedHandler implementation

		public void OnStateFinished(int nameHash)
		{
			if (currentAnimation != null)
			{
				currentAnimation.OnStateFinish(nameHash);
			}
		}

		#endregion

		public Coroutine Wait(float time, Action action)
		{
			return DoAfterDelay(time, action);
		}

		public void StopWait(Coroutine routine)
		{
			StopCoroutine(routine);
		}

		private void OnRootEnter()
		{
			// Entering Root ends the current animation, so it is cleared before the queue is
			// checked.
			currentAnimation = null;

			if (animationQueue.Count > 0)
			{
				PlayFromQueue();
			}
			else if (NothingToPlay != null)
			{
				NothingToPlay();
			}
		}
	}
}
