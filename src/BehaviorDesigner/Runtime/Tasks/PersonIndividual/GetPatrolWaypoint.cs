/*
 * Behavior tree action that fetches the patrol waypoint list from
 * PersonIndividualManager.GetPatrolWaypoints and stores it in a shared list variable. The manager
 * is resolved in OnStart each time the task begins, and the list is read on each update.
 */
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.PersonIndividual
{
    [TaskCategory("Original PersonIndividual")]
    [TaskDescription("[オリジナル] PersonIndividual「パトロール用のWaypoint」を取得します。")]
    public class GetPatrolWaypoint : Action
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        [Tooltip("パトロール用のWaypointとなるGameObject")]
        public SharedGameObjectList returnPatrolWaypoints;
        private PersonIndividualManager m_piMgr;
        public override void OnStart()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// パトロール用のWaypoint取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            // パトロール用のWaypoint
            returnPatrolWaypoints.Value = m_piMgr.GetPatrolWaypoints();

            // Only a null list fails. An empty list still returns Success, so later tasks that
            // index into it must check its count.
            if (returnPatrolWaypoints.Value != null)
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }
}
