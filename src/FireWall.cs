/*
 * Does nothing on activation; logs the name of each object its particles collide with.
 */
using UnityEngine;

class FireWall : PlayerAbility
{

    protected override void Activate()
    {
        
    }

    void OnParticleCollision(GameObject other)
    {
        print(other.name);
    }
}
