/*
 * Conditional task that succeeds while PersonIndividualManager.IsNormal returns true and fails
 * otherwise. It keeps no state of its own beyond the manager reference, which is resolved once in
 * OnAwake.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.Fight
{
    [TaskCategory("Original PersonIndividualManager")]
    [TaskDescription("[オリジナル] PersonIndividualManager「Normal」状態を取得します。")]
    public class IsNormal : Conditional
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        private PersonIndividualManager m_piMgr;

        public override void OnAwake()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            // The chosen object must have a PersonIndividualManager. Otherwise GetComponent yields
            // null, and OnUpdate would dereference it.
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// Normal取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            return m_piMgr.IsNormal() ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
