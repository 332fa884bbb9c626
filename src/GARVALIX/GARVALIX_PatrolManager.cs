/*
 * Holds an ordered loop of waypoint transforms for patrolling: it looks up a waypoint's position,
 * finds the waypoint nearest a point, and steps to the next index, wrapping from the last back to
 * the first. In the editor, when the object is selected, it draws the loop as red lines with a
 * sphere at each waypoint.
 */
using UnityEngine;
 
namespace GARVALIX
{
    public class GARVALIX_PatrolManager : MonoBehaviour
    {
        public Transform[] Waypoints;
		
        public Vector3 GetPointPosition(int index)
        {
            // Any index outside the array gives Vector3.zero.
            if (index > -1 && Waypoints.Length > 0 && index < Waypoints.Length)
            {
                return Waypoints [index].position;
            }
            return Vector3.zero;
        }
		
        public int NearestPoint(Vector3 aiPos)
        {
            // Needs at least one waypoint, since Waypoints[0] is read first; the strict less-than
            // keeps the lowest index when distances are equal.
            float min = Vector3.Distance(aiPos, Waypoints [0].position);
            float dis;
            int index = 0;
            for (int i = 1; i < Waypoints.Length; i++)
            {
                dis = Vector3.Distance(aiPos, Waypoints [i].position);
                if (dis < min)
                {
                    min = dis;
                    index = i;
                }
            }
            return index;
        }
		
        public int NextPoint(int oldIndex)
        {
            // Wraps around: with 4 waypoints, 3 gives 0 and 1 gives 2.
            if (oldIndex == Waypoints.Length - 1)
                return 0;
            return oldIndex + 1;
        }
		
        void OnDrawGizmosSelected()
        {
            if (Waypoints == null)
                return;
            Gizmos.color = Color.red;
            for (int i = 0; i < Waypoints.Length; i++)
            {
                // The last waypoint links back to the first, closing the loop.
                if (i == Waypoints.Length - 1)
                {
                    if (Waypoints [i] != null)
                        Gizmos.DrawLine(Waypoints [i].position, Waypoints [0].position);
                }
                else
                {
                    if (Waypoints [i] != null)
                        Gizmos.DrawLine(Waypoints [i].position, Waypoints [i + 1].position);
                }
                Gizmos.DrawSphere(Waypoints[i].position,0.5f);
            }
        }
    }
}
