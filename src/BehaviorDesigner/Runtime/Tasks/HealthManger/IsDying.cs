/*
 * Conditional task that turns HealthManager.IsDying into Success or Failure on each update. The
 * component is looked up only once, in OnAwake, so a later swap of it on the object is not seen.
 */
using UnityEngine;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.HealthManger
{
    [TaskCategory("Original HealthManager")]
    [TaskDescription("[オリジナル] HealthManager「瀕死」状態を取得します。")]
    public class IsDying : Conditional
    {
        [Tooltip("ComponentがセットされているGameObject")]
        public SharedGameObject myObject;
        private HealthManager m_health;
        public override void OnAwake()
        {
            // ComponentがセットされているGameObjectがなければ、アクション対象のGameObjectのRootを対象とする
            if (myObject.Value == null)
            {
                // An empty myObject falls back to the root of the tree's own GameObject.
                myObject = GetDefaultGameObject(myObject.Value).transform.root.gameObject;
            }
            m_health = myObject.Value.GetComponent<HealthManager>();
        }

        /// <summary>
        /// 瀕死取得
        /// </summary>
        /// <returns>行動ツリーへのタスクの状態変化通知。</returns>
        public override TaskStatus OnUpdate()
        {
            return m_health.IsDying() ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
