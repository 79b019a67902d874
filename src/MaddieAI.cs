/*
 * Controls a floating enemy that cycles between resting, moving toward the player and zapping it
 * at close range. Start spawns the zap effects, attaches the Navigator and GridPosition components
 * to the scene's dynamic AI grid and points the navigator at the player. Each Update first works
 * out moveDirection and body facing from sight and distance, and tries an attack when within
 * attackRange. It then advances the Rest, Move and Attack state machine, and only the Move state
 * calls controller.Move. The eyeAnimate scale links the two parts: it shrinks when movement
 * starts, regrows on resting or attacking, and attacks need it open.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaddieAI : MonoBehaviour {
    public Animator anim;
    enum State { Move, Rest, Attack,Seek};
    private State state = State.Rest;
    public float attackRange = 2;
    public float noticeRange = 30;
    public float rotationSpeed = 20;
    public float speed = 30;
    private CharacterController controller;
    public Transform eye;
    public float restDuration = 2;
    public float movementDuration = 2;
    public float attackCooldown = 2;
    public float floatHeight = 3;
    private Transform target;
    public float nextWaypointDistance = 3;
    public float eyeGridSide = 1;
    public int eyeGridSteps = 3;
    public int zapLinesAmount = 5;
    public float moveAnimDelay = 0.6f;
    private Navigator navigator;
    private float startMovementTime;
    private float startRestTime;
    public Transform eyeAnimate;
    
    private float lastAttackTime;
    int layerMask;
    private Vector3 velocity;
    public Transform body;

    private GameObject[] zapLines;
    public GameObject effect;
    private List<Vector3> targetPositions = new List<Vector3>();
    

	// Use this for initialization
	void Start () {

        // One effect instance is made per zap line, all created at the eye and reused for every
        // attack.
        zapLines = new GameObject[zapLinesAmount];
        for (int i = 0; i < zapLines.Length; i++) {
            GameObject go = Instantiate(effect,eye.position, Quaternion.identity) as GameObject;
            zapLines[i] = go;
        }
        Transform grid = GameObject.FindGameObjectWithTag("DynamicAIGrid").transform;
        layerMask = Helpers.layerMaskObstaclesAndPlayer;
        controller = GetComponent<CharacterController>();
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        target = player.transform;
        GetComponent<GridPosition>().Grid = grid;
        navigator = GetComponent<Navigator>();
        navigator.Grid = grid;
        navigator.Target = target;
        navigator.NavigateTarget = true;
        // The navigator switches nodes within nextWaypointDistance and slows to a stop within
        // attackRange.
        navigator.ChangeNodeDist = nextWaypointDistance;
        navigator.SlowToStopDist = attackRange;
        // Rest starts at load time, so the first move begins after restDuration plus
        // moveAnimDelay.
        startRestTime = Time.timeSinceLevelLoad;
	}
    private bool canSeePlayer;

    private Vector3 moveDirection;
    private bool haveSeenPlayer=false;

    // Update is called once per frame
    void Update () {

        float dist = eyeGridSide / eyeGridSteps;

        // This check runs every fifth frame, and canSeePlayer holds its value between checks. It
        // becomes true when the first collider on the obstacle-and-player line from this transform
        // to the player is tagged Player.
        if (Time.frameCount % 5==0) {
            canSeePlayer = false;
            int mask = Helpers.layerMaskObstaclesAndPlayer;
            for (int i = 0; i < eyeGridSteps; i++) {
                for (int j = 0; j < eyeGridSteps; j++) {
                    RaycastHit hit;
                    if (Physics.Linecast(transform.position, target.position,out hit, mask) && hit.collider.CompareTag("Player")) {
                        canSeePlayer = true;
                        break;
                    }
                }
            }
        }

        float distToTarget = Vector3.Distance(target.position, transform.position);

        if (distToTarget > attackRange) {

            if (canSeePlayer) {

                haveSeenPlayer = true;

                // Direct sight clears the trail, so a later loss of sight starts a fresh one.
                if(targetPositions.Count>0){
                    targetPositions.Clear();
                }
                
                moveDirection = (target.position - transform.position).normalized;

            } else  if (haveSeenPlayer) {

                // Out of sight after a sighting, the player's position is queued every fifth
                // frame; the enemy heads for the oldest entry raised by floatHeight and drops it
                // once within 5 units.
                if (Time.frameCount % 5 == 0) {
                    targetPositions.Add(new Vector3(target.position.x, target.position.y, target.position.z));
                }

                if (targetPositions.Count > 0) {
                    Vector3 pos = targetPositions[0];
                    moveDirection = (new Vector3(pos.x, pos.y + floatHeight, pos.z) - transform.position).normalized;
                    if (Vector3.Distance(transform.position, pos) < 5) {
                        targetPositions.Remove(targetPositions[0]);
                    }
                }

            } else {

                // If the player has never been seen, the enemy follows the navigator's current
                // waypoint, raised by floatHeight.
                moveDirection = (new Vector3(navigator.CurrentTargetWaypoint.x, navigator.CurrentTargetWaypoint.y + floatHeight, navigator.CurrentTargetWaypoint.z) - transform.position).normalized;
            
            }

            // The chosen direction goes through TransformDirection before it is used for facing
            // and, in the Move state, for velocity.
            moveDirection = transform.TransformDirection(moveDirection);
            body.rotation = Quaternion.Slerp(body.rotation, Quaternion.LookRotation(moveDirection), rotationSpeed*Time.deltaTime);
        } else {
            moveDirection = (target.position - transform.position).normalized;
            body.rotation = Quaternion.Slerp(body.rotation, Quaternion.LookRotation(moveDirection), rotationSpeed * Time.deltaTime);

            bool hitSomething = false;
            // hitSomething is reset every frame and only set on these fifth frames. The ray runs
            // along eye.forward up to attackRange and only against the player layer, so the eye
            // must be facing the player.
            if (Time.frameCount % 5 == 0) {
                int mask = 0; // 0 is default

                int layerId = 10; //10 is player

                int mask1 = 1 << layerId;
                mask = mask1; // only player



                for (int i = 0; i < eyeGridSteps; i++) {
                    for (int j = 0; j < eyeGridSteps; j++) {
                        RaycastHit hit;
                        if (Physics.Raycast(new Ray(eye.position, eye.forward), out hit, attackRange, mask)) {
                            hitSomething = true; //there is something in the line of sight
                            break;
                        }
                    }
                }

            }
            if (hitSomething && lastAttackTime + attackCooldown < Time.timeSinceLevelLoad) {


                // The attack only fires once the eye is nearly full size, after the grow tween
                // from entering Attack or Rest; the cooldown restarts only when a shot actually
                // goes out.
                if (eyeAnimate.localScale.x > 0.9f) {
                    lastAttackTime = Time.timeSinceLevelLoad;

                    PlayerHealth g = target.gameObject.GetComponent<PlayerHealth>();
                    g.Damage(1, new Vector3());

                    foreach (GameObject z in zapLines) {
                        LightningEffect lightning = z.GetComponent<LightningEffect>();
                        lightning.CreateEffect(eye, target, 0.3f);
                    }
                }
            }
        }

        // Moving is cleared every frame and set only in Rest during the moveAnimDelay window
        // before a move, so the animation plays as a wind-up.
        anim.SetBool("Moving", false);

        switch (state)
        {
            
            // Entering attackRange switches to Attack and opens the eye. Otherwise velocity
            // follows moveDirection until movementDuration passes, then the state goes to Rest.
            // The defaults give 2 s rest, 0.6 s wind-up and 2 s move, a 4.6 s cycle.
            case State.Move:
                if (distToTarget < attackRange) {
                    iTween.ScaleTo(eyeAnimate.gameObject, iTween.Hash("time", 0.3f, "scale", new Vector3(1f, 1f, 1f), "easetype", iTween.EaseType.easeInOutSine));
                    state = State.Attack;
                }
                else {
                    velocity = moveDirection;
                    if (startMovementTime + movementDuration < Time.timeSinceLevelLoad) {
                        state = State.Rest;
                        startRestTime = Time.timeSinceLevelLoad;
                        iTween.ScaleTo(eyeAnimate.gameObject, iTween.Hash("time", 0.3f, "scale", new Vector3(1f, 1f, 1f), "easetype", iTween.EaseType.easeInOutSine));
                    }

                }
                // This also runs on the frame that switches to Attack, using the velocity held
                // from earlier.
                controller.Move(velocity * Time.deltaTime * speed);
                break;
            case State.Rest:
                
                if (startRestTime + restDuration < Time.timeSinceLevelLoad ) {
                    
                    anim.SetBool("Moving", true);
                    if (startRestTime + restDuration + moveAnimDelay< Time.timeSinceLevelLoad) {
                        state = State.Move;
                        startMovementTime = Time.timeSinceLevelLoad;
                        // Each move start asks the navigator for a new path and shrinks the eye to
                        // zero.
                        navigator.FindPath = true;
                        iTween.ScaleTo(eyeAnimate.gameObject, iTween.Hash("time", 0.3f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeInOutSine));
                    }
                }
                break;
            case State.Attack:

                // velocity shrinks by 10% per frame here, but only the Move state applies it.
                // Leaving attackRange returns straight to Move, without a rest.
                velocity *= 0.9f;
                if (distToTarget > attackRange) {
                    state = State.Move;
                }
                break;
        }
	}

    private void OnDrawGizmos() {
        // The gizmo grid is eyeGridSteps by eyeGridSteps rays centered on the eye in world X and
        // Y. Side 1 and 3 steps give a spacing of 0.333 and offsets of -0.333, 0 and 0.333.
        float dist = eyeGridSide / eyeGridSteps;
        for (int i = 0; i < eyeGridSteps; i++) {
            for (int j = 0; j < eyeGridSteps; j++) {
                Gizmos.color = Color.red;
                Gizmos.DrawRay(new Vector3(eye.position.x + dist * i - eyeGridSide / 2 + dist / 2, eye.position.y + dist * j - eyeGridSide / 2 + dist / 2, eye.position.z), eye.forward);
            }
        }
    }
}
