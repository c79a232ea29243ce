/*
 * Row of grouped chips; it grows by cloning its last element.
 */
using System;

namespace ValroNex.Match3.Settings {
	[Serializable]
	public class GroupsLine : FieldLine<GroupedChip> {

		public GroupsLine() : base() {

		}

		public GroupsLine(GroupedChip[] chips) : base(chips) {

		}
	}
}
