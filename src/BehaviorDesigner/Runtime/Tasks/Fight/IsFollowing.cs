/*
 * Conditional task that maps the isFollowing flag of a PersonIndividualManager to Success or
 * Failure. The manager is fetched once in OnAwake, but the flag is read fresh on every update, so
 * changes made elsewhere show up at once.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.Fight
{
    [TaskCategory("Original PersonIndividualManager")]
    [TaskDescription("[オリジナル] PersonIndividualManager「フォロー中」状態を取得します。")]
    public class IsFollowing : Conditional
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        private PersonIndividualManager m_piMgr;

        public override void OnAwake()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                // Falls back to the root of the tree's own object when no owner is assigned.
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// フォロー中取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            return m_piMgr.isFollowing ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
