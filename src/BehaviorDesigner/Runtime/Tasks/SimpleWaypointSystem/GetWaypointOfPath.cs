/*
 * Behavior tree action that looks up one waypoint GameObject of a path and writes it to a shared
 * variable. An index past the end is clamped first. Bezier paths read from their bPoints array
 * instead of the plain waypoint array. It returns Success whenever it completes.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using SWS;

namespace BehaviorDesigner.Runtime.Tasks.SimpleWaypointSystem
{
    [TaskCategory("Simple Waypoint System")]
    [TaskDescription("Gets the desired waypoint of a bezier path.")]
    [TaskIcon("SimpleWaypointSystemIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=59")]
    public class GetWaypointOfPath : Action
    {
        [Tooltip("Path manager component")]
        public SharedObject pathObject;
        [Tooltip("Waypoint index")]
        public SharedInt wpIndex;
        [Tooltip("Waypoint gameobject")]
        public SharedGameObject waypoint;
        
        public override TaskStatus OnUpdate()
        {
            // pathObject must hold a PathManager, because the as cast yields null for anything
            // else.
            var path = pathObject.Value as PathManager;
            // A too-large index is clamped to the last waypoint and written back, so the shared
            // index itself changes. For example, with 5 waypoints an index of 7 becomes 4.
            if (wpIndex.Value > path.waypoints.Length - 1) {
                wpIndex.Value = path.waypoints.Length - 1;
            }
            
            if (path is BezierPathManager)
            {
                waypoint.Value = (path as BezierPathManager).bPoints[wpIndex.Value].wp.gameObject;
            }
            else
            {
                waypoint.Value = path.waypoints[wpIndex.Value].gameObject;
            }

            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            pathObject = null;
            wpIndex = 0;
            waypoint = null;
        }
    }
}
