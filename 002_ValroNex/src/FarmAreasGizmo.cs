/*
 * In the editor, draws boxes for each farm area in FarmSettings and for that area's inner areas.
 * The code converts their animal-grid rectangles to world space through TerrainGrid.
 */
using Discord;
using ValroNex.Farm;
using ValroNex.Farm.Settings;
using ValroNex.Farm.Terrain;
using UnityDI;
using UnityEngine;
using Point = ValroNex.Match3.Point;

[ExecuteInEditMode]
public class FarmAreasGizmo : ValroNex.BaseMonoBehaviour
{
    public bool showGizmos;

    [Dependency]
    protected FarmSettings farmSettings;

    [Dependency]
    protected Reference<TerrainGrid> grid;

    private void OnDrawGizmos()
    {
        if (!showGizmos)
        {
            return;
        }
        
        // Injects dependencies on demand, because gizmos can be drawn before anything else has set
        // them up.
        if (farmSettings == null)
        {
            BuildUp();
        }
        
        foreach(var farmArea in farmSettings.farmAreas) {
            DrawBox(farmArea.GizmoColor, farmArea.Bounds);

            int debugIndx = 0;
            foreach (var innerArea in farmArea.InnerAreas)
            {
                debugIndx++;
                // Inner boxes get heights of 0.05, 0.10 and so on, which keeps them apart from the
                // outer area's default height of 1.
                DrawBox(innerArea.GizmoColor, innerArea.Rect, debugIndx * 0.05f);
            }
        }
    }

    public void DrawBox(Color c, IntRect bounds, float lift = 1) {
        if (grid.Value == null)
        {
            return;
        }
        Gizmos.color = c;
        Vector3 start = grid.Value.AnimalGridToWorld(new Point(bounds.x, bounds.y), false);
        // DrawCube takes a center, so half the size is added to the corner. For example, 2×2 cells
        // and a 3×4 rect give a size of (6, lift, 8) and a center at the corner plus (3, lift/2,
        // 4).
        Vector3 scale = new Vector3(grid.Value.AnimalCellSizeX * bounds.Size.x, lift, grid.Value.AnimalCellSizeY * bounds.Size.y);
        Gizmos.DrawCube(start + scale / 2, scale);
    }
}
