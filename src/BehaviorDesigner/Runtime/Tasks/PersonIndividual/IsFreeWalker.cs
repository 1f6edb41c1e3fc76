/*
 * Conditional task that succeeds only when GetPurposeBehaviour returns
 * PurposeBehaviour.FreeWalker, and fails for every other purpose, FreeEvilWalker included. The
 * PersonIndividualManager is fetched once in OnAwake.
 */
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.PersonIndividual
{
    [TaskCategory("Original PersonIndividualManager")]
    [TaskDescription("[オリジナル] PersonIndividualManager「自由に歩き回るタイプ（ノーマル）」かを取得します。")]
    public class IsFreeWalker : Conditional
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        private PersonIndividualManager m_piMgr;

        public override void OnAwake()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                // With no owner assigned, the root of the tree's own GameObject supplies the
                // PersonIndividualManager.
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// 自由に歩き回るタイプ（ノーマル）取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            // The purpose is compared on each update, so a change made at runtime is reflected on
            // the next tick.
            return m_piMgr.GetPurposeBehaviour() == PersonIndividualManager.PurposeBehaviour.FreeWalker ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
