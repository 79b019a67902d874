// Replacement of the pathfinding library's Seeker: the component that asks AstarPath.active for
// paths on behalf of its object.
using UnityEngine;

namespace Pathfinding
{
    public class Seeker : MonoBehaviour
    {
        /// <summary>
        /// Finds a path from start to end at once and passes it to callback before returning it.
        /// Without an AstarPath in the scene the path is the straight line start to end.
        /// </summary>
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            Path p = Path.Find(AstarPath.active, start, end);
            if (callback != null)
            {
                callback(p);
            }
            return p;
        }
    }
}
