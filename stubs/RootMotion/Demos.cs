// Stand-in for the RootMotion demo scripts (third person user control, character, animation, blood FX): only what src/ calls.
using UnityEngine;

namespace RootMotion.Demos
{
    /// <summary>Turns the player's input into a State for the character.</summary>
    public class UserControlThirdPerson : MonoBehaviour
    {
        public struct State
        {
            public Vector3 move;
            public bool jump;
            public bool crouch;
            public int actionIndex;
        }

        public bool walkByDefault;
        public bool canCrouch = true;
        public State state = new State();

        // The camera the move is relative to.
        protected Transform cam;
        // Switches between walking and running.
        protected bool walkToggle;

        protected virtual void Start()
        {
            // The main camera, or the character itself when the scene has none.
            cam = Camera.main != null ? Camera.main.transform : transform;
        }

        protected virtual void Update()
        {
        }
    }

    /// <summary>The character driven by a UserControlThirdPerson.</summary>
    public class CharacterThirdPerson : MonoBehaviour
    {
        public bool lookInCameraDirection;
    }

    /// <summary>The melee character: its current action follows the user control's actionIndex.</summary>
    public class CharacterMeleeDemo : CharacterThirdPerson
    {
        public int currentActionIndex;

        private UserControlThirdPerson m_userControl;

        protected virtual void Update()
        {
            if (m_userControl == null) m_userControl = GetComponent<UserControlThirdPerson>();
            if (m_userControl != null) currentActionIndex = m_userControl.state.actionIndex;
        }
    }

    /// <summary>Animates a CharacterThirdPerson through the Animator on this object or below it.</summary>
    public class CharacterAnimationThirdPerson : MonoBehaviour
    {
        public CharacterThirdPerson characterController;
        protected Animator animator;

        protected virtual void Start()
        {
            FindAnimator();
        }

        protected virtual void Update()
        {
            FindAnimator();
        }

        private void FindAnimator()
        {
            if (animator == null) animator = GetComponentInChildren<Animator>();
        }
    }

    /// <summary>A blood splash: a ParticleSystem moved to where the hit was.</summary>
    public class FXCollisionBlood : MonoBehaviour
    {
        /// <summary>Moves to position and emits amount particles (rounded down).</summary>
        public void SplashBlood(float amount, Vector3 position)
        {
            transform.position = position;
            var particles = GetComponentInChildren<ParticleSystem>();
            int count = (int)amount;
            if (particles != null && count > 0) particles.Emit(count);
        }
    }
}
