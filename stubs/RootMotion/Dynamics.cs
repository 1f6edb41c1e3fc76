// Stand-in for the RootMotion PuppetMaster asset (PuppetMaster, Prop, PropRoot): only what src/ calls.
using UnityEngine;

namespace RootMotion.Dynamics
{
    /// <summary>The physical puppet of a character: a mode, and alive until killed.</summary>
    public class PuppetMaster : MonoBehaviour
    {
        public enum Mode { Active, Kinematic }

        public Mode mode;

        private bool m_dead;

        /// <summary>False once Kill was called (read by a host).</summary>
        public bool isAlive { get { return !m_dead; } }

        public void Kill()
        {
            m_dead = true;
        }
    }

    /// <summary>An object a hand can hold.</summary>
    public class Prop : MonoBehaviour
    {
    }

    /// <summary>The point a prop is held at; setting currentProp picks it up.</summary>
    public class PropRoot : MonoBehaviour
    {
        private Prop m_currentProp;

        /// <summary>The held prop: setting one drops the old one and parents the new one here at zero offset.</summary>
        public Prop currentProp
        {
            get { return m_currentProp; }
            set
            {
                if (value == m_currentProp) return;
                DropImmediate();
                m_currentProp = value;
                if (value == null) return;
                value.transform.SetParent(transform, false);
                value.transform.localPosition = Vector3.zero;
                value.transform.localRotation = Quaternion.identity;
            }
        }

        /// <summary>Lets go of the held prop where it is.</summary>
        public void DropImmediate()
        {
            if (m_currentProp != null) m_currentProp.transform.SetParent(null, true);
            m_currentProp = null;
        }
    }
}
