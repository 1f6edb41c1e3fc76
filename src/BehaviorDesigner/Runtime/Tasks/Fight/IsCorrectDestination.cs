/*
 * Conditional task that succeeds when the PersonIndividualManager reports that its destination
 * needs an exact position, and fails otherwise. The manager is resolved once in OnAwake, so it
 * stays fixed for the life of the tree.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.Fight
{
    [TaskCategory("Original PersonIndividualManager")]
    [TaskDescription("[オリジナル] PersonIndividualManager「正確な位置を必要とする目的地」かを取得します。")]
    public class IsCorrectDestination : Conditional
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        private PersonIndividualManager m_piMgr;

        public override void OnAwake()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                // With no object assigned, the root of the tree's own GameObject is used as the
                // component owner.
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// 正確な位置を必要とする目的地か取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            return m_piMgr.IsDestinationCorrectPosition() ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
