/*
 * An obstacle view set up from cell settings, matched against an obstacle, and hit.
 */
using UnityEngine;

namespace ValroNex.Match3.View
{
	public interface ObstacleView
	{
		void Init(Settings.Graphics.CellSettings settings, Obstacle obs);
        bool IsViewForObstacle(Obstacle obs);
	    void Hit();
	}
}
