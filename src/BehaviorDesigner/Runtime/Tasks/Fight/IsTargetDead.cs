/*
 * Conditional task that inverts IsTargetAlive. It asks the same
 * PersonIndividualManager.GetIsTargetAlive and returns Success when the answer is false. The
 * manager is looked up at each task start.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.Fight
{
    [TaskCategory("Original Fight")]
    [TaskDescription("[オリジナル] Fight「喧嘩相手が死んでいるか」を取得します。")]
    public class IsTargetDead : Conditional
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        private PersonIndividualManager m_piMgr;

        public override void OnStart()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            // The manager must exist on the resolved object, because OnUpdate calls into it
            // without a check.
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// 「喧嘩相手が死んでいるか」取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            return m_piMgr.GetIsTargetAlive() ? TaskStatus.Failure : TaskStatus.Success;
        }
    }
}
