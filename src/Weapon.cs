/*
 * Runs one player gun. It reads fire and reload input, spends ammo, and produces each shot as
 * raycasts or spawned projectiles with sound, shake, muzzle flash and casings. Update is the hub:
 * it advances a reload (a timed full refill, or one round at a time for pump action), gates firing
 * on cooldown, ammo and the switcher's show/hide clip, handles charging and automatic reloads, and
 * asks to switch away when the gun has been empty too long. Shoot builds the shared effects and
 * hands off to ShootHitscan or ShootProjectile. WeaponUpgrade applies an upgrade through a
 * delegate or by setting a named bool field by reflection.
 */
using Holoville.HOTween;
using Pathfinding;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
        
        /// <summary>
        /// WeaponSwitching leaves only the shown gun active and keeps it disabled while the switch
        /// clips play, so Update and its input handling run only for a fully shown gun.
        /// </summary>
        public class Weapon : MonoBehaviour
        {
          /// <summary>
          /// WeaponSwitching sets this on pickup and clears it when another gun takes the same
          /// slot; SwitchTo and scroll switching skip guns where it is false.
          /// </summary>
          [HideInInspector]
          public bool obtained;
          /// <summary>
          /// Selects which of WeaponSwitching's slot0 to slot3 fields holds this gun.
          /// </summary>
          public int slot = 1;
          public string ammoName = "ammo";
          public float damage = 1f;
          public float coolDown = 1f;
          public float shakeTime;
          public float shakeAmount;
          public string weaponName;
          public bool addForce;
          public bool addTorque;
          /// <summary>
          /// Vector3.Slerp weight between the aim and a random unit vector, applied per pellet: 0
          /// fires straight, 1 fires fully at random.
          /// </summary>
          public float scatter;
          public int pellets = 1;
          public bool hitScan;
          /// <summary>
          /// Reserve outside the magazine for reloadable guns; otherwise the whole supply, spent
          /// directly by each shot.
          /// </summary>
          public int ammo = 50;
          public int maxAmmo = 100;
          public bool infiniteAmmo;
          public bool isReloadable = true;
          public int magSize = 6;
          public float reloadTime = 2f;
          /// <summary>
          /// Rounds loaded and spent per shot on reloadable guns; Awake sets it to magSize, or to
          /// ammo for non-reloadable guns.
          /// </summary>
          public int ammoInMag;
          public float speed = 10f;
          public Vector3 torqueAxis = new Vector3(0.0f, 0.0f, 1f);
          public GameObject fire;
          public Collectable weaponPrefab;
          public Resource ammoPrefab;
          public Transform projectile;
          public Transform shell;
          public Transform spawn;
          public Transform shellSpawn;
          public AudioClip shotSound;
          public AudioClip reloadSound;
          public AudioClip ammoSound;
          public AudioClip chargeSound;
          public AudioClip pickUpSound;
          public AudioClip upgradeSound;
          private AudioSource audioSource;
          public AudioSource audioSourceShot;
          protected float lastShotTime;
          public Animation anim;
          public Transform muzzleFlash;
          public Transform effect;
          public Transform lineTrail;
          public GameObject critEffect;
          public GameObject doubleDamageEffect;
          public List<WeaponUpgrade> upgrades = new List<WeaponUpgrade>();
          private HUD hud;
          public bool shellsOnReload;
          [HideInInspector]
          protected GameObject player;
          public ParticleSystem particles;
          protected int layerMask;
          /// <summary>
          /// Cleared by every Shoot; set when a normal reload finishes, or when a pump-action
          /// reload ends with a full magazine.
          /// </summary>
          protected bool reloaded = true;
          protected PlayerStats playerStats;
          /// <summary>
          /// For pump action this restarts after each round, so every round waits a full scaled
          /// reloadTime.
          /// </summary>
          private float reloadingStartTime;
          public bool reloading;
          private WeaponSwitching weaponSwitching;
          public bool pumpAction;
          protected int tier1Price = 5;
          protected int tier2Price = 8;
          protected int tier3Price = 13;
          protected bool shootOnHold;
          private bool initiated;
          public bool isChargable;
          public bool continuousFire;
          public float maxChargeTime = 2f;
          private bool _chargeStarted;
          protected float _chargeStartTime;
          /// <summary>
          /// Fraction of maxChargeTime elapsed since charging began, e.g. 1.5 s into a 2 s charge
          /// gives 0.75; it is not clamped.
          /// </summary>
          public float charge;
          /// <summary>
          /// Seconds spent with nothing to fire; past WeaponSwitching.swithFromEmptyTimeout, Update
          /// asks the switcher to change guns.
          /// </summary>
          private float noAmmoTimer;
          protected float damageMultiplier = 1f;
          protected PlaceDecals decals;
          public bool showProgressBar;
          public string barName;

          /// <summary>
          /// Called once per gun by WeaponSwitching.Start before the gun is first activated; the
          /// zero scale hides the muzzle flash until Shoot enlarges it.
          /// </summary>
          public virtual void Init()
          {
            this.hud = GameObject.FindGameObjectWithTag("HUD").GetComponent<HUD>();
            this.muzzleFlash.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          }

          /// <summary>
          /// Clearing the timer on each show stops time spent empty earlier from forcing an
          /// immediate switch back out.
          /// </summary>
          public virtual void OnEnable()
          {
            this.noAmmoTimer = 0.0f;
          }

          /// <summary>
          /// The HUD belongs to the newly loaded scene, so it is found again; resetting
          /// lastShotTime drops the previous level's cooldown.
          /// </summary>
          public virtual void OnLevelWasLoaded()
          {
            this.hud = GameObject.FindGameObjectWithTag("HUD").GetComponent<HUD>();
            this.lastShotTime = -this.coolDown;
          }

          /// <summary>
          /// Runs when the gun is first activated, which WeaponSwitching.Start forces for every
          /// gun. It fills the magazine, caches player components and creates two AudioSources.
          /// </summary>
          public virtual void Awake()
          {
            this.player = GameObject.FindGameObjectWithTag("Player");
            if (this.isReloadable)
              this.ammoInMag = this.magSize;
            else
              this.ammoInMag = this.ammo;
            this.playerStats = this.player.GetComponent<PlayerStats>();
            this.weaponSwitching = this.player.GetComponent<WeaponSwitching>();
            // Shots pass through the layers that this mask leaves out.
            this.layerMask = Tags.layerMaskIgnorePlEnDebr;
            // One source per gun is added to the player, carrying reload, ammo, charge and upgrade
            // sounds; Shoot stops it so a shot cuts those off. Shot sounds use the source on the
            // gun.
            this.audioSource = this.player.AddComponent<AudioSource>();
            this.audioSourceShot = this.gameObject.AddComponent<AudioSource>();
            this.audioSource.dopplerLevel = 0.0f;
            this.audioSource.volume = 0.3f;
            this.audioSourceShot.volume = 0.3f;
            this.audioSourceShot.dopplerLevel = 0.0f;
            this.audioSourceShot.clip = this.shotSound;
            this.audioSourceShot.playOnAwake = false;
            if (!this.continuousFire)
              return;
            this.audioSourceShot.loop = true;
          }

          /// <summary>
          /// Reserve plus loaded rounds for reloadable guns, e.g. 20 + 6 = 26; non-reloadable guns
          /// count ammo alone, since it already holds the whole supply.
          /// </summary>
          public int totalAmmo
          {
            get
            {
              if (this.isReloadable)
                return this.ammo + this.ammoInMag;
              return this.ammo;
            }
          }

          /// <summary>
          /// Each pellet is an instant ray from the camera, not the muzzle, with unlimited range; a
          /// pellet that hits nothing makes no effect, trail or damage.
          /// </summary>
          public virtual void ShootHitscan()
          {
            Vector3 aimDirection = Camera.main.transform.forward;
            for (int index = 0; index < this.pellets; ++index)
            {
              Vector3 direction = Vector3.Slerp(aimDirection, UnityEngine.Random.onUnitSphere, this.scatter);

              RaycastHit raycastHit;
              if (Physics.Raycast(new Ray(Camera.main.transform.position, direction), out raycastHit, float.PositiveInfinity, this.layerMask))
              {
                if (this.effect != null)
                {
                  Transform hitEffect = Instantiate(this.effect, raycastHit.point, Quaternion.LookRotation(raycastHit.normal)) as Transform;
                  iTween.ScaleTo(hitEffect.gameObject, iTween.Hash("scale", new Vector3(0.2f, 0.2f, 0.2f), "time", UnityEngine.Random.Range(0.01f, 0.2f)));
                }
                if (this.lineTrail != null)
                {
                  Transform instance = Instantiate(this.lineTrail) as Transform;
                  // With t at 0 the trail runs from the muzzle spawn point to the hit point, and
                  // it is destroyed after 0.1 s.
                  float t = 0.0f;
                  instance.GetComponent<LineRenderer>().SetPosition(0, Vector3.Lerp(this.spawn.position, raycastHit.point, t));
                  instance.GetComponent<LineRenderer>().SetPosition(1, Vector3.Lerp(this.spawn.position, raycastHit.point, 1f));
                  Destroy(instance.gameObject, 0.1f);
                }
                // Damage applies only when the struck collider's own GameObject has a Damagable;
                // GetComponent does not search parents.
                Damagable damagable = raycastHit.collider.gameObject.GetComponent<Damagable>();
                if (damagable != null)
                  damagable.Damage(this.damage);
              }
            }
          }

          /// <summary>
          /// The screen-centre ray's hit point, or a point 120 units along it on a miss, becomes
          /// the target, so projectiles from the offset muzzle meet at the crosshair.
          /// </summary>
          public virtual void ShootProjectile()
          {
            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
            RaycastHit raycastHit;
            Vector3 aimDirection;
            if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, this.layerMask))
            {
              aimDirection = raycastHit.point - this.spawn.position;
              this.spawn.transform.LookAt(raycastHit.point);
            }
            else
            {
              aimDirection = ray.GetPoint(120f) - this.spawn.position;
              this.spawn.transform.LookAt(ray.GetPoint(120f));
            }
            aimDirection = aimDirection.normalized;
            for (int index = 0; index < this.pellets; ++index)
            {
              Vector3 direction = Vector3.Slerp(aimDirection, UnityEngine.Random.onUnitSphere, this.scatter);
              // The spawn transform is turned to each pellet's direction, so it ends facing the
              // last one.
              this.spawn.transform.rotation = Quaternion.LookRotation(direction);
              Transform shot = Instantiate(this.projectile, this.spawn.position, this.spawn.rotation) as Transform;
              // Rigidbody projectiles get an impulse along spawn.forward and no damage value here;
              // others get speed and damage on their PlayerProjectile.
              if (this.addForce)
              {
                shot.GetComponent<Rigidbody>().AddForce(this.spawn.forward * this.speed, ForceMode.Impulse);
                if (this.addTorque)
                  shot.GetComponent<Rigidbody>().AddTorque(this.transform.TransformDirection(this.torqueAxis) * this.speed * 3f);
              }
              else
              {
                shot.GetComponent<PlayerProjectile>().speed = this.speed;
                shot.GetComponent<PlayerProjectile>().damage = this.damage;
              }
            }
          }

          /// <summary>
          /// Does nothing when the reserve alone has reached maxAmmo; otherwise adds the rounds and
          /// clamps the total.
          /// </summary>
          public void AddAmmo(int amount)
          {
            if (this.ammo >= this.maxAmmo)
                return;
            if (this.hud == null)
                this.hud = GameObject.FindGameObjectWithTag("HUD").GetComponent<HUD>();
            // The popup shows what fits: maxAmmo 100, totalAmmo 95 and a pickup of 10 shows + 5.
            if (amount + this.totalAmmo > this.maxAmmo)
                this.hud.ShowPopup("+ " + (this.maxAmmo - this.totalAmmo) + " " + this.ammoName, true);
            else
                this.hud.ShowPopup("+ " + amount + " " + this.ammoName, true);
            if (this.ammo < this.maxAmmo)
            {
              this.ammo += amount;
              this.audioSource.PlayOneShot(this.ammoSound, AudioListener.volume);
              // Reloadable example: reserve 90 with 5 loaded, plus 10, gives 100, then 100 - 5 =
              // 95, so the total is exactly 100.
              if (this.ammo + this.ammoInMag > this.maxAmmo && this.isReloadable)
                this.ammo = this.maxAmmo - this.ammoInMag;
              else if (this.ammo > this.maxAmmo)
                this.ammo = this.maxAmmo;
            }
          }

          /// <summary>
          /// Makes one shot with its effects and ammo cost; ammo and cooldown are checked by Update
          /// before it calls this.
          /// </summary>
          public virtual void Shoot()
          {
            this.damageMultiplier = 1f;
            Camera.main.GetComponent<CameraShake>().Shake(this.shakeTime, this.shakeAmount);
            if (this.audioSource.isPlaying)
              this.audioSource.Stop();
            if (!this.continuousFire)
            {
              this.audioSourceShot.pitch = UnityEngine.Random.Range(0.95f, 1.1f);
              this.audioSourceShot.PlayOneShot(this.shotSound, AudioListener.volume);
            }
            foreach (AnimationState animationState in this.anim)
              animationState.speed = this.player.GetComponent<SimpleControls>().playerTimeScale;
            if (!this.shellsOnReload)
              this.EjectShell(1);
            this.muzzleFlash.localScale = new Vector3(1f, 1f, 1f);
            // The flash appears full size with a random roll, then shrinks to nothing over 0.01 to
            // 0.1 s.
            this.muzzleFlash.RotateAroundLocal(Vector3.forward, UnityEngine.Random.Range(0.0f, 360f));
            iTween.ScaleTo(this.muzzleFlash.gameObject, iTween.Hash("scale", new Vector3(0.0f, 0.0f, 0.0f), "time", UnityEngine.Random.Range(0.01f, 0.1f), "easetype", "easeOutQuint"));
            this.anim.Stop();
            this.anim.Play("Fire");
            this.lastShotTime = Time.realtimeSinceStartup;
            if (this.particles)
              this.particles.Emit(20);
            if (!this.hitScan)
              this.ShootProjectile();
            else
              this.ShootHitscan();
            // When GreedRoll(0.3f) returns true the shot is free; otherwise reloadable guns spend
            // only from the magazine, and others from ammo unless infiniteAmmo.
            if (!this.playerStats.GreedRoll(0.3f))
            {
              if (this.isReloadable)
              {
                --this.ammoInMag;
              }
              else
              {
                if (!this.infiniteAmmo)
                  --this.ammo;
              }
            }
            this.reloaded = false;
          }

          /// <summary>
          /// Does nothing without a shell prefab. Each casing gets a Rigidbody with gravity if it
          /// lacks one, a half-strength push along shellSpawn.right with slight random tilt, and
          /// random spin.
          /// </summary>
          private void EjectShell(int amount = 1)
          {
                if (!this.shell)
                    return;
            for (int index = 0; index < amount; ++index)
            {
                Transform casing = Instantiate(this.shell, shellSpawn.position, shellSpawn.rotation) as Transform;
                if (!casing.GetComponent<Rigidbody>())
                {
                    casing.gameObject.AddComponent<Rigidbody>();
                    casing.GetComponent<Rigidbody>().useGravity = true;
                }
                
                casing.GetComponent<Rigidbody>().AddForce(Vector3.Slerp(this.shellSpawn.right * 0.5f, UnityEngine.Random.onUnitSphere, 0.1f), ForceMode.Impulse);
                
              casing.GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.onUnitSphere * 125f, ForceMode.Impulse);
            }
          }

          /// <summary>
          /// Called by WeaponSwitching.SwitchTo as the gun starts hiding. Rounds only move when a
          /// reload step finishes, so cancelling here loses none; the charge is dropped.
          /// </summary>
          public void OnHide()
          {
            this.reloading = false;
            this.ResetCharge();
          }

          /// <summary>
          /// Raises the player-side source's pitch from 1 to 1.5 at full charge, e.g. 1 s of 2 s
          /// gives pitch 1.25; the charge sound starts only while that source is idle.
          /// </summary>
          public virtual void Charge()
          {
            this.charge = (Time.realtimeSinceStartup - this._chargeStartTime) / this.maxChargeTime;
            this.audioSource.pitch = 1f + this.charge * 0.5f;
            if (this.audioSource.isPlaying)
              return;
            this.audioSource.PlayOneShot(this.chargeSound, AudioListener.volume);
          }

          public virtual void ResetCharge()
          {
            this.charge = 0.0f;
            this._chargeStarted = false;
          }

          /// <summary>
          /// Each frame, in order: start a manual reload, advance the reload, fire or charge, start
          /// an automatic reload, then track empty time. Durations are scaled by
          /// weaponCooldownModifier.
          /// </summary>
          public virtual void Update()
          {
            // Timers use real time, so time spent frozen still counts toward reloads and
            // cooldowns.
            if (Time.timeScale <= 0.0f)
                return;
            // Hide only plays the hide clip; the gun stays current. Pump-action guns play the
            // reload sound per round instead.
            if (InputHandler.GetButtonDownInGame("Reload") && this.isReloadable && (!this.reloading && this.ammo > 0) && this.ammoInMag < this.magSize)
            {
              this.reloadingStartTime = Time.realtimeSinceStartup;
              this.reloading = true;
              this.weaponSwitching.Hide();
              if (!this.pumpAction)
              {
                this.audioSource.PlayOneShot(this.reloadSound, AudioListener.volume);
                this.audioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
              }
            }
            // A normal reload ends after reloadTime times the modifier, e.g. 2 s with 0.5 takes 1
            // s.
            if (this.reloading && this.reloadingStartTime + this.reloadTime * this.playerStats.weaponCooldownModifier < Time.realtimeSinceStartup && !this.pumpAction)
            {
              this.reloading = false;
              this.reloaded = true;
              this.weaponSwitching.Show();
              // Loaded rounds return to the reserve first: reserve 10 + 2 loaded with magSize 6
              // gives 6 loaded, 6 in reserve; reserve 3 + 1 gives 4 loaded, 0 in reserve.
              this.ammo += this.ammoInMag;
              if (this.ammo >= this.magSize)
              {
                this.ammoInMag = this.magSize;
                if (!this.infiniteAmmo)
                  this.ammo -= this.magSize;
              }
              else
              {
                this.ammoInMag = this.ammo;
                if (!this.infiniteAmmo)
                  this.ammo = 0;
              }
              if (this.shellsOnReload)
                this.EjectShell(this.magSize);
            }
            else
            {
              // Pressing Fire ends a pump-action reload as soon as one round is loaded, so it can
              // be fired.
              if (this.reloading && this.pumpAction && InputHandler.GetButtonInGame("Fire") && ((this.isReloadable && this.ammoInMag > 0 || !this.isReloadable && this.ammo > 0)))
              {
                this.reloading = false;
                this.weaponSwitching.Show();
              }
              else if (this.reloading && this.pumpAction && (this.ammoInMag < this.magSize && this.reloadingStartTime + this.reloadTime * this.playerStats.weaponCooldownModifier < Time.realtimeSinceStartup))
              {
                // One round per scaled reloadTime, restarting the timer: reloadTime 0.5 with
                // modifier 1 fills four empty rounds in about 2 s. The reload stops when full or
                // the reserve is empty.
                this.audioSource.PlayOneShot(this.reloadSound, AudioListener.volume);
                this.audioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
                if (this.ammo > 0)
                {
                  ++this.ammoInMag;
                  --this.ammo;
                  this.reloadingStartTime = Time.realtimeSinceStartup;
                  if (this.shellsOnReload)
                    this.EjectShell(1);
                }
                if (this.ammoInMag == this.magSize || this.ammo == 0)
                {
                  if (this.ammoInMag == this.magSize)
                    this.reloaded = true;
                  this.reloading = false;
                  this.weaponSwitching.Show();
                }
              }
            }
            // Cooldown example: coolDown 1 with modifier 0.8 allows one shot per 0.8 s, so holding
            // Fire gives automatic fire at that rate.
            if (InputHandler.GetButtonInGame("Fire") && !this.reloading && this.lastShotTime < Time.realtimeSinceStartup - this.coolDown * this.playerStats.weaponCooldownModifier && ((this.isReloadable && this.ammoInMag > 0 || !this.isReloadable && this.ammo > 0) && !this.weaponSwitching.showHideAnim.isPlaying))
            {
              if (!this.isChargable && !this.continuousFire)
              {
                this.Shoot();
              }
              else
              {
                if (this.isChargable)
                {
                  // The first held frame stamps the charge start; the gun fires by itself once
                  // maxChargeTime passes, or on release below.
                  if (!this._chargeStarted)
                  {
                    this._chargeStarted = true;
                    this._chargeStartTime = Time.realtimeSinceStartup;
                  }
                  this.Charge();
                  if (this._chargeStartTime + this.maxChargeTime < Time.realtimeSinceStartup)
                  {
                    this.Shoot();
                    this.ResetCharge();
                  }
                }
                else if (this.continuousFire)
                    this.Shoot();
              }
            }
            else if (InputHandler.GetButtonUpInGame("Fire") && this.isChargable && (!this.reloading && this.lastShotTime < Time.realtimeSinceStartup - this.coolDown * this.playerStats.weaponCooldownModifier) && ((this.isReloadable && this.ammoInMag > 0 || !this.isReloadable && this.ammo > 0) && !this.weaponSwitching.showHideAnim.isPlaying))
            {
              // Release fires with whatever charge has built up; charge keeps its value during
              // Shoot and is cleared after it.
              this.Shoot();
              this.ResetCharge();
            }
            else if (this.ammoInMag == 0 && !this.reloading && this.ammo > 0)
            {
              // Reached only when neither fire branch ran: an empty magazine with rounds in
              // reserve starts the same reload as the Reload button.
              this.reloadingStartTime = Time.realtimeSinceStartup;
              this.reloading = true;
              this.weaponSwitching.Hide();
              if (!this.pumpAction)
              {
                this.audioSource.PlayOneShot(this.reloadSound, AudioListener.volume);
                this.audioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
              }
            }
            // The timer grows while a reloadable gun is empty in both magazine and reserve and not
            // reloading, or a non-reloadable gun has no ammo; any other state resets it.
            if (this.ammoInMag == 0 && !this.reloading && (this.ammo == 0 && this.isReloadable))
                this.noAmmoTimer += Time.deltaTime;
            else if (this.ammo == 0 && !this.isReloadable)
                this.noAmmoTimer += Time.deltaTime;
            else
                this.noAmmoTimer = 0.0f;
            if (this.noAmmoTimer <= this.weaponSwitching.swithFromEmptyTimeout)
                return;
            this.weaponSwitching.SwitchToLastOrPistol();
          }

          public class BoolWrapper
          {
            public bool Value;
          }

          /// <summary>
          /// One upgrade for a weapon, applied by SubFunction, or, when it is null, by setting the
          /// public field named in parameter.
          /// </summary>
          public class WeaponUpgrade
          {
            public string upgradeName;
            public string desription;
            public int cost;
            public bool unlocked;
            public UpgradeFunction SubFunction;
            public Weapon weapon;
            /// <summary>
            /// Must name a public bool field on the weapon's runtime type, since Aquire and Remove
            /// store true and false in it through FieldInfo.SetValue.
            /// </summary>
            public string parameter;

            public WeaponUpgrade(string name, int cost, UpgradeFunction upgradeFunction, Weapon weapon = null, string description = "")
            {
              this.upgradeName = name;
              this.desription = description;
              this.SubFunction = upgradeFunction;
              this.cost = cost;
              this.weapon = weapon;
            }

            public WeaponUpgrade(string name, int cost, string boolName, Weapon weapon = null, string description = "")
            {
              this.upgradeName = name;
              this.desription = description;
              this.parameter = boolName;
              this.cost = cost;
              this.weapon = weapon;
            }

            /// <summary>
            /// Shows a popup, plays the upgrade sound on the weapon's player-side source, marks the
            /// upgrade unlocked, then applies it; a field name that is not found is ignored.
            /// </summary>
            public void Aquire()
            {
              GameManager.Instance.hud.ShowPopup(this.weapon.weaponName + ": " + this.upgradeName, true);
              this.weapon.audioSource.PlayOneShot(this.weapon.upgradeSound);
              this.unlocked = true;
              if (this.SubFunction != null)
              {
                this.SubFunction(false);
              }
              else
              {
                Type type = this.weapon.GetType();
                FieldInfo field = type.GetField(this.parameter);
                if (field == null)
                    return;
                field.SetValue(this.weapon, true);
              }
            }

            /// <summary>
            /// Reverses Aquire without popup or sound, calling SubFunction(true) or setting the
            /// field back to false.
            /// </summary>
            public void Remove()
            {
              this.unlocked = false;
              if (this.SubFunction != null)
              {
                this.SubFunction(true);
              }
              else
              {
                Type type = this.weapon.GetType();
                type.GetField(this.parameter).SetValue(this.weapon, false);
              }
            }

            public delegate void UpgradeFunction(bool remove);
          }
        }
