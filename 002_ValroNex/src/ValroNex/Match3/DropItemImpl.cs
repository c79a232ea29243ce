/*
 * A drop item definition holding a move number and an array of spawn points; its Type is fixed to
 * DropItem.
 */
using UnityEngine;
using System;
using System.Linq;

namespace ValroNex.Match3
{
	[Serializable]
	public class DropItemImpl : DropItem, ICloneable
	{
		[SerializeField]
		private int moveNumber;
		[SerializeField]
		private Point[] portals;

		public DropItemImpl(int move, Point[] spawns = null)
		{
			moveNumber = move;
			// A null spawn list becomes an empty array, so Clone and Equals can read portals.
			portals = (spawns == null) ? new Point[0] : spawns;
		}

		public ChipType Type
		{
			get
			{
				return ChipType.DropItem;
			}
		}

		public int MoveNumber
		{
			get
			{
				return moveNumber;
			}
			set
			{
				moveNumber = value;
			}
		}

		public Point[] Spawns
		{
			get
			{
				return portals;
			}
			set
			{
				portals = value;
			}
		}

		public DropItemImpl clone
		{
			get
			{
				return (DropItemImpl)Clone();
			}
		}

		public object Clone()
		{
			// Array.Clone gives the copy its own array, so replacing an element in one does not
			// change the other.
			return new DropItemImpl(moveNumber, portals.Clone() as Point[]);
		}

		public override bool Equals(object obj)
		{
			DropItemImpl item = obj as DropItemImpl;
			if(item == null)
				return false;

			return moveNumber == item.moveNumber && portals.SequenceEqual(item.portals);
		}
	}
}
