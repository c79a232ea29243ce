/*
 * Grid of grouped chips in which a positive GroupId marks group membership. Groups is computed
 * once and cached: it holds one ChipGroup for each id from 1 up to the highest id present,
 * skipping ids that have no cells.
 */
using System;
using Discord;
using ValroNex.Utils;

namespace ValroNex.Match3.Settings {
	[Serializable]
	public class GroupsMatrix : FieldRect<GroupsLine, GroupedChip> {

		private ReadOnlyArray<ChipGroup> groups;

		public GroupsMatrix() : base() {
		}

		public GroupsMatrix(Point size) : base(size) {
		}

		/// <summary>
		/// A position counts only when it is in bounds and belongs to a group.
		/// </summary>
		public override bool Contains(Point position) {
			bool contains = base.Contains(position);
			if(contains) {
				contains = this[position].GroupId > 0;
			}
			return contains;
		}

		public ReadOnlyArray<ChipGroup> Groups {
			get {
				if(groups == null) {
					groups = CalculateGroups();
				}

				return groups;
			}
		}

		/// <summary>
		/// Example: if only ids 1 and 3 occur, two groups result, because id 2 has no cells; each
		/// id triggers a full grid scan.
		/// </summary>
		private ReadOnlyArray<ChipGroup> CalculateGroups()
		{
			var result = new System.Collections.Generic.List<ChipGroup>();
			int maxGroupId = 0;
			ForEach(x => {
				if (x.GroupId > maxGroupId) {
					maxGroupId = x.GroupId;
				}
			});
			for(int i = 1; i <= maxGroupId; i++) {
				var newGroup = GetGroupByIndex(i);
				if(newGroup.Length > 0) {
					result.Add(newGroup);
				}
			}
			return ReadOnlyArray<ChipGroup>.Create(result);
		}

		private ChipGroup GetGroupByIndex(int index)
		{
			var points = new System.Collections.Generic.List<Point>();
			ForEach((point, groupId) => {
				if (groupId.GroupId == index) {
					points.Add(point);
				}
			});
			return new ChipGroup(points.ToArray());
		}

	}
}
