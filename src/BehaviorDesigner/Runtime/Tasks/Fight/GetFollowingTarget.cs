/*
 * Reads the manager's followingTarget into returnTarget. When myObject is empty, the manager is
 * resolved from the root of the tree's own GameObject.
 */
using UnityEngine;
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.Fight
{
    [TaskCategory("Original PersonIndividualManager")]
    [TaskDescription("[オリジナル] PersonIndividualManager「フォロー中の相手」を取得します。")]
    public class GetFollowingTarget : Action
    {
        #region Field
        
        [Tooltip("ComponentがセットされているGameObject")]
		public SharedGameObject myObject;
		
		[Tooltip("話し相手のGameObject")]
		public SharedGameObject returnTarget;
        
        private PersonIndividualManager m_piMgr;

        #endregion
		
        #region Method
		
		public override void OnStart()
		{
        	if(myObject.Value == null)
			{
	            myObject = this.GetDefaultGameObject(myObject.Value).transform.root.gameObject;
			}
        	// The lookup is repeated on every OnStart.
        	m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
		}
		
        public override TaskStatus OnUpdate() {
        	returnTarget.Value = m_piMgr.followingTarget;
        	// Failure when nothing is being followed. returnTarget is still overwritten with null
        	// in that case, so a previous target does not linger in it.
        	return returnTarget.Value != null ? TaskStatus.Success : TaskStatus.Failure;
        }
        #endregion
    }

}
