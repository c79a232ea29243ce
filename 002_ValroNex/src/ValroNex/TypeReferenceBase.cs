/*
 * An attribute, allowed once per field, that carries a Type readable through its Type property.
 */
using UnityEngine;
using System;

namespace ValroNex
{
	[AttributeUsage ( AttributeTargets.Field , AllowMultiple = false , Inherited = false )]
	public class TypeReferenceBase : Attribute
	{
		private Type type;
		public TypeReferenceBase ( Type type )
		{
			this.type = type;
		}

		public Type Type
		{
			get
			{
				return type;
			}
		}
	}
}
