/*
 * Four Final IK interaction tasks built on InteractionAction. Each overrides Action, which
 * receives an InteractionSystem and applies one operation to every effector type listed in
 * effectorTypes. Pause, resume and stop only name the effectors. StartInteraction also needs an
 * InteractionObject, taken from interactionObject or from the task's own GameObject, and an
 * interrupt flag. With an empty effectorTypes list, each task does nothing.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using RootMotion.FinalIK;

namespace BehaviorDesigner.Runtime.Tasks.FinalIK
{
    [TaskCategory("Final IK")]
    [TaskDescription("Pauses an interaction with the InteractionSystem")]
    [TaskIcon("FinalIKIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=153")]
    public class PauseInteraction : InteractionAction
    {
        protected override void Action(InteractionSystem sys)
        {
            foreach (var effectorType in effectorTypes) {
                // Each effector is handled separately, so listing two effector types pauses both
                // of their interactions.
                sys.PauseInteraction(effectorType);
            }
        }
    }
    
    [TaskCategory("Final IK")]
    [TaskDescription("Resumes a paused interaction with the InteractionSystem")]
    [TaskIcon("FinalIKIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=153")]
    public class ResumeInteraction : InteractionAction
    {
        protected override void Action(InteractionSystem sys)
        {
            foreach (var effectorType in effectorTypes) {
                // Resumes whatever is paused on each listed effector.
                sys.ResumeInteraction(effectorType);
            }
        }
    }
    
    [TaskCategory("Final IK")]
    [TaskDescription("Starts an interaction with the InteractionSystem")]
    [TaskIcon("FinalIKIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=153")]
    [RequiredComponent(typeof(InteractionObject))]
    public class StartInteraction : InteractionAction
    {
        [Tooltip("The character with the InteractionSystem component")]
        [RequiredField]
        public SharedGameObject interactionObject;
        [Tooltip("Can this interaction interrupt an ongoing interaction?")]
        public SharedBool interrupt;
        
        public override void OnReset()
        {
            // The base reset runs first so inherited settings are cleared too, then this task's
            // own fields are reset.
            base.OnReset();
            interactionObject = null;
            interrupt = false;
        }
        
        protected override void Action(InteractionSystem sys)
        {
            // A null interactionObject value falls back to the task's own GameObject; only a null
            // result skips the start silently.
            GameObject targetGameObject = GetDefaultGameObject(interactionObject.Value);
            if (targetGameObject == null) {
                return;
            }
            var component = targetGameObject.GetComponent<InteractionObject>();
            // Without the component, the start is skipped with a warning instead of passing null
            // to the system.
            if (component == null) {
                Debug.LogWarning("No InteractionObject component found on " + targetGameObject.name);
                return;
            }
            
            foreach (var effectorType in effectorTypes) {
                // The same InteractionObject and interrupt value are used for every listed
                // effector.
                sys.StartInteraction(effectorType, component, interrupt.Value);
            }
        }
    }
    
    [TaskCategory("Final IK")]
    [TaskDescription("Stops an interaction with the InteractionSystem")]
    [TaskIcon("FinalIKIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=153")]
    public class StopInteraction : InteractionAction
    {
        protected override void Action(InteractionSystem sys)
        {
            foreach (var effectorType in effectorTypes) {
                // Stops the interaction on each listed effector.
                sys.StopInteraction(effectorType);
            }
        }
    }
}
