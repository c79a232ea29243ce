/*
 * Serializable field layout for a level: chip types, spawn points, roads, teleports, and four
 * parallel grids for cells, chips, groups and barriers. Clone and most getters return copies, so
 * callers can edit them without changing the stored layout. Roads is the exception: it wraps the
 * live list as read-only. Reading Size also repairs the grids: empty cell or chip grids become
 * 4x4, and the chips, groups and barriers grids are resized to match cells. ChipTypes caches a
 * read-only array that ApplyNewChipTypes can replace without touching the serialized chipTypes
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using UnityEngine;

using ValroNex.Extensions;
using ValroNex.Utils;
using ValroNex.Match3.FieldMechanics.Roads;
using ValroNex.Match3.FieldMechanics.Teleports;

namespace ValroNex.Match3.Settings {
	[Serializable]
	public class FieldSettings : Field {

		public List<ChipType> chipTypes = new List<ChipType>();

		public List<DropSpot> spawnsIn = new List<DropSpot>();

		public List<Spawn> spawnsOut = new List<Spawn>();

		public List<RoadSettings> roads = new List<RoadSettings>();

		public List<TeleportSettings> teleports = new List<TeleportSettings>();

		public CellsMatrix cells = new CellsMatrix();

		public BaseChipsMatrix chips = new BaseChipsMatrix();

		public GroupsMatrix groups = new GroupsMatrix();

		public BarrierMatrix barriers = new BarrierMatrix();

		private ReadOnlyArray<ChipType> cachedChipTypes;

		public FieldSettings Clone() {
			FieldSettings settings = new FieldSettings();

			settings.cells = (CellsMatrix)cells.Clone();
			settings.chips = (BaseChipsMatrix)chips.Clone();
			settings.groups = (GroupsMatrix)groups.Clone();
			settings.barriers = (BarrierMatrix)barriers.Clone();

			settings.roads = roads.Clone();

			settings.teleports = teleports.Select(x => x.clone).ToList();

			settings.chipTypes = new List<ChipType>(chipTypes);
			// The cache is shared by reference, so a clone keeps any chip types applied through
			// ApplyNewChipTypes.
			settings.cachedChipTypes = cachedChipTypes;

			var _spawnsIn = new List<DropSpot>();
			foreach (var spawn in this.spawnsIn) {
				_spawnsIn.Add(spawn.Clone() as DropSpot);
			}
			settings.spawnsIn = _spawnsIn;

			var _spawnsOut = new List<Spawn>();
			foreach (var spawn in this.spawnsOut) {
				_spawnsOut.Add(spawn.Clone() as Spawn);
			}
			settings.spawnsOut = _spawnsOut;

			return settings;
		}

		public Point Size {
			get {
				// Example: if cells is 0x0 and chips is 6x7, cells becomes 4x4, then chips is
				// resized to 4x4 to match, and 4x4 is returned.
				if (cells.Size == Point.Zero) {
					var sizeFix = new Point(4, 4);

					Discord.Log.Warning("Cells size in {0}. Set Cells size to {1}", Point.Zero, sizeFix);

					cells.Size = sizeFix;
				}
				if (chips.Size == Point.Zero) {
					var sizeFix = new Point(4, 4);

					Discord.Log.Warning("Chips size in {0}. Set Cells size to {1}", Point.Zero, sizeFix);

					chips.Size = sizeFix;
				}

				if (cells.Size != chips.Size) {
					Discord.Log.Warning("Chips size is not matches Cells sile. Cells size: {0}. Chips size: {1}. Set Chips size to cells size.", cells.Size, chips.Size);

					chips.Size = cells.Size;
				}

				// Groups and barriers are compared against chips, which by this point matches
				// cells.
				if (groups.Size != chips.Size) {
					Discord.Log.Warning("Groups size is not matches Cells sile. Cells size: {0}. groups size: {1}. Set groups size to cells size.", cells.Size, groups.Size);

					groups.Size = cells.Size;
				}

				if (barriers.Size != chips.Size) {
					Discord.Log.Warning("Barriers size is not matches Cells sile. Cells size: {0}. Barriers size: {1}. Set barriers size to cells size.", cells.Size, barriers.Size);

					barriers.Size = cells.Size;
				}

				return cells.Size;
			}

			// Sets all four grids to the same size; only the getter repairs mismatched grids.
			set {
				cells.Size = value;
				chips.Size = value;
				groups.Size = value;
				barriers.Size = value;
			}
		}

		/// <summary>
		/// Each grid getter returns a deep clone, so edits through it do not reach the stored grid.
		/// </summary>
		public CellsMatrix Cells {
			get { return (CellsMatrix)this.cells.Clone(); }
		}

		public BaseChipsMatrix Chips {
			get { return (BaseChipsMatrix)this.chips.Clone(); }
		}

		public BarrierMatrix Barriers {
			get { return (BarrierMatrix)barriers.Clone(); }
		}

		public GroupsMatrix Groups {
			get { return (GroupsMatrix)this.groups.Clone(); }
		}

		public ReadOnlyCollection<RoadSettings> Roads {
			get { return roads.AsReadOnly(); }
		}

		public ReadOnlyCollection<TeleportSettings> Teleports {
			// Each teleport is cloned on every read, so the returned items are independent of the
			// stored list.
			get { return teleports.Select(x => x.clone).ToList().AsReadOnly(); }
		}

		public List<DropSpot> SpawnsIn {
			get {
				var result = new List<DropSpot>();
				spawnsIn.ForEach(x => result.Add(x.Clone() as DropSpot));
				return result;
			}
		}

		public List<Spawn> SpawnsOut {
			get {
				var result = new List<Spawn>();
				spawnsOut.ForEach(x => result.Add(x.Clone() as Spawn));
				return result;
			}
		}

		/// <summary>
		/// Built from chipTypes on first read; later edits to chipTypes do not appear until the
		/// cache is replaced.
		/// </summary>
		public ReadOnlyArray<ChipType> ChipTypes {
			get {
				if(cachedChipTypes == null) {
					cachedChipTypes = ReadOnlyArray<ChipType>.Create(chipTypes);
				}

				return cachedChipTypes;
			}
			protected set {
				cachedChipTypes = value;
			}
		}

		/// <summary>
		/// Replaces only the cached array; the serialized chipTypes list stays unchanged.
		/// </summary>
		public void ApplyNewChipTypes(ChipType[] newChipTypes) {
			ChipTypes = ReadOnlyArray<ChipType>.Create(newChipTypes);
		}

		/// <summary>
		/// Equality compares only the cells, chips and groups grids.
		/// </summary>
		public override bool Equals(object obj) {
			FieldSettings fs = obj as FieldSettings;
			if (fs != null) {
				return this.cells.Equals(fs.cells)
						&& this.chips.Equals(fs.chips)
						&& this.groups.Equals(fs.groups);
			}
			return false;
		}
	}
}
