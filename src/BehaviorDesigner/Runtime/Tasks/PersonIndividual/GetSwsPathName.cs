/*
 * Behavior tree action that copies the swsPathName string of a PersonIndividualManager into a
 * shared string for later tasks. The manager is looked up at each task start, and the name is read
 * on each update.
 */
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.PersonIndividual
{
    [TaskCategory("Original PersonIndividual")]
    [TaskDescription("[オリジナル] PersonIndividual「SWS用のPath名」を取得します。")]
    public class GetSwsPathName : Action
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        [Tooltip("SWS用のPath名")]
        public SharedString returnPathName;
        private PersonIndividualManager m_piMgr;
        public override void OnStart()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                // Without an assigned owner, the root of the tree's own object is used.
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// SWS用のPath名取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            // SWS用のPath名
            returnPathName.Value = m_piMgr.swsPathName;

            // Only null is treated as missing. Any non-null string gives Success.
            if (returnPathName.Value != null)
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
