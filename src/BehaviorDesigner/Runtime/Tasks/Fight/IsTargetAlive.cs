/*
 * Conditional task that succeeds while the fighting opponent tracked by a PersonIndividualManager
 * is alive, and logs the result on each update. It resolves the manager in OnStart, so the lookup
 * runs each time the task begins.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.Fight
{
    [TaskCategory("Original Fight")]
    [TaskDescription("[オリジナル] Fight「喧嘩相手が生きているか」を取得します。")]
    public class IsTargetAlive : Conditional
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        private PersonIndividualManager m_piMgr;

        public override void OnStart()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

        /// <summary>
        /// 「喧嘩相手が生きているか」取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            // By this point myObject.Value is set, so GetDefaultGameObject returns it and the log
            // names its root. The alive check runs here and again on the next line.
            Debug.Log( GetDefaultGameObject(myObject.Value).transform.root.name + "  GetIsTargetAlive => " + m_piMgr.GetIsTargetAlive() );
            return m_piMgr.GetIsTargetAlive() ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
