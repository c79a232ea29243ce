/*
 * Pooled shovel that drops from a height onto a target with a linear DOTween move, fires its
 * Animator's "Dig" trigger for both DigIn and DigOut, and restores the rotation and scale cached
 * in Awake when returned to the pool.
 */
using DG.Tweening;

using ValroNex.GameObjectPooling;

using UnityEngine;

namespace ValroNex.Match3.Animal.Little
{
	public class ShovelBehaviour : BaseMonoBehaviour, Shovel, PooledObject
	{
		[GetComponent(ComponentLocation.Self)]
		private Animator anim;
		
		private Vector3 rotation;
		private Vector3 scale;

		public GameObject GameObject => gameObject;
		
		private void Awake()
		{
			BuildUp();
			CacheInitialTransform();
		}
		
		/// <summary>
		/// Starts height units straight above target, then moves down at constant speed over time
		/// seconds. For example, target (1,0,0) with height 3 starts at (1,3,0).
		/// </summary>
		public void Fall(Vector3 target, float height, float time)
		{
			var initialPosition = target + Vector3.up * height;
			CachedTransform.position = initialPosition;
			
			CachedTransform.DOMove(target, time).SetEase(Ease.Linear);
		}
		
		public void Detach()
		{
			transform.SetParent(null);
		}
		
		public void DigIn()
		{
			anim.SetTrigger("Dig");
		}

		public void DigOut()
		{
			anim.SetTrigger("Dig");
		}
		
		public void OnGetFromObjectPool()
		{
		}

		public void OnPutIntoObjectPool()
		{
			RestoreInitialTransform();
		}

		private void CacheInitialTransform()
		{
			rotation = transform.rotation.eulerAngles;
			scale = transform.localScale;
		}
		
		private void RestoreInitialTransform()
		{
			transform.rotation = Quaternion.Euler(rotation);
			transform.localScale = scale;
		}
	}
}
