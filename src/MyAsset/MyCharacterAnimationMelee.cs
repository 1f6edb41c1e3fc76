/*
 * Reads touch-button input each frame and drives the melee character's animator, turning presses
 * into attack, guard and spell actions and playing their sounds on one AudioSource. Every Update
 * first resets the animator's ActionIndex, then rebuilds the base motion whenever PropManager
 * reports a different held prop, then swaps the fist and prop UI panels and buttons to match.
 * Attacks start only while the current layer-0 state is not tagged "Attack". Swing attacks choose
 * an animator trigger from the held prop's kind, briefly show that prop's trail, and play a
 * delayed swing sound only when a prop is held.
 */
using UnityEngine;
using UniRx;

namespace MyAsset
{
    /// <summary>
    /// Animation controller for the MeleeDemo character.
    /// </summary>
    public class MyCharacterAnimationMelee: RootMotion.Demos.CharacterAnimationThirdPerson
    {
        /// <summary>
        /// The spell caster and the shooter are taken from this GameObject in Awake; SpellAttack
        /// and FireGun call them without a null check.
        /// </summary>
        SpellMagicManager spellMgicMgr;
        Shooter shooter;
        
        [SerializeField] private AudioClip m_soundSwing;
        [SerializeField] private AudioClip m_soundHit;
        [SerializeField] private AudioClip m_soundPush;
        [SerializeField] private AudioClip m_soundSweep;
        /// <summary>
        /// A single source is shared by every sound here, so assigning a new clip replaces any
        /// sound that is still pending or playing.
        /// </summary>
        private AudioSource m_audio;

        [SerializeField] private PropManager m_propMgr;
        [SerializeField] private GameObject m_panelFistMelee;
        [SerializeField] private GameObject m_panelPropMelee;
        [SerializeField] private GameObject m_btnPickUpProp;
        [SerializeField] private GameObject m_btnDropProp;

        /// <summary>
        /// Holds the prop seen on the last frame, and Update compares it by reference to detect a
        /// change. It starts null, so if nothing is held at start, SetBaseMotion first runs when a
        /// prop is picked up.
        /// </summary>
        PropExtend m_nowProp;

        // The Character Controller
        private RootMotion.Demos.CharacterMeleeDemo melee
        {
            get
            {
                // The `as` cast gives null if the controller is not a CharacterMeleeDemo;
                // HorizontalSwingAttack reads currentActionIndex through it.
                return characterController as RootMotion.Demos.CharacterMeleeDemo;
            }
        }

        private void Awake()
        {
            m_audio = GetComponent<AudioSource>();
            spellMgicMgr = GetComponent<SpellMagicManager>();
            shooter = GetComponent<Shooter>();
        }

        // Called on every Update after controller has performed states updates
        protected override void Update()
        {
            base.Update();
            // Resetting to -1 every frame means the index set by HorizontalSwingAttack lasts only
            // until the next Update.
            animator.SetInteger("ActionIndex", -1);
            
            // Propが変化したら
            if (m_propMgr.GetHavingProp() != m_nowProp)
            {
                m_nowProp = m_propMgr.GetHavingProp();
                SetBaseMotion();
            }

            // プロップ所持UIの変更
            if (IsHavingProp())
            {
                m_panelPropMelee.SetActive(true);
                m_panelFistMelee.SetActive(false);
                m_btnPickUpProp.SetActive(false);
                m_btnDropProp.SetActive(true);
            }
            else
            {
                m_panelPropMelee.SetActive(false);
                m_panelFistMelee.SetActive(true);
                m_btnPickUpProp.SetActive(true);
                m_btnDropProp.SetActive(false);
            }

            // Attack
            if (!IsAttacking() && TouchControlsKit.TCKInput.GetAction("punchBtn", TouchControlsKit.EActionEvent.Down)) Punch();
            // IsAttacking reads the state at the moment it is called, and setting a trigger does
            // not change that state within the frame, so two attack buttons pressed in the same
            // frame can both fire.
            if (!IsAttacking() && TouchControlsKit.TCKInput.GetAction("kickBtn", TouchControlsKit.EActionEvent.Down)) Kick();
            if (!IsAttacking() && TouchControlsKit.TCKInput.GetAction("guardBtn", TouchControlsKit.EActionEvent.Down)) ToggleGuard(true);
            // Release is not gated by IsAttacking, so letting go of guard always clears GuardFlg,
            // even mid-attack.
            if (TouchControlsKit.TCKInput.GetAction("guardBtn", TouchControlsKit.EActionEvent.Up)) ToggleGuard(false);
            if (!IsAttacking() && TouchControlsKit.TCKInput.GetAction("fireBtnH", TouchControlsKit.EActionEvent.Down)) HorizontalSwingAttack(); // 横切り
            if (!IsAttacking() && TouchControlsKit.TCKInput.GetAction("fireBtnV", TouchControlsKit.EActionEvent.Down)) VerticalSwingAttack(); // 縦切り
            if (!IsAttacking() && TouchControlsKit.TCKInput.GetAction("fireBtn2", TouchControlsKit.EActionEvent.Down)) SpellAttack();

            // ドロップ
            if (TouchControlsKit.TCKInput.GetAction("dropPropBtn", TouchControlsKit.EActionEvent.Press) && m_propMgr.isHavingProp)
            {
                m_propMgr.UnEquip();
            }
        }

