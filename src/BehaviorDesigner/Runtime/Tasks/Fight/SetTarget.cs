/*
 * Behavior tree action that passes a GameObject from a shared variable to
 * PersonIndividualManager.SetFightingTarget, making it the fighting opponent that GetTarget reads
 * back later. The manager is resolved at each task start.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.Fight
{
    [TaskCategory("Original Fight")]
    [TaskDescription("[オリジナル] Fight「喧嘩相手」を設定します。")]
    public class SetTarget : Action
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        [Tooltip("Fight対象となるGameObject")]
        public SharedGameObject setTarget;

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
        /// 喧嘩相手
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            m_piMgr.SetFightingTarget(setTarget.Value);

            // Success is judged by reading the opponent back from the manager, not by checking the
            // input. The result therefore reflects whatever the manager holds after the call.
            if (m_piMgr.GetFightingTarget() != null)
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
