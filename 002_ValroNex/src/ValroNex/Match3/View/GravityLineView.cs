/*
 * Moves a gravity-line effect object by chaining linear DOMove tweens into one shared DOTween
 * sequence. The sequence is created on the first MoveTo after any previous one was killed. When it
 * completes, subscribers to OnComplete are called after a 0.3 second delay and the sequence is
 * killed. OnKill clears the field, so the next MoveTo starts a fresh sequence.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace ValroNex.Match3.View
{
  public class GravityLineView: BaseMonoBehaviour, GravityLineFx
	{
		/// <summary>
		/// Starts with an empty handler so it can be invoked even with no subscribers.
		/// </summary>
		event Action OnCompleteHandler = () => {};

		[GetComponentInChildren]
		ParticleSystem fx;
		Sequence movingSequence;

		public GameObject GameObject{ get { return gameObject; } }

		public void Awake()
		{
			BuildUp();
		}

		/// <summary>
		/// onStart and onComplete belong to this single leg of the move, not to the whole sequence.
		/// </summary>
		public void MoveTo(Vector3 position, float time, Action onStart=null, Action onComplete=null)
		{
			var movingTween = transform.DOMove(position, time)
						.SetEase(Ease.Linear)
						.OnStart(() => 
						{
							if (onStart != null)
								onStart();
						})
						.OnComplete(() => 
						{
							if (onComplete != null)
								onComplete();
						});

			if (movingSequence == null)
			{
				movingSequence = DOTween.Sequence()
						.OnComplete(() => 
						{
							DoAfterDelay(0.3f, () => 
							{
								OnCompleteHandler();
							});
							movingSequence.Kill(false);
						})
						.OnKill(()=> 
						{
							movingSequence = null;
						});	
			}

			movingSequence.Append(movingTween);
		}

		public void Show()
		{
			fx.gameObject.SetActive(true);
		}

		public void Hide()
		{
			fx.gameObject.SetActive(false);
		}

		public event Action OnComplete{add{OnCompleteHandler += value;}remove{OnCompleteHandler -= value;}}
	}
}
