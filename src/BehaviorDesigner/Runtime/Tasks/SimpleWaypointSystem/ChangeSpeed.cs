/*
 * Behavior tree action that sets the speed of a Simple Waypoint System mover. OnAwake finds a
 * splineMove, or failing that a navMove, on the walker. OnUpdate passes the shared speed to
 * whichever was found and fails when there is neither.
 */
using UnityEngine;
using SWS;

namespace BehaviorDesigner.Runtime.Tasks.SimpleWaypointSystem
{
    [TaskCategory("Simple Waypoint System")]
    [TaskDescription("Changes speed of a walker object.")]
    [TaskIcon("SimpleWaypointSystemIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=59")]
    public class ChangeSpeed : Action
    {
        [Tooltip("Walker object")]
        public SharedGameObject walkerObject;
        [Tooltip("Speed value")]
        public SharedFloat speed;

        private splineMove splineMove;
        private navMove navMove;

        public override void OnAwake()
        {
            // With no walker assigned, the task's own GameObject is searched.
            var walker = walkerObject.Value == null ? this.gameObject : walkerObject.Value;
            splineMove = walker.GetComponent<splineMove>();
            // A splineMove takes priority, so navMove is looked up and used only when no
            // splineMove exists.
            if (splineMove != null) { return; }
            navMove = walker.GetComponent<navMove>();
        }

        public override TaskStatus OnUpdate()
        {
            if (splineMove != null)
            { 
                splineMove.ChangeSpeed(speed.Value);
                return TaskStatus.Success;
            }
            if (navMove != null)
            { 
                navMove.ChangeSpeed(speed.Value);
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }

        public override void OnReset()
        {
            walkerObject = null;
            // Restores the defaults: no walker, so the task's own object is used, and a speed of
            // 0.
            speed = 0;
        }
    }
}
