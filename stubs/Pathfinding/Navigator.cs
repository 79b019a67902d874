// Replacement of the navigation library's Navigator: finds paths to Target on the grid's
// AstarPath and hands out the waypoint to steer to; the owner does the moving.
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class Navigator : MonoBehaviour
{
    const float repathInterval = 0.5f;

    /// <summary>The grid object; its AstarPath is searched, else AstarPath.active.</summary>
    public Transform Grid;

    public Transform Target;

    /// <summary>Keeps following Target, finding a new path every half second.</summary>
    public bool NavigateTarget;

    /// <summary>Set to find a new path to Target on the next frame; cleared when done.</summary>
    public bool FindPath;

    /// <summary>Horizontal distance to a waypoint at which the next one becomes the target.</summary>
    public float ChangeNodeDist = 1f;

    /// <summary>SlowToStop is true while Target is nearer than this.</summary>
    public float SlowToStopDist = 1f;

    List<Vector3> waypoints;
    int waypoint;
    float nextPathTime;

    public bool SlowToStop { get; private set; }

    /// <summary>The waypoint to steer to; Target's position until a path is found.</summary>
    public Vector3 CurrentTargetWaypoint
    {
        get
        {
            if (waypoints != null)
            {
                return waypoints[waypoint];
            }
            return Target != null ? Target.position : transform.position;
        }
    }

    void Update()
    {
        if (Target == null)
        {
            SlowToStop = false;
            return;
        }
        if (FindPath || (NavigateTarget && Time.time >= nextPathTime))
        {
            FindPath = false;
            nextPathTime = Time.time + repathInterval;
            AstarPath astar = Grid != null ? Grid.GetComponent<AstarPath>() : null;
            if (astar == null)
            {
                astar = AstarPath.active;
            }
            Path p = Path.Find(astar, transform.position, Target.position);
            if (!p.error)
            {
                waypoints = p.vectorPath;
                waypoint = 1;
            }
        }
        if (waypoints != null)
        {
            while (waypoint < waypoints.Count - 1 && HorizontalDistance(transform.position, waypoints[waypoint]) < ChangeNodeDist)
            {
                waypoint++;
            }
        }
        SlowToStop = Vector3.Distance(transform.position, Target.position) < SlowToStopDist;
    }

    static float HorizontalDistance(Vector3 a, Vector3 b)
    {
        return new Vector2(a.x - b.x, a.z - b.z).magnitude;
    }
}
