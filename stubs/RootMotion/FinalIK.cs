// Stand-in for the RootMotion Final IK asset (IK, InteractionSystem): only what src/ calls.
using System.Collections.Generic;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public enum FullBodyBipedEffector
    {
        LeftHand, RightHand
    }

    /// <summary>An IK solver. With no bones here, an update only tells its listener.</summary>
    public class IKSolver
    {
        /// <summary>Called after each update (a host hooks it to see the order).</summary>
        public System.Action OnPostUpdate;

        public void Update()
        {
            if (OnPostUpdate != null) OnPostUpdate();
        }
    }

    /// <summary>An IK component: it updates its solver every frame while enabled.</summary>
    public class IK : MonoBehaviour
    {
        private IKSolver m_solver = new IKSolver();

        public IKSolver GetIKSolver()
        {
            return m_solver;
        }

        /// <summary>Stops the automatic update, so the solver is updated only by hand.</summary>
        public void Disable()
        {
            enabled = false;
        }

        private void LateUpdate()
        {
            m_solver.Update();
        }
    }

    /// <summary>Something the character can interact with.</summary>
    public class InteractionObject : MonoBehaviour
    {
    }

    /// <summary>Keeps which InteractionObject each effector is on and whether that interaction is paused.</summary>
    public class InteractionSystem : MonoBehaviour
    {
        private Dictionary<FullBodyBipedEffector, InteractionObject> m_objects = new Dictionary<FullBodyBipedEffector, InteractionObject>();
        private Dictionary<FullBodyBipedEffector, bool> m_paused = new Dictionary<FullBodyBipedEffector, bool>();

        /// <summary>Starts the effector on obj; a busy effector only when interrupt is true.</summary>
        public bool StartInteraction(FullBodyBipedEffector effector, InteractionObject obj, bool interrupt)
        {
            if (obj == null) return false;
            if (m_objects.ContainsKey(effector) && !interrupt) return false;
            m_objects[effector] = obj;
            m_paused[effector] = false;
            return true;
        }

        public bool PauseInteraction(FullBodyBipedEffector effector)
        {
            if (!m_objects.ContainsKey(effector)) return false;
            m_paused[effector] = true;
            return true;
        }

        public bool ResumeInteraction(FullBodyBipedEffector effector)
        {
            if (!IsPaused(effector)) return false;
            m_paused[effector] = false;
            return true;
        }

        public bool StopInteraction(FullBodyBipedEffector effector)
        {
            m_paused.Remove(effector);
            return m_objects.Remove(effector);
        }

        /// <summary>The object the effector is on, or null (read by a host).</summary>
        public InteractionObject GetInteractionObject(FullBodyBipedEffector effector)
        {
            InteractionObject obj;
            return m_objects.TryGetValue(effector, out obj) ? obj : null;
        }

        /// <summary>Whether the effector's interaction is paused (read by a host).</summary>
        public bool IsPaused(FullBodyBipedEffector effector)
        {
            bool paused;
            return m_paused.TryGetValue(effector, out paused) && paused;
        }
    }
}
