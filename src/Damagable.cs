using UnityEngine;

//A base class for all objects which can be shot at
public class Damagable : MonoBehaviour {
    /// <summary>
    /// Does nothing by default; subclasses override it to react to hits.
    /// </summary>
    public virtual void Damage(float damage) {}
}
