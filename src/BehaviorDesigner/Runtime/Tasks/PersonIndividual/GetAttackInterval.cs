/*
 * Reads the manager's attack interval into returnAttackInterval. The manager comes from myObject,
 * or from the root of the tree's own GameObject when myObject is empty.
 */
using UnityEngine;
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.PersonIndividual
{
    [TaskCategory("Original PersonIndividual")]
    [TaskDescription("[オリジナル] PersonIndividual「攻撃の間隔」を取得します。")]
    public class GetAttackInterval : Action
    {
        #region Field
        
        [Tooltip("ComponentがセットされているGameObject")]
		public SharedGameObject myObject;

        [Tooltip("攻撃の間隔")]
        public SharedFloat returnAttackInterval;
        
        private PersonIndividualManager m_piMgr;

        #endregion
		
        #region Method

		public override void OnStart()
		{
        	if(myObject.Value == null)
			{
	            myObject = this.GetDefaultGameObject(myObject.Value).transform.root.gameObject;
			}
        	// Looked up again on every OnStart.
        	m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
		}
		
        public override TaskStatus OnUpdate() {
			returnAttackInterval.Value = m_piMgr.GetAttackInterval ();
			
			// The interval must be strictly positive. For example, 1.5 succeeds while 0 or -1
			// fails, and the value is stored in returnAttackInterval either way.
			return 0f < returnAttackInterval.Value ? TaskStatus.Success : TaskStatus.Failure;
        }
        #endregion
    }

}
