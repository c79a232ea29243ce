/*
 * Rescans every graph on the active AstarPath, or only logs a warning if a scan is already
 * running.
 */
using System;
using Pathfinding;
using Object = UnityEngine.Object;

namespace ValroNex.Farm.Pathfinding
{
    public class AstarPathAdapter
    {
        public static void Scan()
        {
            AstarPath astarPath = AstarPath.active;

            Discord.Check.NotNull(astarPath, "AstarPath.active is null");

            if (!astarPath.isScanning)
            {
                // A null graph array makes AstarPath scan all of its graphs.
                astarPath.Scan((NavGraph[])null);
            }
            else
            {
                Discord.Log.Warning("Another async scan of AstarPath is already running");
            }
        }

    }
}
