/*
 * Conditional task that reports the isLookingOtherFighting flag of a PersonIndividualManager as
 * Success when set and Failure when clear. The manager is resolved once in OnAwake, and the flag
 * is read on each update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.PersonIndividual
{
    [TaskCategory("Original PersonIndividualManager")]
    [TaskDescription("[オリジナル] PersonIndividualManager「他人の喧嘩を見ている」状態かを取得します。")]
    public class IsOtherFighting : Conditional
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        private PersonIndividualManager m_piMgr;

        public override void OnAwake()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                // Falls back to the root of the object running the tree when myObject has no
                // value.
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// 他人の喧嘩を見ているか取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            return m_piMgr.isLookingOtherFighting ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
