/*
 * Wraps one group id in a serializable value type that converts implicitly to and from int.
 * Settings code can pass plain numbers where a grouped chip is expected, and two values compare by
 * id alone.
 */
namespace ValroNex.Match3.Settings
{
	using UnityEngine;

	[System.Serializable]
	public struct GroupedChip : System.ICloneable
	{
		[SerializeField]
		private int groupId;

		public int GroupId
		{
			get { return this.groupId; }
		}

		public GroupedChip clone
		{
			get { return (GroupedChip) this.Clone(); }
		}

		public object Clone()
		{
			return new GroupedChip {groupId = this.GroupId};
		}

		/// <summary>
		/// Lets a bare int be assigned directly: GroupedChip g = 3 gives GroupId 3.
		/// </summary>
		public static implicit operator GroupedChip(int value)
		{
			return new GroupedChip {groupId = value};
		}

		public static implicit operator int(GroupedChip groupId)
		{
			return groupId.GroupId;
		}

		public static bool operator ==(GroupedChip left, GroupedChip right)
		{
			return left.GroupId == right.GroupId;
		}

		public static bool operator !=(GroupedChip left, GroupedChip right)
		{
			return !(left == right);
		}

		public override bool Equals(object obj)
		{
			return this == (GroupedChip) obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
