/*
 * Copies the manager's destination GameObject into returnDestination, so movement tasks later in
 * the tree can use it.
 */
using UnityEngine;
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.PersonIndividual
{
    [TaskCategory("Original PersonIndividual")]
    [TaskDescription("[オリジナル] PersonIndividual「目的地」を取得します。")]
    public class GetDestination : Action
    {
        #region Field
        
        [Tooltip("ComponentがセットされているGameObject")]
		public SharedGameObject myObject;

        [Tooltip("目的地となるGameObject")]
        public SharedGameObject returnDestination;
        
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
			returnDestination.Value = m_piMgr.GetDestination ();
			
			// Failure when the manager has no destination. returnDestination is still set to null
			// then, so an older destination is not kept.
			return returnDestination.Value != null ? TaskStatus.Success : TaskStatus.Failure;
        }
        #endregion
    }

}
