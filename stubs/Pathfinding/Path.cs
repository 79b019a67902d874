// Replacement of the pathfinding library's Path: the result of one path request.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class Path
    {
        /// <summary>True when no path was found; vectorPath is then empty.</summary>
        public bool error;

        /// <summary>The points to walk through, from the start to the end.</summary>
        public List<Vector3> vectorPath = new List<Vector3>();

        // Searches the grid of astar, or gives the straight line start to end when there is none.
        internal static Path Find(AstarPath astar, Vector3 start, Vector3 end)
        {
            Path p = new Path();
            if (astar == null)
            {
                p.vectorPath.Add(start);
                p.vectorPath.Add(end);
                return p;
            }
            List<Vector3> points = astar.Search(start, end);
            if (points == null)
            {
                p.error = true;
            }
            else
            {
                p.vectorPath = points;
            }
            return p;
        }
    }
}
