/*
 * Conditional task that checks whether a PersonIndividualManager's personality field equals
 * Personality.Cowardice. It succeeds on a match and fails for any other value.
 */
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.PersonIndividual
{
    [TaskCategory("Original PersonIndividualManager")]
    [TaskDescription("[オリジナル] PersonIndividualManager「怖がりな性格」かを取得します。")]
    public class IsCowardice : Conditional
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        private PersonIndividualManager m_piMgr;

        public override void OnAwake()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                // Falls back to the root of the tree's own GameObject.
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            // The manager is resolved once at awake. The personality itself is compared fresh on
            // each update, so a change to it is picked up.
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// 怖がりな性格取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            return m_piMgr.personality == PersonIndividualManager.Personality.Cowardice ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
