using System;
using System.Collections;
using System.Collections.Generic;
using ValroNex.Farm.Animals;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Animals
{
	public class AnimalAnimationSequenceImplementation : AnimalAnimationSequence
	{
		private interface Element
		{
			event Action Finished;

			void Play();

			void Kill();
		}

		public class PlayAnimationElement : Element
		{
			private AnimalAnimatorState animationState;

			private ValroNex.Farm.Animals.AnimalAnimator animator;

			private int neededPlaybackNumber;

			private int numberPlayed;

			private bool isPlaying;

			public event Action Finished = delegate
			{
			};

			public PlayAnimationElement(ValroNex.Farm.Animals.AnimalAnimator animator, AnimalAnimatorState state, int playbackNumber)
			{
				this.animator = animator;
				animationState = state;
				neededPlaybackNumber = playbackNumber;
				numberPlayed = 0;
			}

			public void Play()
			{
				animator.SetActiveStateFlag(animationState);
				animator.Play(animationState, 0f);
				animator.AnimationFinished += OnAnimationFinished;
				isPlaying = true;
			}

			public void OnAnimationFinished(AnimalAnimatorState state)
			{
				if (isPlaying && state == animationState)
				{
					numberPlayed++;
					animator.Play(animationState, 0f);
					if (numberPlayed >= neededPlaybackNumber && neededPlaybackNumber != -1)
					{
						Finish();
					}
				}
			}

			public void Kill()
			{
				Finish();
			}

			private void Finish()
			{
				if (isPlaying)
				{
					isPlaying = false;
					animator.Play(AnimalAnimatorState.BlendState, float.NegativeInfinity);
					animator.SetActiveStateFlag(AnimalAnimatorState.BlendState);
					animator.AnimationFinished -= OnAnimationFinished;
					this.Finished();
				}
			}
		}

		public class CallbackAnimationElement : Element
		{
			private Action action;

			public event Action Finished = delegate
			{
			};

			public CallbackAnimationElement(Action action)
			{
				this.action = action;
			}

			public void Play()
			{
				if (action != null)
				{
					action();
				}
				Finished();
			}

			public void Kill()
			{
			}
		}

		public class IntervalAnimationElement : Element
		{
			[Dependency]
			protected Discord.Core core;

			private float timeout;

			private bool isRunning;

			public event Action Finished = delegate
			{
			};

			public IntervalAnimationElement(float time)
			{
				timeout = time;
				Discord.Core.BuildUp(this);
			}

			public void Play()
			{
				core.StartCoroutine(IntervalImpl());
				isRunning = true;
			}

			private IEnumerator IntervalImpl()
			{
				yield return new WaitForSeconds(timeout);
				Kill();
			}

			public void Kill()
			{
				if (isRunning)
				{
					Finished();
					isRunning = false;
				}
			}
		}

		private ValroNex.Farm.Animals.AnimalAnimator animator;

		private Queue<Element> sequence = new Queue<Element>();

		private Element currentElement;

		public event Action Finished = delegate
		{
		};

		public System.Action OnKill { get; private set; }

		public System.Action OnComplete { get; private set; }

		public AnimalAnimationSequenceImplementation(ValroNex.Farm.Animals.AnimalAnimator animator)
		{
			this.animator = animator;
		}

		public void AddAnimation(AnimalAnimatorState state, int playbackNumber)
		{
			sequence.Enqueue(new PlayAnimationElement(animator, state, playbackNumber));
		}

		public void AddCallback(System.Action callback)
		{
			sequence.Enqueue(new CallbackAnimationElement(callback));
		}

		public void AddInterval(float interval)
		{
			sequence.Enqueue(new IntervalAnimationElement(interval));
		}

		public void Play()
		{
			animator.PlaySequence(this);
		}

		public void StartPlayback()
		{
			PlayNextElement();
		}

		private void PlayNextElement()
		{
			if (currentElement != null)
			{
				currentElement.Finished -= PlayNextElement;
			}
			if (sequence.Count > 0)
			{
				currentElement = sequence.Dequeue();
				currentElement.Finished += PlayNextElement;
				currentElement.Play();
			}
			else
			{
				this.Finished();
			}
		}

		public void Kill()
		{
			sequence.Clear();
			if (currentElement != null)
			{
				currentElement.Finished -= PlayNextElement;
				currentElement.Kill();
			}
			this.Finished();
		}

		public void SetOnKill(System.Action onKill)
		{
			OnKill = onKill;
		}

		public void SetOnComplete(System.Action onComplete)
		{
			OnComplete = onComplete;
		}
	}
}
