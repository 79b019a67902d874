/*
 * Static utilities for gameplay code. It holds layer masks built from bit shifts, PlayerPrefs
 * helpers that read a value or store a default, and ground snapping by a downward raycast. Two
 * sphere queries reach EnemyHealth through EnemyHitbox colliders: EnemiesInRange lists the enemies
 * it finds, and DamageInArea damages them and adds camera shake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

public static class Helpers {
    /// <summary>
    /// Inverted mask that matches every layer except 10, 12, 15, 16, 20 and 21.
    /// </summary>
    public static int layerMaskIgnorePlEnDebr = ~((1 << 21) + (1 << 20) + (1 << 16) + (1 << 15) + (1 << 12) + (1 << 10));
    public static int layerMaskObstacles = (1 << 9) + (1 << 18) + (1 << 22);
    public static int layerMaskObstaclesAndPlayer = (1 << 9) + (1 << 18) + (1 << 22) + (1 << 10);

    /// <summary>
    /// For () =&gt; obj.field this returns "field"; the cast throws if the lambda body is not a
    /// member access.
    /// </summary>
    public static string GetMemberName<T>(Expression<System.Func<T>> memberAccess) {
        return ((MemberExpression) memberAccess.Body).Member.Name;
    }

    /// <summary>
    /// On first use the default is stored and returned; later calls return the stored value even
    /// when a different default is passed.
    /// </summary>
    public static float GetOrCreatePref(string name, float value) {
        if (PlayerPrefs.HasKey(name)) {
            return PlayerPrefs.GetFloat(name);
        } else {
            PlayerPrefs.SetFloat(name, value);
            return value;
        }
    }

    public static int GetOrCreatePref(string name, int value) {
        if (PlayerPrefs.HasKey(name)) {
            return PlayerPrefs.GetInt(name);
        } else {
            PlayerPrefs.SetInt(name, value);
            return value;
        }
    }

    public static string GetOrCreatePref(string name, string value) {
        if (PlayerPrefs.HasKey(name)) {
            return PlayerPrefs.GetString(name);
        } else {
            PlayerPrefs.SetString(name, value);
            return value;
        }
    }

    public static Vector3 nailItToTheFloor(Vector3 position) {
        RaycastHit rh;
        // Casts straight down from 3 units above the point for 10 units, so it finds a surface up
        // to 7 units below it; a miss returns the position unchanged.
        if (Physics.Raycast(position + Vector3.up * 3.0f, -Vector3.up, out rh, 10, (1 << 25) + (1 << 22) + (1 << 19) + (1 << 18) + (1 << 9))) {
            return rh.point;
        } else {
            return position;
        }
    }

    public static List<GameObject> FindGameObjectsOnLayer(int layer) {
        // Scans all GameObjects returned by FindObjectsOfType, so its cost grows with the scene.
        GameObject[] objects = Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        return objects.Where(g => g.layer == layer).ToList();
    }

    public static List<EnemyHealth> EnemiesInRange(Vector3 location, float radius, bool visible = true) {
        List<EnemyHealth> inRange = new List<EnemyHealth>();
        Collider[] hits = Physics.OverlapSphere(location, radius);
        foreach (Collider hit in hits) {
            if (hit != null) {
                EnemyHitbox ehit = hit.GetComponent<EnemyHitbox>();
                if (ehit != null) {
                    EnemyHealth ehealth = ehit.health;
                    // An enemy with several hitbox colliders in the sphere is still listed only
                    // once.
                    if (ehealth != null && !inRange.Contains(ehealth)) {
                        // With visible true, an enemy counts only if nothing on the blocking
                        // layers lies between location and its hitbox; visible false skips that
                        // test.
                        if (!Physics.Linecast(location, ehit.transform.position, (1 << 25) + (1 << 22) + (1 << 19) + (1 << 18) + (1 << 9)) ||
                            visible == false) {
                            inRange.Add(ehealth);
                        }
                    }
                }
            }
        }
        return inRange;
    }

    public static void DamageInArea(Vector3 location, float radius, float damage, float cameraShake = 1, GameObject critEffect = null) {
        if (cameraShake > 0) {
            float distance = (location - Camera.main.transform.position).magnitude;
            // Shake falls linearly with distance from the camera and is zero from 80 units on: at
            // 40 units with cameraShake 1 it is (1 - 0.5) * 0.15 = 0.075.
            float shake = (1 - Mathf.Clamp(distance, 0, 80) / 80) * 0.15f * cameraShake;
            Camera.main.gameObject.GetComponent<CameraShake>().Shake(0.35f, shake);
        }

        List<EnemyHealth> damaged = new List<EnemyHealth>();
        Collider[] hits = Physics.OverlapSphere(location, radius);
        foreach (Collider hit in hits) {
            if (hit != null) {
                EnemyHitbox ehit = hit.GetComponent<EnemyHitbox>();
                if (ehit != null) {
                    EnemyHealth ehealth = ehit.health;
                    // Each EnemyHealth is damaged once per call, however many of its hitboxes
                    // overlap.
                    if (ehealth != null && !damaged.Contains(ehealth)) {
                        damaged.Add(ehealth);
                        bool isCrit = false;
                        // Passing critEffect spawns that effect at every enemy hit and marks every
                        // hit as critical.
                        if (critEffect != null) {
                            Object.Instantiate(critEffect, ehit.transform.position,Quaternion.identity);
                            isCrit = true;
                        }
                        ehealth.Damage(damage,location,isCrit);
                    }
                } else {
                    // Colliders without an EnemyHitbox can still be Damagable; chests take half
                    // damage.
                    Damagable damagable = hit.gameObject.GetComponent<Damagable>();
                    if (damagable != null) {
                        if (damagable is Chest) {
                            damagable.Damage(damage / 2);
                        } else {
                            damagable.Damage(damage);
                        }
                    }
                }
            }
        }
    }
}
