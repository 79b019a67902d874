/*
 * Removes the object after time seconds. It can also fade a material colour property to endColor
 * over the same span, or first move the object far down. When an EnemyMissile is attached, that
 * missile's Explode runs instead of Destroy.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

public class DestroyAfter : MonoBehaviour {
    public float time;
    public bool move = false;
    public bool fade = false;
    EnemyMissile miss;
    public Color startColor = new Color(1, 1, 1, 1);
    public Color endColor = new Color(0, 0, 0, 0);
    public string colorName = "_TintColor";
    // Use this for initialization
    void Start() {
        miss = gameObject.GetComponent<EnemyMissile>();
        if (fade) {
            HOTween.To(renderer.material, time, new TweenParms()
                .Prop("color", new PlugSetColor(endColor, EaseType.Linear).Property(colorName)));
        }
        if (move) {
            Invoke("MoveAndDestroy", time);
        } else {
            Invoke("RemoveSelf", time);
        }
    }

    void MoveAndDestroy() {
        // Moving 999 units down takes the object from its place 0.1 seconds before removal.
        transform.Translate(Vector3.up*-999);
        Invoke("RemoveSelf", 0.1f);
    }

    void RemoveSelf() {
        if (miss == null) {
            Destroy(gameObject, 0.1f);
        } else {
            miss.Explode();
        }
    }
}
