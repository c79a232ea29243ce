/*
 * Builds the field border as a list of quarter-cell pieces, each with a sprite. MarkPoints pads
 * the field by one spot on every side and labels each spot. Empty spots that a flood fill from the
 * corner can reach are Outside, road spots are Water, and other empty spots are Inside.
 * MarkOutlineTypes splits every spot into four quarters and picks a piece type for each by
 * comparing the spot's zone with its neighbours toward that corner, then refines side pieces using
 * their neighbours. CreateOutline maps each quarter back to field coordinates and a corner
 * direction, and asks the settings for its sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValroNex.Match3.Settings.Graphics
{
    public class FieldOutline
    {
        /// <summary>
        /// The list holds one entry per quarter, including quarters of the padding ring, so a field
        /// of SizeX by SizeY yields (2·SizeX+4)·(2·SizeY+4) entries.
        /// </summary>
        public static List<CellOutline> CalculateOutline(Match3.Field field, FieldOutlineSettings settings)
        {
            return CreateOutline(field, settings);
        }

        private static List<CellOutline> CreateOutline(Match3.Field field, FieldOutlineSettings settings)
        {
            CellOutlineData[,] outlines = MarkOutlineTypes(field);

            List<CellOutline> cellOutlines = new List<CellOutline>();
            // Indices 2k and 2k+1 are the two quarters of padded spot k along that axis.
            for (int x = 0; x < outlines.GetLength(0); x++)
            {
                for (int y = 0; y < outlines.GetLength(1); y++)
                {
                    // Subtracting 1 undoes the padding ring: outline index (7, 4) belongs to
                    // padded spot (3, 2), which is field spot (2, 1). Ring quarters get
                    // coordinates -1 and SizeX or SizeY.
                    Point position = new Point(x / 2 - 1, y / 2 - 1);
                    Func<int, int, int, int> Select = (a, b, c) => c == 0 ? a : b;
                    // Even indices are the quarter toward negative x or y and get -1, odd ones get
                    // +1, matching how MarkOutlineTypes stored them; index (7, 4) gives direction
                    // (1, -1).
                    Point direction = new Point(Select(-1, 1, x % 2), Select(-1, 1, y % 2));
                    CellOutlineData outline = outlines[x, y];
                    // A quarter of type None whose zone is not a fill zone gets a null sprite but
                    // is still added.
                    cellOutlines.Add(new CellOutline(position, direction, settings.GetSprite(outline)));
                }
            }

            return cellOutlines;
        }

        /// <summary>
        /// The result is one spot larger than the field on every side and is indexed by point + 1,
        /// so [0, 0] is point (-1, -1).
        /// </summary>
        public static CellOutlineZone[,] MarkPoints(Match3.Field field)
        {
            CellOutlineZone[,] marks = new CellOutlineZone[field.SizeX + 2, field.SizeY + 2];

            // markedPoints holds every point already dequeued or rejected, so each neighbour is
            // tested once; the queue holds empty points waiting to be expanded.
            HashSet<Point> markedPoints = new HashSet<Point>();
            Queue<Point> notMarkedNearWalkedPoint = new Queue<Point>();
            // The fill starts at the padding corner (-1, -1). Any empty hole it cannot reach by
            // four-way steps stays unmarked here.
            notMarkedNearWalkedPoint.Enqueue(Point.One * -1);

            while (notMarkedNearWalkedPoint.Count > 0)
            {
                Point pointInQueue = notMarkedNearWalkedPoint.Dequeue();
                markedPoints.Add(pointInQueue);

                // Only spots without a cell are labelled Outside and expanded. Neighbours are
                // enqueued only when empty, so only the start point could arrive here holding a
                // cell.
                if (!field.HasCell(pointInQueue))
                {
                    marks[pointInQueue.x + 1, pointInQueue.y + 1] = CellOutlineZone.Outside;

                    /// Обойти точки. 
                    /// Если точка внутри поля и не размечена и не стоит в очереди:
                    /// добавить в очередь
                    /// Иначе
                    /// поместить в множество отмеченных точек

                    for (int x = -1; x < 2; x++)
                    {
                        for (int y = -1; y < 2; y++)
                        {
                            // Skips the centre and the four diagonals, so the fill moves in four
                            // directions only; empty spots touching just at a corner are not
                            // joined.
                            if (Mathf.Abs(x) == Mathf.Abs(y)) { continue; }

                            Point pointToCheck = pointInQueue;
                            pointToCheck.x += x;
                            pointToCheck.y += y;

                            if (!markedPoints.Contains(pointToCheck))
                            {
                                // Bounds are the padded range -1..SizeX and -1..SizeY, which lets
                                // the fill travel all the way round the field along the ring.
                                bool pointInsideField = pointToCheck.x >= -1 && pointToCheck.x < field.SizeX + 1 &&
                                    pointToCheck.y >= -1 && pointToCheck.y < field.SizeY + 1;
                                // Points already queued are skipped so none is queued twice;
                                // Queue.Contains scans the whole queue.
                                if (pointInsideField && !field.HasCell(pointToCheck) && !notMarkedNearWalkedPoint.Contains(pointToCheck))
                                {
                                    notMarkedNearWalkedPoint.Enqueue(pointToCheck);
                                }
                                else
                                {
                                    // Cells, points beyond the ring and already-queued points go
                                    // straight into the marked set, so later neighbours do not
                                    // test them again.
                                    markedPoints.Add(pointToCheck);
                                }
                            }
                        }
                    }
                }
            }

            for (int x = 0; x < marks.GetLength(0); x++)
            {
                for (int y = 0; y < marks.GetLength(1); y++)
                {
                    // A road becomes Water even if the fill marked it Outside, because this pass
                    // runs afterwards and overwrites.
                    if (field.HasRoad(x - 1, y - 1))
                    {
                        marks[x, y] = CellOutlineZone.Water;
                    }

                    // Empty spots the fill never reached are enclosed and become Inside. The
                    // None check keeps Water and Outside labels. Spots holding a cell
                    // without a road keep their initial value.
                    if (!field.HasCell(x - 1, y - 1) && marks[x, y] == CellOutlineZone.None)
                    {
                        marks[x, y] = CellOutlineZone.Inside;
                    }
                }
            }

            return marks;
        }

        private static CellOutlineData[,] MarkOutlineTypes(Match3.Field field)
        {
            CellOutlineZone[,] marks = MarkPoints(field);
            // Dimension 0 checks x and dimension 1 checks y against the mark grid.
            bool withinMap(int index, int dimension) => index >= 0 && index < marks.GetLength(dimension);

            // Twice the mark grid in each axis, one entry per quarter of each spot.
            CellOutlineData[,] outlines = new CellOutlineData[marks.GetLength(0) * 2, marks.GetLength(1) * 2];
            for (int x = 0; x < marks.GetLength(0); x++)
            {
                for (int y = 0; y < marks.GetLength(1); y++)
                {
                    CellOutlineZone pointState = marks[x, y];
                    // side_x and side_y take only -1 and 1, giving the four corner quarters of the
                    // spot.
                    for (int side_x = -1; side_x < 2; side_x += 2)
                    {
                        for (int side_y = -1; side_y < 2; side_y += 2)
                        {
                            bool sideXIsDifferent = false;
                            bool sideYIsDifferent = false;
                            Point direction = new Point(side_x, side_y);
                            CellOutlineType type = CellOutlineType.None;
                            Point trans = Point.Zero;
                    
                            // An in-range diagonal neighbour means both straight neighbours are in
                            // range too. Quarters facing off the grid keep type None and offset
                            // Zero.
                            if (withinMap(x + side_x, 0) && withinMap(y + side_y, 1))
                            {
                                sideXIsDifferent = marks[x + side_x, y] != pointState;
                                sideYIsDifferent = marks[x, y + side_y] != pointState;
                                // Points toward whichever straight neighbour has a different zone;
                                // for quarter (1, -1) with only the x + 1 neighbour different it
                                // is (1, 0).
                                Point directTrans = new Point(sideXIsDifferent ? side_x : 0, sideYIsDifferent ? side_y : 0);

                                if (directTrans != Point.Zero)
                                {
                                    if (sideXIsDifferent && sideYIsDifferent)
                                    {
                                        // Both straight neighbours differ, so the quarter is an
                                        // inner corner pointing along the diagonal.
                                        type = CellOutlineType.Angle;
                                        trans = direction;
                                    }
                                    else
                                    {
                                        type = CellOutlineType.Side;
                                        trans = directTrans;
                                    }
                                }
                                else if(marks[x + side_x, y + side_y] != pointState)
                                {
                                    // Both straight neighbours match but the diagonal one differs:
                                    // another zone touches only the quarter's tip.
                                    type = CellOutlineType.Outer;
                                    trans = direction;
                                }
                            }

                            // Clamp maps -1 to 0 and 1 to 1, so spot (3, 2) quarter (1, -1) lands
                            // at outlines[7, 4]. CreateOutline relies on this layout.
                            Point outlinePosition = new Point(x * 2, y * 2);
                            outlinePosition.x += Mathf.Clamp(side_x, 0, 1);
                            outlinePosition.y += Mathf.Clamp(side_y, 0, 1);
                            // The spot's own zone is stored with the piece; the settings later use
                            // it to choose the inner or outer sprite set.
                            outlines[outlinePosition.x, outlinePosition.y] = new CellOutlineData(type, trans, pointState);
                        }
                    }
                }
            }

            // Skips the outermost row and column of quarters so all four neighbours exist.
            for(int x = 1; x < outlines.GetLength(0) - 1; x++)
            {
                for (int y = 1; y < outlines.GetLength(1) - 1; y++)
                {
                    if (outlines[x, y].isSide)
                    {
                        // Neighbours go in the order y - 1, y + 1, x + 1, x - 1. The grid is
                        // rewritten in place, so the x - 1 and y - 1 neighbours may already be
                        // converted when passed in, and changing the loop order can change the
                        // result.
                        outlines[x, y] = CellOutlineData.ConvertSideToTransition(
                            outlines[x, y],
                            outlines[x, y - 1],
                            outlines[x, y + 1],
                            outlines[x + 1, y],
                            outlines[x - 1, y]
                        );
                    }
                }
            }

            return outlines;
        }
    }
}
