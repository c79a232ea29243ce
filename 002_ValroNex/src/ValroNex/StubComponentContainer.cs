/*
 * A ComponentContainer that stores nothing: adding and looking up return null, and removal does
 * nothing.
 */
namespace ValroNex
{
	public class StubComponentContainer : ComponentContainer
	{
		public T AddComponent<T>(T component) where T : class
		{
			return null;
		}

		public T GetComponent<T>() where T : class
		{
			return null;
		}

		public void RemoveComponent(object obj)
		{
		}
	}
}
