// Stand-in for the engine's attributes, Gizmos (no-ops), ScriptableObject and NavMeshAgent
// (moves straight toward its destination at its speed and stops at stoppingDistance).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type[] types;

        public RequireComponent(Type requiredComponent)
        {
            types = new[] { requiredComponent };
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            types = new[] { requiredComponent, requiredComponent2 };
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public class ScriptableObject : Object
    {
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public float angularSpeed = 120f;
        public bool updateRotation = true;
        [NonSerialized] Vector3 target;
        [NonSerialized] bool pathSet;

        public Vector3 destination
        {
            get { return target; }
            set { SetDestination(value); }
        }

        public bool hasPath
        {
            get { return pathSet; }
        }

        public float remainingDistance
        {
            get { return pathSet ? Vector3.Distance(transform.position, target) : 0f; }
        }

        /// <summary>
        /// Always reports success, where the engine returns false when no path can be requested.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            pathSet = true;
            return true;
        }

        /// <summary>
        /// Clears the path, so hasPath turns false and remainingDistance gives 0; the engine's Stop
        /// only halts movement and keeps the path.
        /// </summary>
        public void Stop()
        {
            pathSet = false;
        }

        public void Resume()
        {
            pathSet = true;
        }

        void Update()
        {
            if (!pathSet)
            {
                return;
            }
            Vector3 to = target - transform.position;
            to.y = 0f;
            float distance = to.magnitude;
            if (distance <= stoppingDistance || distance < 1e-4f)
            {
                return;
            }
            Vector3 step = to / distance * Mathf.Min(speed * Time.deltaTime, distance - stoppingDistance);
            CharacterController controller = GetComponent<CharacterController>();
            if (controller != null)
            {
                controller.Move(step);
            }
            else
            {
                transform.position += step;
            }
            if (updateRotation)
            {
                // Snaps to face the movement direction at once and ignores angularSpeed, which the
                // engine uses to limit the turn rate.
                transform.rotation = Quaternion.LookRotation(to);
            }
        }
    }
}
