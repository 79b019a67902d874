/*
 * Holds the player's guns and moves between them. Start registers the seven gun references, runs
 * their one-time setup and puts the pistol in slot 0. Update handles picking up a gun with Use,
 * scroll and number-key switching, and a two-phase switch. SwitchTo cancels the current gun's
 * reload and charge, plays the hide clip and records the target; once that clip's length has
 * passed, Update swaps the active objects and plays the show clip, and enables the new gun only
 * after that clip's length too. ObtainWeapon places a gun in its slot field and clears obtained on
 * the gun it replaces.
 */
using Holoville.HOTween;
using Pathfinding;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
        
        public class WeaponSwitching : MonoBehaviour
        {
          /// <summary>
          /// Seconds a Weapon may sit with nothing to fire before calling SwitchToLastOrPistol.
          /// </summary>
          public float swithFromEmptyTimeout = 0.5f;
          /// <summary>
          /// Set only while SwapWeapon or GetGun runs; pickups are ignored while it is not null.
          /// </summary>
          private Weapon weaponToObtain;
          public Weapon currentWeapon;
          /// <summary>
          /// Start appends the seven gun fields, so their order sets the scroll order among
          /// obtained guns.
          /// </summary>
          public List<Weapon> weapons;
          public Weapon pistol;
          public Weapon shotgun;
          public Weapon flameThrower;
          public Weapon laser;
          public Weapon SMG;
          public Weapon cannon;
          public Weapon grenadeLauncher;
          /// <summary>
          /// Filled by ObtainWeapon from each gun's slot value; the Weapon1 and Weapon2 keys switch
          /// to slot0 and slot1.
          /// </summary>
          public Weapon slot0;
          public Weapon slot1;
          public Weapon slot2;
          public Weapon slot3;
          /// <summary>
          /// Shared with Weapon, which plays its clips during reloads and will not fire while it is
          /// playing.
          /// </summary>
          public Animation showHideAnim;
          /// <summary>
          /// hiding and showing mark the two switch phases; each ends when animDuration has passed
          /// since animStartedTime.
          /// </summary>
          private bool hiding;
          private SimpleControls controls;
          private float animDuration;
          private float animStartedTime;
          /// <summary>
          /// A SwitchTo made while the hide clip plays only overwrites this, so the last request
          /// wins.
          /// </summary>
          private Weapon weaponSwitchTo;
          private bool showing;
          /// <summary>
          /// The gun that was current before the last completed switch.
          /// </summary>
          private Weapon _lastWeapon;
          /// <summary>
          /// ObtainWeapon appends without a duplicate check, so a slot taken by a second gun
          /// appears twice.
          /// </summary>
          public List<int> filledSlots;
          public bool randomGun;
    private AudioSource audioSource;

    private void Start()
            {
              if (!this.audioSource)
              {
                this.audioSource = this.gameObject.AddComponent<AudioSource>();
                this.audioSource.dopplerLevel = 0.0f;
                this.audioSource.volume = 0.4f;
              }
              this.controls = this.GetComponent<SimpleControls>();
              this.weapons.Add(this.pistol);
              this.weapons.Add(this.shotgun);
              this.weapons.Add(this.flameThrower);
              this.weapons.Add(this.SMG);
              this.weapons.Add(this.laser);
              this.weapons.Add(this.grenadeLauncher);
              this.weapons.Add(this.cannon);
              foreach (Weapon weapon in this.weapons)
              {
                weapon.Init();
                // Toggling runs each gun's Awake and OnEnable, so its player references and audio
                // sources exist before first use; only the pistol is left active.
                weapon.gameObject.SetActive(true);
                weapon.gameObject.SetActive(false);
              }
              this.pistol.gameObject.SetActive(true);
              this.filledSlots.Add(this.pistol.slot);
              this.pistol.obtained = true;
              this.slot0 = this.pistol;
              if (this.randomGun)
                this.ObtainWeapon(this.weapons[UnityEngine.Random.Range(1, this.weapons.Count() - 1)]);
              this.SwitchTo(this.pistol);
            }

          private void Update()
            {
              // Only item colliders within 5 units can be picked up.
              if (InputHandler.GetButtonDownInGame("Use"))
              {
                Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
                RaycastHit raycastHit;
                if (Physics.Raycast(ray, out raycastHit, 5f, Tags.layerMaskItems) && this.weaponToObtain == null)
                {
                  GameObject gameObject = raycastHit.transform.gameObject;
                  if (gameObject.CompareTag("Weapon"))
                    this.SwapWeapon(gameObject);
                }
              }
              float mouseAxisInGame = InputHandler.GetMouseAxisInGame("Mouse ScrollWheel");
              if (mouseAxisInGame != 0.0f)
              {
                // Steps through obtained guns in list order without wrapping: with pistol and
                // shotgun obtained and pistol current, scrolling up picks the shotgun, and
                // scrolling up again does nothing.
                List<Weapon> obtainedWeapons = this.weapons.Where(w => w.obtained).ToList();
                int index = obtainedWeapons.IndexOf(this.currentWeapon);
                int next = mouseAxisInGame > 0.0f ? index + 1 : index - 1;
                if (next <= obtainedWeapons.Count - 1 && next >= 0)
                  this.SwitchTo(obtainedWeapons[next]);
              }
              if (InputHandler.GetButtonDownInGame("Weapon1"))
                this.SwitchTo(this.slot0);
              if (InputHandler.GetButtonDownInGame("Weapon2"))
                this.SwitchTo(this.slot1);
              // Toggles between slot 0 and slot 1 by the current gun's slot; it needs a gun in
              // slot 1.
              if (InputHandler.GetButtonDownInGame("LastWeapon") && this.slot1 != null)
              {
                if (this.currentWeapon.slot == 0)
                  this.SwitchTo(this.slot1);
                else
                  this.SwitchTo(this.slot0);
              }
              foreach (AnimationState animationState in this.showHideAnim)
                animationState.speed = this.controls.playerTimeScale;
              // End of the hide phase: the old gun is deactivated and the target activated but
              // kept disabled, so it cannot fire or reload while the show clip plays.
              if (this.hiding && this.animStartedTime + this.animDuration < Time.realtimeSinceStartup)
              {
                this.currentWeapon.gameObject.SetActive(false);
                this.weaponSwitchTo.gameObject.SetActive(true);
                this._lastWeapon = this.currentWeapon;
                this.currentWeapon = this.weaponSwitchTo;
                this.currentWeapon.enabled = false;
                this.hiding = false;
                this.showHideAnim.Play("show_weapon");
                this.animDuration = this.showHideAnim["show_weapon"].length;
                this.animStartedTime = Time.realtimeSinceStartup;
                this.showing = true;
              }
              // End of the show phase: the new gun's Update starts running.
              if (!this.showing || this.animStartedTime + this.animDuration >= Time.realtimeSinceStartup)
                return;
              this.currentWeapon.enabled = true;
              this.showing = false;
            }

          /// <summary>
          /// Hide and Show only play a clip for Weapon's reloads; they leave hiding and showing
          /// alone, so no gun change follows.
          /// </summary>
          public void Hide()
            {
              this.showHideAnim.Play("hide_weapon");
            }

          public void Show()
            {
              this.showHideAnim.Play("show_weapon");
            }

          /// <summary>
          /// Ignores null, unobtained and current guns. The first call disables the current gun at
          /// once; calls made while the hide clip plays only change the target.
          /// </summary>
          public void SwitchTo(Weapon weapon)
            {
              if (weapon == null || !weapon.obtained || weapon == this.currentWeapon)
                return;
              if (!this.showHideAnim.IsPlaying("hide_weapon"))
              {
                this.currentWeapon.OnHide();
                this.currentWeapon.enabled = false;
                this.showHideAnim.Play("hide_weapon");
                this.animDuration = this.showHideAnim["hide_weapon"].length;
                this.animStartedTime = Time.realtimeSinceStartup;
                this.hiding = true;
              }
              this.weaponSwitchTo = weapon;
            }

          /// <summary>
          /// Picks up a weapon item: maps its type to a gun field and drops a copy of the slot 1
          /// gun's pickup prefab, which slides over 0.4 s to the item's position.
          /// </summary>
          public void SwapWeapon(GameObject container)
            {
              this.GetComponent<Memory>().itemPickedUp = true;
              switch (container.GetComponent<ItemWeapon>().type)
              {
                case ItemWeapon.Type.Shotgun:
                  this.weaponToObtain = this.shotgun;
                  break;
                case ItemWeapon.Type.MachineGun:
                  this.weaponToObtain = this.SMG;
                  break;
                case ItemWeapon.Type.RocketLauncher:
                  this.weaponToObtain = this.cannon;
                  break;
                case ItemWeapon.Type.GrenadeLauncher:
                  this.weaponToObtain = this.grenadeLauncher;
                  break;
                case ItemWeapon.Type.Laser:
                  this.weaponToObtain = this.laser;
                  break;
                case ItemWeapon.Type.FlameThrower:
                  this.weaponToObtain = this.flameThrower;
                  break;
              }
              if (this.slot1 != null)
              {
                GameObject dropped = Instantiate(this.slot1.weaponPrefab.gameObject, this.transform.position, Quaternion.identity) as GameObject;
                Debug.Log(dropped);
                Debug.Log(container.transform.position);
                if (dropped != null)
                    HOTween.To(dropped.transform, 0.4f, new TweenParms().Prop("position", container.transform.position).Ease(EaseType.EaseOutSine));
              }
              // ObtainWeapon clears the old slot 1 gun's obtained flag only if the new gun also
              // uses slot 1; clearing weaponToObtain reopens pickups.
              this.ObtainWeapon(this.weaponToObtain);
              this.SwitchTo(this.weaponToObtain);
              this.weaponToObtain = null;
              container.AddComponent<PickUpAndRemove>();
            }


          /// <summary>
          /// Same obtain, switch and clear steps as the end of SwapWeapon, after a 0.2 s wait when
          /// run as a coroutine.
          /// </summary>
          private IEnumerator GetGun()
            {
              yield return new WaitForSeconds(0.2f);
              this.ObtainWeapon(this.weaponToObtain);
              this.SwitchTo(this.weaponToObtain);
              this.weaponToObtain = null;
            }

          /// <summary>
          /// Does nothing, not even a sound, for a gun already obtained. The replaced slot occupant
          /// loses obtained, so switching can no longer select it; slot values outside 0 to 3 get
          /// no slot field.
          /// </summary>
          public void ObtainWeapon(Weapon weapon)
            {
              if (!weapon.obtained)
              {
                int slot = weapon.slot;
                this.audioSource.PlayOneShot(weapon.ammoSound);
                this.filledSlots.Add(slot);
                weapon.obtained = true;
                switch (slot)
                {
                  case 0:
                    if (this.slot0 != null)
                      this.slot0.obtained = false;
                    this.slot0 = weapon;
                    break;
                  case 1:
                    if (this.slot1 != null)
                      this.slot1.obtained = false;
                    this.slot1 = weapon;
                    break;
                  case 2:
                    if (this.slot2 != null)
                      this.slot2.obtained = false;
                    this.slot2 = weapon;
                    break;
                  case 3:
                    if (this.slot3 != null)
                      this.slot3.obtained = false;
                    this.slot3 = weapon;
                    break;
                }
              }
            }

          /// <summary>
          /// Called by Weapon when empty too long; does nothing before any switch has completed. A
          /// reloadable last gun with 0 reserve and 3 loaded is chosen; with nothing to fire, the
          /// pistol is.
          /// </summary>
          internal void SwitchToLastOrPistol()
            {
              if (!this._lastWeapon)
                return;
              if (this._lastWeapon.ammo > 0 || this._lastWeapon.ammoInMag > 0 && this._lastWeapon.isReloadable)
                this.SwitchTo(this._lastWeapon);
              else
                this.SwitchTo(this.pistol);
            }

          /// <summary>
          /// True when slot1, slot2 or slot3 is empty; slot0 is not checked, e.g. slot1 filled and
          /// slot2 empty gives true.
          /// </summary>
          public bool haveFreeSlot
            {
              get
              {
                if (!this.slot1 || !this.slot2)
                    return true;
                return !this.slot3;
              }
            }
        }
