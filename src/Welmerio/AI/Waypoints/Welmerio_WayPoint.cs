/*
 * Marks a scene point: it caches its own Transform in Awake and copies that transform's world
 * position into position each frame they differ. It draws a cyan gizmo sphere, or a larger blue
 * one while selected.
 */
namespace Welmerio.AI.Waypoints
{
    using UnityEngine;

    public class Welmerio_WayPoint : MonoBehaviour
    {
        [HideInInspector]
        public Transform current;

        [HideInInspector]
        public Vector3 position;

        void Awake()
        {
            current = transform;
        }

        void Update()
        {
            // position only refreshes here, so it can trail a moved transform by one frame.
            if (position != current.position)
            {
                position = current.position;
            }
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawSphere(transform.position, 0.2f);
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(transform.position, 0.3f);
        }
    }
}
