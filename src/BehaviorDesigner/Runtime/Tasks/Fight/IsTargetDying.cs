/*
 * Conditional task that succeeds when PersonIndividualManager.GetIsTargetDying reports the
 * fighting opponent as dying. The manager is fetched in OnStart, so it is found again each time
 * the task starts, and then queried once per update.
 */
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.Fight
{
    [TaskCategory("Original Fight")]
    [TaskDescription("[オリジナル] Fight「喧嘩相手が瀕死」かを取得します。")]
    public class IsTargetDying : Conditional
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        private PersonIndividualManager m_piMgr;

        public override void OnStart()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                // Without an assigned owner, the root of the tree's own GameObject is used.
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// 「喧嘩相手が瀕死」か取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            return m_piMgr.GetIsTargetDying() ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
