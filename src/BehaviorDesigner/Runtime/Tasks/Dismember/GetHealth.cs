/*
 * Copies the health value from a target's DismemberManager into a shared float, so later tasks in
 * the behavior tree can read or compare it.
 */
using UnityEngine;
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Ungamed.Dismember;

namespace BehaviorDesigner.Runtime.Tasks.Dismember
{
    #region メモ

    #endregion
    
    #region Task

    [TaskCategory("Original Dismember System")]
    [TaskDescription("[オリジナル] Dismember「Health」を取得します。")]
    public class GetHealth : Action
    {
        #region Field

        [Tooltip("Target object")]
        public SharedGameObject targetObject;

        [Tooltip("Health")]
        public SharedFloat health;

        /// <summary>
        /// Cached once in OnAwake from targetObject's current value, so the target must already
        /// hold a DismemberManager when the tree starts. Later changes to the shared variable are
        /// not picked up.
        /// </summary>
        private DismemberManager m_dismemMgr;

        #endregion
        
        #region Method
        
        public override void OnAwake()
        {
            m_dismemMgr = this.targetObject.Value.GetComponent<DismemberManager> ();
        }
        
        public override TaskStatus OnUpdate() {

            health.Value = m_dismemMgr.GetHealth ();
            
            // Always succeeds; the health value itself is not checked here.
            return TaskStatus.Success;
        }

        #endregion
    }
    
    #endregion
}
