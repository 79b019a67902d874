/*
 * Computes a spring-damper force along the line between two points. The mode lets the force act
 * only when compressed, only when stretched, or both. The shorter constructors default mode to
 * CompressExtend and, in the three-argument form, baseForce to 0.
 */
using System;
using Pathfinding;
using UnityEngine;

[Serializable]
public class LinearSpring {
    public float baseForce;
    public float reactionForce;
    public float idealDistance;
    public float damping;
    public LinearSpringMode mode;

    public LinearSpring(float baseForce, float reactionForce, float idealDistance, float damping,
        LinearSpringMode mode) {
        this.baseForce = baseForce;
        this.reactionForce = reactionForce;
        this.idealDistance = idealDistance;
        this.damping = damping;
        this.mode = mode;
    }

    public LinearSpring(float baseForce, float reactionForce, float idealDistance, float damping) {
        this.baseForce = baseForce;
        this.reactionForce = reactionForce;
        this.idealDistance = idealDistance;
        this.damping = damping;
        mode = LinearSpringMode.CompressExtend;
    }

    public LinearSpring(float reactionForce, float idealDistance, float damping) {
        this.baseForce = 0;
        this.reactionForce = reactionForce;
        this.idealDistance = idealDistance;
        this.damping = damping;
        mode = LinearSpringMode.CompressExtend;
    }

    public Vector3 Reaction(Vector3 a, Vector3 b, Vector3 relVelocity) {
        var distanceSpan = b - a;
        var dist = distanceSpan.magnitude;
        // Positive when the points are farther apart than idealDistance and negative when they are
        // closer.
        var relDist = dist - idealDistance;
        // CompressOnly returns no force while the spring is stretched, and ExtendOnly returns none
        // while it is compressed.
        if (mode == LinearSpringMode.CompressOnly && relDist > 0 ||
            mode == LinearSpringMode.ExtendOnly && relDist < 0) {
            return Vector3.zero;
        }
        var dir = distanceSpan/dist;
        var dampingFactor = Vector3.Dot(relVelocity, dir)*damping;
        // With ideal 2, distance 3, reactionForce 10, baseForce 0 and no relative velocity, the
        // result is 10 units along a→b; speed along that direction subtracts damping times that
        // speed.
        return dir*(baseForce + relDist*reactionForce - dampingFactor);
    }
}
