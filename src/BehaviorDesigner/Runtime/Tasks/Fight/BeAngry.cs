/*
 * Three actions that change or reset the fight-related state of a PersonIndividualManager. Each
 * takes the manager from myObject or, when that is empty, from the root of the GameObject running
 * the tree. BeAngry and BeCalmdown request a mood change in OnStart, then report in OnUpdate
 * whether the manager actually reached that mood. ClearTarget drops the current fighting target
 * and fails only when no manager was found.
 */
using UnityEngine;
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using MyAsset;

namespace BehaviorDesigner.Runtime.Tasks.Fight
{
    [TaskCategory("Original PersonIndividualManager")]
    [TaskDescription("[オリジナル] PersonIndividualManager「Angry」状態にします。")]
    public class BeAngry : Action
    {
        #region Field
        
        [Tooltip("ComponentがセットされているGameObject")]
		public SharedGameObject myObject;
        
        private PersonIndividualManager m_piMgr;

        #endregion
		
        #region Method
		
		public override void OnAwake()
        {
        	if(myObject.Value == null)
			{
	            // GetDefaultGameObject falls back to the task's own GameObject for a null value,
	            // and the manager is then looked for on the root of that hierarchy. The field is
	            // replaced by a new variable holding the root object.
	            myObject = this.GetDefaultGameObject(myObject.Value).transform.root.gameObject;
			}
        	m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

		public override void OnStart()
		{
            // Runs once per task start. OnUpdate only checks the result and does not request the
            // change again.
            m_piMgr.BeAngry ();
		}
		
        public override TaskStatus OnUpdate() {

			// Failure means the manager did not end up angry after the request.
			return m_piMgr.IsAngry () ? TaskStatus.Success : TaskStatus.Failure;
        }
        #endregion
    }

    [TaskCategory("Original PersonIndividualManager")]
    [TaskDescription("[オリジナル] PersonIndividualManager「Normal」状態にします。")]
    public class BeCalmdown : Action
    {
        #region Field
        
        [Tooltip("ComponentがセットされているGameObject")]
		public SharedGameObject myObject;
        
        private PersonIndividualManager m_piMgr;

        #endregion
		
        #region Method
		
		public override void OnAwake()
        {
        	if(myObject.Value == null)
			{
	            myObject = this.GetDefaultGameObject(myObject.Value).transform.root.gameObject;
			}
        	m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
        }

		public override void OnStart()
		{
            // Same pattern as BeAngry: the change is requested once, and OnUpdate checks for the
            // Normal state.
            m_piMgr.BeCalmdown ();
		}
		
        public override TaskStatus OnUpdate() {

			return m_piMgr.IsNormal () ? TaskStatus.Success : TaskStatus.Failure;
        }
        #endregion
    }

    [TaskCategory("Original Fight")]
    [TaskDescription("[オリジナル] Fight「喧嘩相手」をクリアします。")]
    public class ClearTarget : Action
    {
        #region Field
        
        [Tooltip("ComponentがセットされているGameObject")]
		public SharedGameObject myObject;
        
        private PersonIndividualManager m_piMgr;

        #endregion
		
        #region Method

		/// <summary>
		/// Unlike the two mood tasks, the lookup happens in OnStart, so it is repeated every time
		/// the task starts.
		/// </summary>
		public override void OnStart()
		{
        	if(myObject.Value == null)
			{
	            myObject = this.GetDefaultGameObject(myObject.Value).transform.root.gameObject;
			}
        	m_piMgr = myObject.Value.GetComponent<PersonIndividualManager>();
		}
		
        public override TaskStatus OnUpdate() {

			// A missing component ends in Failure, and no target is cleared.
			if (m_piMgr != null)
			{
				m_piMgr.ClearFightingTarget();
				return TaskStatus.Success;
			}
			return TaskStatus.Failure;
        }
        #endregion
    }

}
