/*
 * Drives an allied turret that turns its head toward the nearest enemy in range and fires hitscan
 * shots at it. Update rechecks the target about once per unit of accumulated player time and turns
 * the head every frame. It shoots only when the cooldown has passed in real time and a ray from
 * spawnPoint along the head's aim actually strikes an enemy hitbox. With no target the head idles
 * toward a random point; Shoot repeats the raycast to place the impact, the lightning trail and
 * the damage.
 */
using UnityEngine;
using System.Linq;

public class FriendlySG : MonoBehaviour
{

    public EnemyHealth target;

    public float attackCoolDown = 1;

    public GameObject effect;

    public GameObject trailEffect;

    public Transform spawnPoint;


    public float attackRange = 42;

    public float distance;

    public float speed = 30;
    public float damage = 1f;
    public float rotationSpeed = 10f;

    private int layerMask;

    private Vector3 randomPos;

    public AudioClip shootSound;
    private AudioSource audioSource;

    public Color c1 = Color.cyan;
    public Color c2 = Color.white;

    public Transform head;

    private float tick = 0;

    private SimpleControls s;
    private float lastAttack;

    // Use this for initialization
    void Start()
    {
        layerMask = Helpers.layerMaskIgnorePlEnDebr;

        // Sets the last shot a full cooldown in the past so the first shot is allowed at once.
        lastAttack = -attackCoolDown;

        s = GameObject.FindGameObjectWithTag("Player").GetComponent<SimpleControls>();

        audioSource = gameObject.AddComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

        tick += s.playerTime;
        // tick sums s.playerTime every frame, so retargeting runs only when the sum passes 1, not
        // on each frame.
        if (tick > 1)
        {
            tick = 0;
            // target == false uses the Unity object bool test, so a destroyed enemy also counts as
            // missing; range is compared squared, 42 against 1764.
            if (target == false || (target.GetCenter() - transform.position).sqrMagnitude > attackRange * attackRange)
            {
                FindNewTarget();
            }
        }

        if (target)
        {

            Vector3 tg = target.GetCenter();

            distance = (tg - transform.position).magnitude;

            head.rotation = Quaternion.Slerp(head.rotation, Quaternion.LookRotation(tg - head.position), rotationSpeed * s.playerTime);
        }
        else
        {
            // Looks one unit above randomPos, turning at half the tracking speed.
            Vector3 pos = (randomPos - new Vector3(0, -1, 0));
            distance = (pos - transform.position).magnitude;
            head.rotation = Quaternion.Slerp(head.rotation, Quaternion.LookRotation(pos - head.position), rotationSpeed * s.playerTime * 0.5f);
        }

        if (lastAttack + attackCoolDown < Time.realtimeSinceStartup && target)
        {

            //Shoot

            if ((target.GetCenter() - transform.position).sqrMagnitude < attackRange * attackRange)
            {
                RaycastHit hit;
                Ray r = new Ray(spawnPoint.position, spawnPoint.forward);
                // Fires only when the head's current aim hits an EnemyHitbox, so it waits until
                // the slerp above brings spawnPoint onto the enemy.
                if (Physics.Raycast(r, out hit, attackRange, layerMask))
                {
                    if (hit.transform.gameObject.CompareTag("EnemyHitbox"))
                    {
                        Shoot();
                        lastAttack = Time.realtimeSinceStartup;
                    }
                }
            }
        }



    }

    void FindNewTarget()
    {

        Vector3 pos = transform.position;


        GameObject[] goArray = GameObject.FindGameObjectsWithTag("Enemy");
        if (goArray.Count() > 0)
        {
            // Aggregate keeps whichever of each pair is nearer by squared distance, leaving the
            // closest tagged enemy.
            GameObject closest = goArray.Select(go => new { go, position = go.transform.position }).Aggregate((current, next) => (current.position - pos).sqrMagnitude < (next.position - pos).sqrMagnitude ? current : next).go;

            if (closest != null)
            {
                print(closest);
                // If the closest enemy is outside attackRange, target is left as it was.
                if ((closest.transform.position - pos).sqrMagnitude < attackRange * attackRange)
                {
                    target = closest.GetComponent<EnemyHealth>();


                }
            }
        }
        else
        {

            // With no enemies, picks a new idle point within 10 units of the head half the time.
            if (UnityEngine.Random.Range(0f, 1) > 0.5)
            {
                randomPos = head.position + UnityEngine.Random.insideUnitSphere * 10;
            }
        }
    }

    void Shoot()
    {
        audioSource.PlayOneShot(shootSound, AudioListener.volume);
        RaycastHit hit;
        Ray r = new Ray(spawnPoint.position, spawnPoint.forward);
        if (Physics.Raycast(r, out hit, attackRange, layerMask))
        { 
            // The impact effect faces along the surface normal and lasts 0.5 s; the lightning
            // trail from spawnPoint to the hit lasts 0.3 s, matching its Destroy delay.
            GameObject eff = Instantiate(effect, hit.point, Quaternion.LookRotation(hit.normal)) as GameObject;
            Destroy(eff, 0.5f);

            GameObject sgtrailEffect = new GameObject();

            sgtrailEffect.AddComponent<LightningEffect>();

            LightningEffect script = sgtrailEffect.GetComponent<LightningEffect>();

            script.c1 = c1;
            script.c2 = c2;
            script.CreateEffect(spawnPoint.transform.position, hit.point, 0.3f);

            Destroy(sgtrailEffect, 0.3f);

            if (hit.transform.gameObject.CompareTag("EnemyHitbox"))
            {

                EnemyHitbox eh = hit.collider.gameObject.GetComponent<EnemyHitbox>();
                if (eh != null)
                {
                    eh.health.Damage(damage, eh.transform.position, false);
                }
            }


        }

    }

}
