/*
 * Steers a flying creature toward the player. It follows an A* path from the Seeker while it has
 * no clear view of the player or the player is far away. Once the player is close and visible, it
 * circles near the player at random points. Start requests the first path, and Update requests
 * later ones at repathRate intervals; OnPathComplete swaps in each finished path. Each Update
 * picks a state, turns it into targetPosition, keeps that point above floatHeight and moves the
 * CharacterController toward it at speed.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

public class FlyingAbout : MonoBehaviour {
    public float targetDist=30;
    public float twitchStep=2;
    public float twitchTime=1;
    private Transform target;
    private Vector3 targetPosition;
    public float speed = 10;
    public float floatHeight = 10;
    public float hangingRange = 15;
    public enum State{ Navigate, Chase, Rush, HangAround}

    private State state;

    // Use this for initialization
    void Start () {
        layerMask = Tags.layerMaskObstacles;
        myTransform = transform;
        GameObject go = GameObject.FindGameObjectWithTag("Player");
        target = go.transform;
        seeker = GetComponent<Seeker>();
        // Pathfinding starts floatHeight below the creature, so the search runs from ground level
        // while the creature hovers above it; Update lifts the waypoints back up by floatHeight.
        seeker.StartPath(new Vector3(transform.position.x,transform.position.y-floatHeight,transform.position.z), target.transform.position, OnPathComplete);
    }
    private float distance;
    private Vector3 center;
    private Transform myTransform;
    private float posCounter;
    private Vector3 direction;
    public CharacterController characterController;

    private Navigator navigator;

    private bool canSeePlayer;
    private bool haveSeenPlayer=false;

    int layerMask;
    private Path path;
    private Seeker seeker;

    private int currentWaypoint = 0;

    public float nextWaypointDistance = 3;

    private List<Vector3> targetPositions = new List<Vector3>();

    public float repathRate = 0.5f;
    public float lastRepath = -999;
    
    public void OnPathComplete(Path p) {
        if (!p.error) {
            path = p;
            //Reset the waypoint counter
            currentWaypoint = 1;
        }
    }

    // Update is called once per frame
    void Update () {

        // Sight is checked only every fifth frame, so canSeePlayer keeps its last value in
        // between. A Linecast that hits nothing on the obstacle layers means the line to the
        // player is open; haveSeenPlayer then stays true for good.
        if (Time.frameCount % 5==0) {
            canSeePlayer = false;
            RaycastHit hit;
            if (!Physics.Linecast( transform.position, target.position,out hit, layerMask)) {

                canSeePlayer = true;
                haveSeenPlayer = true;

                // When crumbs are queued, the trail is replaced by the player's current position
                // alone.
                if(targetPositions.Count>0){
                    targetPositions.Clear();
                    targetPositions.Add(new Vector3(target.position.x,target.position.y,target.position.z));
                }
            }
        }
        distance = Vector3.Distance(myTransform.position, target.position);

        // The result is Navigate unless the player has been seen, is visible now and is within
        // targetDist, in which case it is HangAround.
        if (haveSeenPlayer) {
            if (!canSeePlayer ) {
                state = State.Navigate;
            } else if (distance>targetDist&&canSeePlayer) {
                state = State.Navigate;
            } else if (distance<=targetDist&&canSeePlayer) {
                state = State.HangAround;
            }

        } else {
            state = State.Navigate;
        }
        
        switch (state) {
            case State.Navigate:
                if (path!=null) {
                    // Check if we are close enough to the next waypoint
                    // If we are, proceed to follow the next waypoint
                    if (Vector3.Distance(transform.position,targetPosition) < nextWaypointDistance) {
                        // The index advances once the current target is within
                        // nextWaypointDistance and stops at the last waypoint, so it never runs
                        // past the end of vectorPath.
                        if (currentWaypoint + 1 < path.vectorPath.Count) currentWaypoint++;
                    }
                    targetPosition = new Vector3(path.vectorPath[currentWaypoint].x, path.vectorPath[currentWaypoint].y + floatHeight, path.vectorPath[currentWaypoint].z);
                }
                // lastRepath starts at -999, so the first Navigate frame requests a new path at
                // once; after that one request goes out every repathRate seconds, e.g. every 0.5
                // s.
                if (Time.timeSinceLevelLoad > lastRepath + repathRate) {
                    seeker.StartPath(new Vector3(transform.position.x,transform.position.y-floatHeight,transform.position.z), target.transform.position, OnPathComplete);
                    lastRepath = Time.timeSinceLevelLoad;
                }
                break;
            case State.Rush:
                Vector3 playerPos = target.position;
                playerPos.y = floatHeight;
                Vector3 targetDir = (playerPos - myTransform.position).normalized;
                // The offset toward the player is passed through TransformDirection, then stepped
                // out by twitchStep plus up to 2 units of random jitter; the goal is replaced only
                // once posCounter passes twitchTime.
                targetDir = myTransform.TransformDirection(targetDir); 
                Vector3 newTarPos = myTransform.position + targetDir * twitchStep + Random.onUnitSphere * 2;
                posCounter += Time.deltaTime;
                if (posCounter > twitchTime) {
                    posCounter = 0;
                    targetPosition = newTarPos;
                }
                break;
            case State.Chase:
                // This is a breadcrumb trail: every fifth frame the player's position is queued,
                // the creature heads for the oldest crumb raised by floatHeight, and it drops that
                // crumb once within nextWaypointDistance.
                if (Time.frameCount % 5==0)
                    targetPositions.Add(new Vector3(target.position.x,target.position.y,target.position.z));
 
                if (targetPositions.Count>0) {
                    Vector3 pos = targetPositions[0];
                    targetPosition = new Vector3(pos.x,pos.y+floatHeight,pos.z);
                    if (Vector3.Distance(transform.position,pos)<nextWaypointDistance)
                        targetPositions.Remove(targetPositions[0]);
                }
                break;
            case State.HangAround:
                posCounter += Time.deltaTime;
                if (posCounter > twitchTime) {
                    posCounter = 0;
                    // A fresh point on a sphere of radius hangingRange around the player is picked
                    // every twitchTime seconds, e.g. once per second with the defaults.
                    targetPosition = target.position + Random.onUnitSphere * hangingRange;
                }
                break;
        }
        
        // floatHeight is compared with world y, so any goal lower than that height is raised to
        // it, with up to 2 units of random variation.
        if (targetPosition.y < floatHeight) {
            targetPosition.y = floatHeight + Random.Range(-2f,2f);
        }
        Debug.DrawLine(transform.position, targetPosition,Color.cyan);
        direction = (targetPosition - myTransform.position).normalized;
        // The direction is normalized, so the step is speed * deltaTime whatever the distance; at
        // speed 10 and 60 fps that is about 0.17 units per frame.
        characterController.Move(direction * Time.deltaTime * speed);
	}

    void Twitch() {
    }
}
