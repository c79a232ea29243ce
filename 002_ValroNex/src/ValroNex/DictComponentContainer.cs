/*
 * Stores at most one component per type, in a dictionary that FullSerializer serializes through
 * fsProperty. Both the key and the lookup use typeof(T), not the object's runtime type, so a
 * component added as a base type must be fetched as that same type.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ValroNex
{
	public class DictComponentContainer : ComponentContainer
	{
		[fsProperty]
		protected Dictionary<Type, object> components = new Dictionary<Type, object>();

		public T GetComponent<T>() where T : class
		{
			if (components.ContainsKey(typeof(T)))
			{
				return (T)components[typeof(T)];
			}

			return null;
		}

		public T AddComponent<T>(T component) where T : class
		{
			Debug.Assert(component != null, "component == null");

			// For a type that is already present, the stored component is kept and null is
			// returned.
			if (!components.ContainsKey(typeof(T)))
			{
				components.Add(typeof(T), component);
				return (T)components[typeof(T)];
			}

			return null;
		}

		/// <summary>
		/// Matches by reference. If the same object sits under several types, only the last
		/// matching key found is removed.
		/// </summary>
		public void RemoveComponent(object obj)
		{
			Type removeKey = null;

			foreach (Type type in components.Keys)
			{
				object component = components[type];

				if (component == obj)
				{
					removeKey = type;
				}
			}

			if (removeKey != null)
			{
				components.Remove(removeKey);
			}
		}
	}
}