        // プロップの有無によって元動作変更
        private void SetBaseMotion()
        {
            // Both flags are cleared first so that switching, for example, from a two-handed to a
            // one-handed prop never leaves both set. A kind that is not listed, or holding no
            // prop, leaves both false.
            animator.SetBool("IsEquip1H", false);
            animator.SetBool("IsEquip2H", false);

            if (IsHavingProp())
            {
                switch (m_propMgr.GetHavingPropKind())
                {
                    case PropExtend.PropKind.Sword1H:
                    case PropExtend.PropKind.Axe1H:
                        animator.SetBool("IsEquip1H", true);
                        break;

                    case PropExtend.PropKind.Sword2H:
                    case PropExtend.PropKind.Blunt2H:
                    case PropExtend.PropKind.Axe2H:
                        animator.SetBool("IsEquip2H", true);
                        break;
                    default:
                        break;
                }
            }
        }

        protected virtual void EventAttack()
        {
            m_audio.clip = m_soundPush;
            m_audio.PlayDelayed(0);
        }

        // Is the character want attacking
        private bool IsAttacking()
        {
            // Only layer 0 is checked; a state counts as attacking purely by having the "Attack"
            // tag.
            return animator.GetCurrentAnimatorStateInfo(0).IsTag("Attack");
        }

        // Punch
        private void Punch()
        {
            animator.SetTrigger("Push");
            if(m_soundPush != null)
            {
            }
        }

        // Kick
        private void Kick()
        {
            animator.SetTrigger("Sweep");
            if(m_soundSweep != null)
            {
                m_audio.clip = m_soundSweep;
                // The 0.2 s delay is counted from the trigger, not from the animation's contact
                // frame.
                m_audio.PlayDelayed(0.2f);
            }
        }

        // 一定時間軌道を表示
        private void ShowTrailRenderer()
        {
            var prop = m_propMgr.GetHavingProp();
            if (prop != null && prop.trailRenderer != null)
            {
                prop.trailRenderer.enabled = true;
                // Each swing starts its own 1.4 s timer and none is cancelled; when it fires it
                // turns off the trail of the prop that was swung, even if it was dropped meanwhile.
                UniRx.Observable.Timer(System.TimeSpan.FromSeconds(1.4f))
                    .Subscribe(_ =>
                    {
                        prop.trailRenderer.enabled = false;
                    });
            }
        }


        // Guard
        private void Guard()
        {
            animator.SetTrigger("Guard");
        }

        // Toggle Guard
        private void ToggleGuard(bool val)
        {
            animator.SetBool("GuardFlg", val);
        }

        // SwingAttack
        private void SwingAttack()
        {
            animator.SetTrigger("SwingAttack");
            PlaySwingSound();
        }

        // 横切り
        private void HorizontalSwingAttack()
        {
            // The controller's current action index is passed for this frame only; Update resets
            // it to -1 on the next frame.
            animator.SetInteger("ActionIndex", melee.currentActionIndex);
            switch (m_propMgr.GetHavingPropKind())
            {
                case PropExtend.PropKind.Sword1H:
                    animator.SetTrigger("SwingSwordAttackH");
                    break;
                case PropExtend.PropKind.Axe1H:
                // A one-handed blunt prop and the default case share SwingAttackH, so they play
                // the same animation.
                case PropExtend.PropKind.Blunt1H:
                    animator.SetTrigger("SwingAttackH");
                    break;

                case PropExtend.PropKind.Sword2H:
                case PropExtend.PropKind.Blunt2H:
                case PropExtend.PropKind.Axe2H:
                    animator.SetTrigger("Swing2HAttack");
                    break;
                default:
                    animator.SetTrigger("SwingAttackH");
                    break;
            }
            ShowTrailRenderer();
            PlaySwingSound();
        }
        // 縦切り
        private void VerticalSwingAttack()
        {
            switch (m_propMgr.GetHavingPropKind())
            {
                case PropExtend.PropKind.Sword1H:
                    animator.SetTrigger("SwingSwordAttackV");
                    break;
                default:
                    animator.SetTrigger("SwingAttackV");
                    break;
            }
            ShowTrailRenderer();
            PlaySwingSound();
        }

        // Spell Attack
        private void SpellAttack()
        {
            spellMgicMgr.SpellAttack();
        }

        // Special
        private void SpecialAttack()
        {
            animator.SetTrigger("Special");
        }

        // FireGun
        private void FireGun()
        {
            shooter.Shooting();
        }

        private void PlaySwingSound()
        {
            if (IsHavingProp())
            {
                m_audio.clip = m_soundSwing;
                // The clip is queued 0.3 s after the trigger. A Kick pressed within that window
                // reassigns the clip and replaces it.
                m_audio.PlayDelayed(0.3f);
            }
        }

        private bool IsHavingProp()
        {
            return m_propMgr.isHavingProp;
        }
    }
}
