/*
 * Asks the resolved PersonIndividualManager for its attack motion and stores the string in
 * returnAnimatorTrigger for later tasks.
 */
using UnityEngine;
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.PersonIndividual
{
    [TaskCategory("Original PersonIndividual")]
    [TaskDescription("[オリジナル] PersonIndividual「攻撃モーション」を取得します。")]
    public class GetAttackMotion : Action
    {
        #region Field
        
        [Tooltip("ComponentがセットされているGameObject")]
		public SharedGameObject myObject;

        [Tooltip("攻撃モーション用のAnimatorTrigger")]
        public SharedString returnAnimatorTrigger;
        
        private PersonIndividualManager m_piMgr;

        #endregion
		
        #region Method

		public override void OnStart()
		{
        	if(myObject.Value == null)
			{
	            // When myObject is empty, the root of the tree's own GameObject is used, and
	            // myObject is replaced by a variable holding that root.
	            myObject = this.GetDefaultGameObject(myObject.Value).transform.root.gameObject;
			}
        	// Looked up again on every OnStart.
        	m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
		}
		
        public override TaskStatus OnUpdate() {
			returnAnimatorTrigger.Value = m_piMgr.GetAttackMotion ();
			
			// Only null leads to Failure; any non-null string succeeds. The shared value is
			// overwritten in both cases.
			return returnAnimatorTrigger.Value != null ? TaskStatus.Success : TaskStatus.Failure;
        }
        #endregion
    }

}
