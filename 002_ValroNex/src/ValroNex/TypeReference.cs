/*
 * Lets a Type be stored by Unity serialization. The type is kept as its assembly-qualified name,
 * and after deserialization the name is resolved back with Type.GetType; an empty name leaves the
 * type null. The class converts implicitly to Type and can create instances of it.
 */
using System;
using UnityEngine;

namespace ValroNex
{
	[Serializable]
	public class TypeReference : ISerializationCallbackReceiver
	{
		private Type type;
		[SerializeField, HideInInspector]
		private string typeAssemblyQualifiedName = string.Empty;

		public Type Type
		{
			get
			{
				return type;
			}
			set
			{
				this.type = value;
				SaveValue ( value );
			}
		}

		void SaveValue ( Type newType )
		{
			typeAssemblyQualifiedName = ( newType == null ) ? string.Empty : newType.AssemblyQualifiedName;
		}

		void Reset ()
		{
			typeAssemblyQualifiedName = string.Empty;
			type = null;
		}

		bool IsValueNotEmpty ()
		{
			return !string.IsNullOrEmpty ( typeAssemblyQualifiedName );
		}

		void RestoreType ()
		{
			// Type.GetType returns null when the name cannot be resolved.
			type = Type.GetType ( typeAssemblyQualifiedName );
		}

		public void OnAfterDeserialize ()
		{
			if ( IsValueNotEmpty () )
			{
				RestoreType ();
			}
			else
			{
				Reset ();
			}
		}

		public void OnBeforeSerialize ()
		{
			if ( !IsValueNotEmpty () )
			{
				Reset ();
			}
		}

		public static implicit operator Type ( TypeReference reference )
		{
			return reference.Type;
		}

		public object GetObject(params object[] args)
		{
			return Activator.CreateInstance((Type)this, args);
		}
	}
}
