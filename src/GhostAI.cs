/*
 * Drives a ghost that turns toward the player and teleports to a random nearby spot on a cooldown.
 * OnEnable hooks TakeDamage into the EnemyHealth damage event and OnDisable unhooks it; taking
 * damage makes the next teleport start at once. Update runs each teleport in two phases that share
 * canTeleport and newPos: first it chooses a spot and starts the disappear effect, then it moves
 * the body after teleportEffectDuration. Ballistic helpers compute a range, a launch angle, a
 * flight time and a launch velocity for projectileSpeed.
 */
using UnityEngine;

public class GhostAI : MonoBehaviour {

	public float rotationSpeed = 1;
	private float lastAttack;
    public Transform target;
    public GameObject missile;
    public Transform spawn;
    public Transform body;
    private int layerMask;
    private float lastTeleport;
    public float teleportCooldown = 5;
    public float teleportRange = 30;
    public float maxHeight = 50;
    public PlayMakerFSM  teleportationEffect;
    public float teleportEffectDuration = 1;
    private float timeToTeleport;
    public AudioClip telepotationSound;
    public AudioClip shotSound;
    private AudioSource audioSource;
    // Use this for initialization
    void OnEnable () {
        GetComponent<EnemyHealth>().OnDamage += TakeDamage;

        layerMask = Pathfinding.Tags.layerMaskObstacles;
        if (!audioSource) audioSource = gameObject.AddComponent<AudioSource>();
        newPos = body.position;
        lastAttack = Time.timeSinceLevelLoad;
        float startOffset = teleportCooldown / 2;
        // lastTeleport is backdated by half the cooldown, so with teleportCooldown 5 the first
        // teleport comes 2.5 s after enabling.
        lastTeleport = Time.timeSinceLevelLoad-startOffset;
        GameObject go = GameObject.FindGameObjectWithTag("Player");
        target = go.transform;
    }

    void OnDisable () {
        GetComponent<EnemyHealth>().OnDamage -= TakeDamage;
    }

    private float projectileSpeed = 5;
    public float minTimerToReachTarget = 1;
    public float maxTimerToReachTarget = 5;

    /// <summary>
    /// Gives the range of a 45-degree launch at projectileSpeed from spawn's height, with gravity
    /// as the negative y value; at 45 degrees, u and w are equal.
    /// </summary>
    private float CalculateMaximumRange() {
        float v = Physics.gravity.y;
        float x = spawn.position.y;
        float s = projectileSpeed;
        float teta = Mathf.PI / 4;
        float u = s * Mathf.Cos(teta);
        float w = s * Mathf.Sin(teta);
        float m = Mathf.Sqrt(u * u + 2 * v * x);
 
        return Mathf.Abs(u/v*(w+m));
    }

	public float offset = 180;

    public bool directFire;
    
    private float CalculateFlightTime(float angle) {
        Vector3 targetPos = target.position;
        Vector3 spawnPos = spawn.position;
         
        float xi = (targetPos-spawnPos).magnitude;
        float v = projectileSpeed;
        // An angle of 0 is treated as 45 degrees. Flight time is straight-line distance over
        // horizontal speed, scaled by 0.7: distance 10, speed 5 and 45 degrees give 10 / 3.54 =
        // 2.83, returned as 1.98.
        angle = (angle == 0)? 45 : angle;
        float timeF = xi / (v * Mathf.Cos(angle* Mathf.Deg2Rad));
        return timeF * 0.7f;
    }
 
    private float CalculateProjectileFiringSolution() {
 
        Vector3 targetPos = target.position;
        Vector3 spawnPos = spawn.position;
        float yi = spawnPos.y - targetPos.y;
        float xi = (targetPos-spawnPos).magnitude;
        float v = projectileSpeed;
 
        float gravity = Physics.gravity.y;
        // This is the discriminant of the launch-angle formula for a fixed speed; a negative value
        // means no angle reaches the target, and 0 is returned. directFire picks the minus root,
        // otherwise the plus root is used; the result is in radians.
        float insideSqrt = (v * v * v * v) - gravity * (gravity * (xi * xi) + 2 * yi * (v * v));
 
        if (insideSqrt < 0)
            return 0;
 
        insideSqrt = Mathf.Sqrt(insideSqrt);
        if (directFire)
            return Mathf.Atan( (v * v - insideSqrt) / (gravity * xi));
        return Mathf.Atan( (v * v + insideSqrt) / (gravity * xi));
    }
 
    private Vector3 force;
    private void CalculateBasedOnTime(float time) {
        Vector3 targetPos = target.position;
        Vector3 spawnPos = spawn.position;
 
        float x0 = 0;
        float z0 = 0;
        float g = Physics.gravity.y;
        // Horizontal distance is measured with the target lifted to spawn height. force.y is the
        // upward speed that brings the shot down yi below spawn after time: yi 2, gravity -9.81
        // and time 1 give 2.905. force.z is left unchanged.
        float xi = (new Vector3(targetPos.x,spawnPos.y,targetPos.z)-spawnPos).magnitude;
        float yi = spawnPos.y - targetPos.y;
 
        force.x = ((xi - x0) / time);
        force.y = -((yi + .5f * g * (time * time) - z0) / time);
    }

    private void TakeDamage(GameObject g, Vector3 pos) {
        // Backdating lastTeleport by a full cooldown makes the next Update start a teleport.
        lastTeleport = Time.timeSinceLevelLoad - teleportCooldown;
    }
    // Update is called once per frame
    void Update () {
        Debug.DrawLine(body.position + Vector3.up * 1, target.position, Color.red);
        // The look target is flattened to the body's height, so the body only turns about the
        // vertical axis.
        body.rotation = Quaternion.Slerp(body.rotation, Quaternion.LookRotation(new Vector3(target.position.x, body.position.y, target.position.z) - body.position), rotationSpeed*Time.deltaTime);

        // In phase one, up to 31 random spots within teleportRange are tried in this single frame.
        // After 31 failures the ghost keeps its current position, and the phase still ends so that
        // the move phase runs.
        if (Time.timeSinceLevelLoad > lastTeleport + teleportCooldown && !canTeleport) {
            int n = 0;
            while (!canTeleport) {
                newPos = body.position + Random.insideUnitSphere * teleportRange;
                // A spot is accepted only if it is below maxHeight, has no level geometry within 3
                // units, and has a clear line both from the ghost and from the player.
                if (newPos.y < maxHeight && !Physics.CheckSphere(newPos, 3, layerMask) && 
                    !Physics.Linecast(body.position + Vector3.up * 1, newPos + Vector3.up * 1,layerMask) && 
                    !Physics.Linecast(target.position, newPos + Vector3.up * 1, layerMask)) {
                    teleportationEffect.SendEvent("Disappear");
                    audioSource.pitch = Random.Range(0.9f,1.1f);
                    audioSource.PlayOneShot(telepotationSound);
                    canTeleport = true;

                } else {
                    n++;
                    if (n > 30) {
                        newPos = body.position;
                        canTeleport = true;
                        print("could not find goot place to teleport");
                    }
                }
            }
        } else if (Time.timeSinceLevelLoad > lastTeleport + teleportCooldown+teleportEffectDuration) {
            canTeleport = false;
            lastTeleport = Time.timeSinceLevelLoad;
            body.position = newPos;
        }
    }

    private bool canTeleport;
    private Vector3 newPos;
}
