/*
 * Conditional task that succeeds only when GetPurposeBehaviour returns
 * PurposeBehaviour.FreeEvilWalker. Every other purpose, FreeWalker included, gives Failure. The
 * PersonIndividualManager is resolved once in OnAwake.
 */
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.PersonIndividual
{
    [TaskCategory("Original PersonIndividualManager")]
    [TaskDescription("[オリジナル] PersonIndividualManager「自由に歩き回るタイプ（悪者）」かを取得します。")]
    public class IsFreeEvilWalker : Conditional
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
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// 自由に歩き回るタイプ（悪者）取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            // The purpose is fetched through the manager's getter on each update, so the result
            // follows changes to it while the tree runs.
            return m_piMgr.GetPurposeBehaviour() == PersonIndividualManager.PurposeBehaviour.FreeEvilWalker ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
