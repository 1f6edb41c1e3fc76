// Stand-in for the Behavior Designer Final IK integration (InteractionAction): only what src/ calls.
using RootMotion.FinalIK;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.FinalIK
{
    /// <summary>Acts on the InteractionSystem of the target (the tree's own object when empty) for each effector.</summary>
    public abstract class InteractionAction : Action
    {
        [Tooltip("The object with the InteractionSystem; the tree's own object when empty")]
        public SharedGameObject targetGameObject;
        [Tooltip("The effectors to act on")]
        public FullBodyBipedEffector[] effectorTypes = new FullBodyBipedEffector[0];

        private InteractionSystem m_system;

        public override void OnStart()
        {
            var target = GetDefaultGameObject(targetGameObject != null ? targetGameObject.Value : null);
            m_system = target != null ? target.GetComponentInChildren<InteractionSystem>() : null;
        }

        public override TaskStatus OnUpdate()
        {
            if (m_system == null)
            {
                Debug.LogWarning("No InteractionSystem found for " + GetType().Name);
                return TaskStatus.Failure;
            }
            Action(m_system);
            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            targetGameObject = null;
            effectorTypes = new FullBodyBipedEffector[0];
        }

        protected abstract void Action(InteractionSystem sys);
    }
}
