using System;
using UnityEngine;

namespace ValroNex.Match3.FieldMechanics.Teleports
{
	// A teleport of the level: a chip falling into the entrance comes out at the exit.
	[Serializable]
	public class TeleportSettings : ICloneable
	{
		[SerializeField]
		public Point entrance;
		[SerializeField]
		public Direction entranceDirection;
		[SerializeField]
		public Point exit;
		[SerializeField]
		public Direction exitDirection;

		public TeleportSettings clone
		{
			get { return (TeleportSettings)Clone(); }
		}

		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
