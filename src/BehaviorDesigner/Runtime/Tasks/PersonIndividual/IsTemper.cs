/*
 * Conditional task that succeeds when PersonIndividualManager.IsTemper returns true and fails
 * otherwise. The manager is resolved once in OnAwake, from the assigned object or else from the
 * root of the tree's object.
 */
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.PersonIndividual
{
    [TaskCategory("Original PersonIndividualManager")]
    [TaskDescription("[オリジナル] PersonIndividualManager「短気な性格」かを取得します。")]
    public class IsTemper : Conditional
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
            // That object needs a PersonIndividualManager, because OnUpdate calls into it without
            // a null check.
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// 短気な性格取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            return m_piMgr.IsTemper() ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
