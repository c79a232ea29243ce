/*
 * Pooled flower that records its world rotation (as Euler angles) and local scale once in Awake,
 * after BuildUp, and writes them back in OnPutIntoObjectPool, so each reuse starts from the
 * prefab's pose. Detach drops the parent and keeps the world position.
 */
using ValroNex.GameObjectPooling;

using UnityEngine;

namespace ValroNex.Match3.Animal.Little
{
	public class FlowerBehaviour : BaseMonoBehaviour, Flower, PooledObject
	{
		private Vector3 rotation;
		private Vector3 scale;
		
		public GameObject GameObject => gameObject;
		
		private void Awake()
		{
			BuildUp();
			CacheTransformStats();
		}
		
		public void Detach()
		{
			CachedTransform.SetParent(null);
		}

		private void CacheTransformStats()
		{
			rotation = CachedTransform.rotation.eulerAngles;
			scale = CachedTransform.localScale;
		}
		
		private void RestoreTransformStats()
		{
			CachedTransform.rotation = Quaternion.Euler(rotation);
			CachedTransform.localScale = scale;
		}
		
		public void OnGetFromObjectPool()
		{
		}

		public void OnPutIntoObjectPool()
		{
			RestoreTransformStats();
		}
	}
}
