/*
 * Behavior tree action that copies the lookingOtherFightingTarget field of a
 * PersonIndividualManager into a shared variable for later tasks. It succeeds only when that field
 * holds an object. The manager is resolved once in OnAwake, while the field is read on every
 * update.
 */
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.PersonIndividual
{
    [TaskCategory("Original PersonIndividualManager")]
    [TaskDescription("[オリジナル] PersonIndividualManager「他人の喧嘩相手」を取得します。")]
    public class GetOtherFightingTarget : Action
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        [Tooltip("他人の喧嘩相手GameObject")]
        public SharedGameObject returnGameObject;
        private PersonIndividualManager m_piMgr;
        public override void OnAwake()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }
        /// <summary>
        /// 他人の喧嘩相手取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            // 喧嘩情報
            returnGameObject.Value = m_piMgr.lookingOtherFightingTarget;

            // A null field fails the task, and the shared variable has already been overwritten
            // with null.
            if (returnGameObject.Value != null)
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
