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
        /// Both managers are resolved once at awake, so the target must already be assigned before
        /// the tree starts.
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
            // The target's manager is read only when a target object is present at awake time.
            if (targetObject.Value != null)
            {
                m_targetPiMgr = targetObject.Value.GetComponent<PersonIndividualManager>();
            }
        }

        /// <summary>
        /// 仲間でない取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            // Any difference in mateGroup means not a mate; equal groups give Failure.
            return m_piMgr.mateGroup != m_targetPiMgr.mateGroup ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
