/*
 * A conditional that succeeds while the target's DismemberManager is not flagged dead, so it can
 * guard branches that should run only while alive.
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
    [TaskDescription("[オリジナル] Dismember「生存状態」を確認します。")]
    public class IsAlive : Conditional
    {
        #region Field

        [Tooltip("Target object")]
        public SharedGameObject targetObject;

        private DismemberManager m_dismemMgr;

        #endregion
        
        #region Method
        
        public override void OnAwake()
        {
            // Looked up once at tree startup; the target cannot be switched afterwards.
            m_dismemMgr = this.targetObject.Value.GetComponent<DismemberManager> ();
        }
        
        public override TaskStatus OnUpdate() {

            // Inverse of IsDead: Failure once isDead is true, Success otherwise.
            return m_dismemMgr.isDead ? TaskStatus.Failure : TaskStatus.Success;
        }

        #endregion
    }
    #endregion
}
