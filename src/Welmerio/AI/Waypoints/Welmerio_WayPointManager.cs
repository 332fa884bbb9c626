/*
 * Holds an inspector-editable list of waypoints; it adds no behaviour of its own.
 */
namespace Welmerio.AI.Waypoints
{
    using UnityEngine;
    using global::System.Collections.Generic;


    public class Welmerio_WayPointManager : MonoBehaviour
    {
        public List<Welmerio_WayPoint> WayPoints = new List<Welmerio_WayPoint>();
    }
}
