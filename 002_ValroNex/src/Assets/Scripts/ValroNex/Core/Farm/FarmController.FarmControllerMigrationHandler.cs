/*
 * Returns animal data and unlocked-area data for migration, as lists of types nested in
 * FarmController.
 */
using System.Collections.Generic;

using ValroNex.Farm.Info;

namespace ValroNex.Farm
{
	public interface FarmControllerMigrationHandler
	{
    List<FarmController.AnimalMigrationInfo> GetAnimals();

    List<FarmController.AreaMigrationInfo> GetUnlockedAreas();
	}
}
