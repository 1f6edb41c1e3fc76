/*
 * Takes over updating a list of Final IK components. It disables each component's own update, then
 * steps every solver by hand in array order on each tick, so a solver runs on the pose left by the
 * ones before it.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using RootMotion.FinalIK;

namespace BehaviorDesigner.Runtime.Tasks.FinalIK
{
    [TaskCategory("Final IK")]
    [TaskDescription("Controls the updating order of IK components")]
    [TaskIcon("FinalIKIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=153")]
    public class IKExecutionOrder : Action
    {
        [Tooltip("Update order of the IK components")]
        public IK[] IKComponents = new IK[0];
        
        public override void OnReset()
        {
            IKComponents = new IK[0];
        }
        
        public override void OnStart()
        {
            // Disable the IK components
            foreach (IK c in IKComponents)
            {
                // Once disabled, the components no longer update themselves, so their solvers
                // advance only through Action below.
                c.Disable();
            }
        }
        
        public override TaskStatus OnUpdate()
        {
            // Called on every tick the task runs. With an empty array nothing is updated and the
            // task still succeeds.
            Action();
            return TaskStatus.Success;
        }

        private void Action()
        {
            // Execute the components in the specified order
            foreach (IK c in IKComponents)
            {
                c.GetIKSolver().Update();
            }
        }
    }
}
