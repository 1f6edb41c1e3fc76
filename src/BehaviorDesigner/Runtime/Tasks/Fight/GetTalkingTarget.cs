/*
 * Behavior tree action that copies the talking partner held by a PersonIndividualManager into a
 * shared variable. OnStart looks up the manager each time the task starts. OnUpdate then reads the
 * partner and succeeds only when one is set.
 */
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.Fight
{
    [TaskCategory("Original PersonIndividualManager")]
    [TaskDescription("[オリジナル] PersonIndividualManager「話し相手」を取得します。")]
    public class GetTalkingTarget : Action
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        [Tooltip("話し相手のGameObject")]
        public SharedGameObject returnTarget;
        private PersonIndividualManager m_piMgr;

        public override void OnStart()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                // When myObject is unset, the root of the object the tree runs on is used. Storing
                // that root means later starts skip this lookup.
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// 話し相手のGameObject取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            // 話し相手取得
            returnTarget.Value = m_piMgr.talkingTarget;

            if (returnTarget.Value != null)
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
