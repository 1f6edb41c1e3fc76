/*
 * Behavior tree action that writes the opponent from PersonIndividualManager.GetFightingTarget
 * into a shared variable for later tasks. The manager is looked up at each task start, and the
 * opponent is read on each update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.Fight
{
    [TaskCategory("Original Fight")]
    [TaskDescription("[オリジナル] Fight「喧嘩相手」を取得します。")]
    public class GetTarget : Action
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        [Tooltip("Fight対象となるGameObject")]
        public SharedGameObject returnTarget;
        private PersonIndividualManager m_piMgr;

        public override void OnStart()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
           // The resolved object must carry a PersonIndividualManager, because OnUpdate calls into
           // it without a null check.
           m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// Fight対象のGameObject取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            returnTarget.Value = m_piMgr.GetFightingTarget();

            // A null opponent gives Failure, after the shared variable has already been
            // overwritten with null.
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
