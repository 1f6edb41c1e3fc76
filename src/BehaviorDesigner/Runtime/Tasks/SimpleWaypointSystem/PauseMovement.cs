/*
 * Behavior tree action that pauses a Simple Waypoint System mover. It uses a splineMove on the
 * walker if present and a navMove otherwise, and fails when neither exists.
 */
using UnityEngine;
using SWS;

namespace BehaviorDesigner.Runtime.Tasks.SimpleWaypointSystem
{
    [TaskCategory("Simple Waypoint System")]
    [TaskDescription("Pauses movement of a walker object.")]
    [TaskIcon("SimpleWaypointSystemIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=59")]
    public class PauseMovement : Action
    {
        [Tooltip("Walker object")]
        public SharedGameObject walkerObject;

        private splineMove splineMove;
        private navMove navMove;

        public override void OnAwake()
        {
            // With no walker assigned, the task's own GameObject is searched.
            var walker = walkerObject.Value == null ? this.gameObject : walkerObject.Value;
            splineMove = walker.GetComponent<splineMove>();
            if (splineMove != null) { return; }
            navMove = walker.GetComponent<navMove>();
        }

        public override TaskStatus OnUpdate()
        {
            if (splineMove != null)
            { 
                // Both mover types receive the same Pause(0f) call, and the task returns Success
                // in the same tick.
                splineMove.Pause(0f);
                return TaskStatus.Success;
            }
            if (navMove != null)
            { 
                navMove.Pause(0f);
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }

        public override void OnReset()
        {
            // Clears the walker, so the task's own GameObject is used again.
            walkerObject = null;
        }
    }
}
