// Replacement of the pathfinding library's AstarPath: a grid of walkable cells over the scene,
// built from the obstacle colliders on first use, refreshed by region with UpdateGraphs, and
// searched with A* by Seeker and Navigator.
using System.Collections.Generic;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    /// <summary>The pathfinder of the loaded scene; null when there is none.</summary>
    public static AstarPath active;

    /// <summary>Layers whose colliders block cells: 9, 18 and 22, as Helpers.layerMaskObstacles.</summary>
    public LayerMask obstacleMask = (1 << 9) | (1 << 18) | (1 << 22);

    /// <summary>Middle of the grid; the grid is the horizontal plane at center.y.</summary>
    public Vector3 center = Vector3.zero;

    /// <summary>Width (x) and depth (z) of the grid in world units.</summary>
    public Vector2 size = new Vector2(100f, 100f);

    /// <summary>Side of one cell in world units.</summary>
    public float nodeSize = 1f;

    /// <summary>A cell is blocked when an obstacle comes within this radius of its test point.</summary>
    public float collisionRadius = 0.75f;

    /// <summary>Height of a cell's test point above the grid plane, so a floor under it does not block it.</summary>
    public float collisionHeight = 1f;

    int width;
    int depth;
    bool[] walkable;
    readonly List<Bounds> pendingUpdates = new List<Bounds>();
    readonly List<int> pendingFrames = new List<int>();

    // Search state, reused between searches.
    float[] cost;
    int[] parent;
    bool[] closed;

    void Awake()
    {
        active = this;
    }

    void OnDestroy()
    {
        if (active == this)
        {
            active = null;
        }
    }

    /// <summary>
    /// Queues the cells inside bounds for a rescan two frames on, once objects destroyed in the
    /// frame of the call (or in the next one, for a call made between frames) are gone.
    /// </summary>
    public void UpdateGraphs(Bounds bounds)
    {
        pendingUpdates.Add(bounds);
        pendingFrames.Add(Time.frameCount);
    }

    void Update()
    {
        for (int i = 0; i < pendingUpdates.Count; i++)
        {
            if (pendingFrames[i] + 2 > Time.frameCount)
            {
                continue;
            }
            if (walkable != null)
            {
                Bounds b = pendingUpdates[i];
                int x0, z0, x1, z1;
                CellOf(b.min - new Vector3(collisionRadius, 0f, collisionRadius), out x0, out z0);
                CellOf(b.max + new Vector3(collisionRadius, 0f, collisionRadius), out x1, out z1);
                ScanCells(x0, z0, x1, z1);
            }
            pendingUpdates.RemoveAt(i);
            pendingFrames.RemoveAt(i);
            i--;
        }
    }

    void Scan()
    {
        width = Mathf.Max(1, Mathf.RoundToInt(size.x / nodeSize));
        depth = Mathf.Max(1, Mathf.RoundToInt(size.y / nodeSize));
        walkable = new bool[width * depth];
        cost = new float[width * depth];
        parent = new int[width * depth];
        closed = new bool[width * depth];
        ScanCells(0, 0, width - 1, depth - 1);
    }

    // Marks the cells of the range walkable, then blocks those near an obstacle collider's box.
    void ScanCells(int x0, int z0, int x1, int z1)
    {
        for (int x = x0; x <= x1; x++)
        {
            for (int z = z0; z <= z1; z++)
            {
                walkable[z * width + x] = true;
            }
        }
        Vector3 low = TestPoint(x0, z0);
        Vector3 high = TestPoint(x1, z1);
        float reach = (high - low).magnitude * 0.5f + nodeSize + collisionRadius;
        foreach (Collider c in Physics.OverlapSphere((low + high) * 0.5f, reach, obstacleMask))
        {
            if (c.isTrigger)
            {
                continue;
            }
            Bounds b = c.bounds;
            int cx0, cz0, cx1, cz1;
            CellOf(b.min - new Vector3(collisionRadius, 0f, collisionRadius), out cx0, out cz0);
            CellOf(b.max + new Vector3(collisionRadius, 0f, collisionRadius), out cx1, out cz1);
            for (int x = Mathf.Max(x0, cx0); x <= Mathf.Min(x1, cx1); x++)
            {
                for (int z = Mathf.Max(z0, cz0); z <= Mathf.Min(z1, cz1); z++)
                {
                    Vector3 p = TestPoint(x, z);
                    if (b.SqrDistance(p) < collisionRadius * collisionRadius)
                    {
                        walkable[z * width + x] = false;
                    }
                }
            }
        }
    }

    Vector3 Origin
    {
        get { return center - new Vector3(width * nodeSize * 0.5f, 0f, depth * nodeSize * 0.5f); }
    }

    Vector3 CellCenter(int x, int z)
    {
        return Origin + new Vector3((x + 0.5f) * nodeSize, 0f, (z + 0.5f) * nodeSize);
    }

    Vector3 TestPoint(int x, int z)
    {
        return CellCenter(x, z) + Vector3.up * collisionHeight;
    }

    // The cell under a point, clamped to the grid; true when the point lies inside the grid.
    bool CellOf(Vector3 p, out int x, out int z)
    {
        Vector3 local = p - Origin;
        int fx = Mathf.FloorToInt(local.x / nodeSize);
        int fz = Mathf.FloorToInt(local.z / nodeSize);
        x = Mathf.Clamp(fx, 0, width - 1);
        z = Mathf.Clamp(fz, 0, depth - 1);
        return x == fx && z == fz;
    }

    // The walkable cell nearest to p, or -1 when no cell is walkable; exact is true when it is
    // the cell p lies in.
    int NearestWalkable(Vector3 p, out bool exact)
    {
        int px, pz;
        exact = CellOf(p, out px, out pz);
        if (walkable[pz * width + px])
        {
            return pz * width + px;
        }
        exact = false;
        for (int r = 1; r < Mathf.Max(width, depth); r++)
        {
            int best = -1;
            float bestDist = float.MaxValue;
            for (int x = px - r; x <= px + r; x++)
            {
                for (int z = pz - r; z <= pz + r; z++)
                {
                    bool ring = x == px - r || x == px + r || z == pz - r || z == pz + r;
                    if (!ring || x < 0 || z < 0 || x >= width || z >= depth || !walkable[z * width + x])
                    {
                        continue;
                    }
                    Vector3 d = CellCenter(x, z) - p;
                    float dist = d.x * d.x + d.z * d.z;
                    if (dist < bestDist)
                    {
                        bestDist = dist;
                        best = z * width + x;
                    }
                }
            }
            if (best >= 0)
            {
                return best;
            }
        }
        return -1;
    }

    /// <summary>
    /// A* over the grid, eight neighbours without cutting blocked corners. The points are start,
    /// the cells where the path turns, and end; the start and end are replaced by their cell
    /// centres when they lie in a blocked cell or outside the grid. Null when there is no path.
    /// </summary>
    internal List<Vector3> Search(Vector3 start, Vector3 end)
    {
        if (walkable == null)
        {
            Scan();
        }
        bool startExact, endExact;
        int from = NearestWalkable(start, out startExact);
        int to = NearestWalkable(end, out endExact);
        if (from < 0 || to < 0)
        {
            return null;
        }
        for (int i = 0; i < cost.Length; i++)
        {
            cost[i] = float.MaxValue;
            parent[i] = -1;
            closed[i] = false;
        }
        int tx = to % width;
        int tz = to / width;
        PriorityQueue<int, float> open = new PriorityQueue<int, float>();
        cost[from] = 0f;
        open.Enqueue(from, 0f);
        while (open.Count > 0)
        {
            int cell = open.Dequeue();
            if (closed[cell])
            {
                continue;
            }
            closed[cell] = true;
            if (cell == to)
            {
                break;
            }
            int cx = cell % width;
            int cz = cell / width;
            for (int dx = -1; dx <= 1; dx++)
            {
                for (int dz = -1; dz <= 1; dz++)
                {
                    int nx = cx + dx;
                    int nz = cz + dz;
                    if ((dx == 0 && dz == 0) || nx < 0 || nz < 0 || nx >= width || nz >= depth)
                    {
                        continue;
                    }
                    int next = nz * width + nx;
                    if (!walkable[next] || closed[next])
                    {
                        continue;
                    }
                    if (dx != 0 && dz != 0 && (!walkable[cz * width + nx] || !walkable[nz * width + cx]))
                    {
                        continue;
                    }
                    float step = dx != 0 && dz != 0 ? 1.41421356f : 1f;
                    float g = cost[cell] + step;
                    if (g < cost[next])
                    {
                        cost[next] = g;
                        parent[next] = cell;
                        int hx = Mathf.Abs(tx - nx);
                        int hz = Mathf.Abs(tz - nz);
                        float h = Mathf.Max(hx, hz) + 0.41421356f * Mathf.Min(hx, hz);
                        open.Enqueue(next, g + h);
                    }
                }
            }
        }
        if (!closed[to])
        {
            return null;
        }
        List<int> cells = new List<int>();
        for (int cell = to; cell >= 0; cell = parent[cell])
        {
            cells.Add(cell);
        }
        cells.Reverse();
        List<Vector3> points = new List<Vector3>();
        points.Add(startExact ? start : CellCenter(from % width, from / width));
        for (int i = 1; i < cells.Count - 1; i++)
        {
            int a = cells[i - 1];
            int b = cells[i];
            int c = cells[i + 1];
            if (b - a != c - b)
            {
                points.Add(CellCenter(b % width, b / width));
            }
        }
        points.Add(endExact ? end : CellCenter(to % width, to / width));
        return points;
    }
}
