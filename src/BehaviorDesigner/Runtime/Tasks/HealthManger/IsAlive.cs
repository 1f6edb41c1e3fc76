/*
 * Conditional task that succeeds while HealthManager.IsAlive returns true and fails otherwise. The
 * HealthManager is resolved once in OnAwake, from the assigned object or, if none is set, from the
 * root of the object the tree runs on.
 */
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.HealthManger
{
    [TaskCategory("Original HealthManager")]
    [TaskDescription("[オリジナル] HealthManager「生存」状態を取得します。")]
    public class IsAlive : Conditional
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        private HealthManager m_health;
        public override void OnAwake()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            // If that object has no HealthManager, this field stays null and OnUpdate would throw.
            m_health = myObject.Value.GetComponent<HealthManager>();
        }

        /// <summary>
        /// 生存取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            return m_health.IsAlive() ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
