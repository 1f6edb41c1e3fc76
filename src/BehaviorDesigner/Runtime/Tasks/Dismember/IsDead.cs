/*
 * A conditional that succeeds once the target's DismemberManager has its isDead flag set, and
 * fails while it is still alive.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Ungamed.Dismember;

namespace BehaviorDesigner.Runtime.Tasks.Dismember
{
    #region メモ

    #endregion
    
    #region Task

    [TaskCategory("Original Dismember System")]
    [TaskDescription("[オリジナル] Dismember「死亡」を確認します。")]
    public class IsDead : Conditional
    {
        #region Field

        [Tooltip("Target object")]
        public SharedGameObject targetObject;

        private DismemberManager m_dismemMgr;

        #endregion

        #region Method

        public override void OnAwake()
        {
            // Cached in OnAwake from targetObject's current value; later changes to that shared
            // variable are not seen.
            m_dismemMgr = this.targetObject.Value.GetComponent<DismemberManager> ();
        }

        public override TaskStatus OnUpdate() {

            // Mirror of IsAlive, which returns the opposite status for the same flag.
            return m_dismemMgr.isDead ? TaskStatus.Success : TaskStatus.Failure;
        }
        
        #endregion
    }
    
    #endregion
}
