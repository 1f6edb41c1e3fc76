using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.PersonIndividual
{
    /// <summary>
    /// Conditional that succeeds when this character and the target belong to different mate
    /// groups.
    /// </summary>
    [TaskCategory("Original PersonIndividualManager")]
    [TaskDescription("[オリジナル] PersonIndividualManager「仲間でない」かを取得します。")]
    public class IsNotMate : Conditional
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        [Tooltip("相手側のComponentがセットされているGameObject")]
        public SharedGameObject targetObject;
        private PersonIndividualManager m_piMgr;
        private PersonIndividualManager m_targetPiMgr;

        /// <summary>
        /// The own manager is resolved once at awake; the target's is read at each update.
        /// </summary>
        public override void OnAwake()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                // The own side defaults to the root of the owning object.
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// 仲間でない取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            // The target is read on each update, so one set or changed by another task counts.
            m_targetPiMgr = targetObject.Value.GetComponent<PersonIndividualManager>();
            // Any difference in mateGroup means not a mate; equal groups give Failure.
            return m_piMgr.mateGroup != m_targetPiMgr.mateGroup ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
