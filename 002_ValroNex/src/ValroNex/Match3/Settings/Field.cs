/*
 * Setup of a match field: size, matrices for cells, chips, barriers and groups, roads, incoming
 * and outgoing spawns, teleports, and allowed chip types.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using ValroNex.Masks;
using ValroNex.Match3.Animal.StartUp;
using ValroNex.Match3.FieldMechanics.Roads;
using ValroNex.Match3.FieldMechanics.Teleports;
using ValroNex.Utils;
using UnityEngine;

namespace ValroNex.Match3.Settings
{
	public interface Field
	{
		Point Size { get; }
		CellsMatrix Cells { get; }
		BaseChipsMatrix Chips { get; }
		BarrierMatrix Barriers { get; }
		GroupsMatrix Groups { get; }
		ReadOnlyCollection<RoadSettings> Roads { get; }
		/// <summary>
		/// SpawnsIn and SpawnsOut are plain lists, while roads, teleports and chip types are
		/// exposed read-only.
		/// </summary>
		List<DropSpot> SpawnsIn { get; }
		List<Spawn> SpawnsOut { get; }
		ReadOnlyCollection<TeleportSettings> Teleports { get; }
		ReadOnlyArray<ChipType> ChipTypes { get; }
	}
}
