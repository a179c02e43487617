/*
 * Walks the integer points from the start point to the end point, calling the plotter for each
 * one, with both ends included.
 */
using System;

namespace Obdania.Editor.Painting
{
    /// <summary>
    /// http://en.wikipedia.org/wiki/Bresenham's_line_algorithm
    /// </summary>
    internal static class Bresenham
    {
        internal static void DrawLine(int x0, int y0, int x1, int y1, Action<int, int> plotter)
        {
            int dx = Math.Abs(x1 - x0);
            int dy = Math.Abs(y1 - y0);
            int sx = x0 < x1 ? 1 : -1;
            int sy = y0 < y1 ? 1 : -1;
            int err = dx - dy;

            while (true)
            {
                plotter(x0, y0);

                // When the start and end points are equal, the plotter is called once and the loop
                // stops.
                if (x0 == x1 && y0 == y1)
                    break;

                // Each pass steps along only one axis, so the path is 4-connected: from (0,0) to
                // (2,1) it plots (0,0), (1,0), (2,0), (2,1).
                int e2 = 2 * err;
                if (e2 > -dy)
                {
                    err = err - dy;
                    x0 = x0 + sx;
                }
                else if (e2 < dx)
                {
                    err = err + dx;
                    y0 = y0 + sy;
                }
            }
        }
    }
}
