/*
 * Two hooks for pooled objects, one for leaving the pool and one for going back into it.
 */
namespace ValroNex.GameObjectPooling
{
	public interface PooledObject
	{
		void OnGetFromObjectPool();
		void OnPutIntoObjectPool();
	}
}
