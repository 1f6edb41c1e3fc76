/*
 * Turns collisions into damage. When a body with a rigidbody hits this object, that body's speed
 * times damageMultiplier is sent as damage to the struck object's root. The same damage goes to a
 * dismemberment component if the struck part has one, and it also picks the hit sound. Start looks
 * up the shared effect and sound objects by scene name and fixes the player as the owner whose own
 * parts are never damaged. After each hit, a 0.2 s cooldown run through Invoke blocks further
 * damage, while Update separately records the current holder once the object sits under a root
 * tagged with Player.
 */
using UnityEngine;
using RootMotion;
using Ungamed.Dismember; // Dismemberソリューション

namespace MyAsset
{
    public class PropShootable : MonoBehaviour
    {
        public LayerMask targetLayers;
        public string targetTag;

        /// <summary>
        /// Set by Update to the root of the hierarchy this object sits in, the first time that
        /// root's tag contains Player; once set it is not changed again here.
        /// </summary>
        [SerializeField]
        private GameObject m_currentWhoHaving;
        /// <summary>
        /// Speed thresholds compared against the hit damage: at or above velocityHit counts as a
        /// strong hit, and at or above velocityLowHit but below velocityHit counts as a normal hit.
        /// </summary>
        public float velocityLowHit;
        public AudioClip soundLowHit;
        public float velocityHit;
        public ParticleSystem effectHit;
        public ParticleSystem effectHitHigh;
        public AudioClip soundHit;

        [SerializeField]
        private PersonIndividualManager m_piMgr;
        /// <summary>
        /// Player object captured in Start; any hit whose root has the same name is ignored, so the
        /// prop does not damage the player.
        /// </summary>
        [SerializeField]
        private GameObject m_orignalWhoHaving;
        private HitSoundManager m_hitSoundMgr;

        private Animator m_playerAnimator;

        public float damageMultiplier = 1.0f;
        /// <summary>
        /// False during the cooldown after a hit; OnCollisionEnter returns early while it is false.
        /// </summary>
        private bool m_readyApplyDamage;
        private const float m_intervalForReady = 0.2f;

        // Use this for initialization
        void Start()
        {
            if (effectHit == null)
            {
                // GameObject.Find returns null when no object has that name, and GetComponent
                // would then throw, so these scene objects must exist unless the fields are
                // assigned in the Inspector.
                effectHit = GameObject.Find("HitEffect").GetComponent<ParticleSystem>();
            }
            if (effectHitHigh == null)
            {
                effectHitHigh = GameObject.Find("HitEffectHigh").GetComponent<ParticleSystem>();
            }
            m_hitSoundMgr = GameObject.Find("HitSoundManager").GetComponent<HitSoundManager>();

            // The owner is fixed to the player here, whoever later holds the prop.
            m_orignalWhoHaving = MyCommon.GetPlayerObject();
            m_piMgr = m_orignalWhoHaving.GetComponent<PersonIndividualManager>();

            m_readyApplyDamage = true;
        }

        // Update is called once per frame
        void Update()
        {
            if (m_currentWhoHaving == null)
            {
                // Uses Contains rather than Equals, so any root tag with Player in it counts, such
                // as Player, PlayerCar or PlayerAI.
                if (this.gameObject.transform.root.tag.Contains("Player")) // 所有者がプレイヤーかどうか
                {
                    m_currentWhoHaving = this.gameObject.transform.root.gameObject;
                }
            }
            return;
        }

        // Bullet
        private void OnCollisionEnter(Collision col)
        {
            // Damage comes from the other body's rigidbody velocity, so colliders without one are
            // skipped; during the cooldown nothing is applied.
            if (col.rigidbody == null || !m_readyApplyDamage)
            {
                return;
            }

            // Compared by root name, so any root sharing the player's name is treated as the same
            // person.
            if (m_orignalWhoHaving.name.Equals(col.transform.root.name)) // 同じ人間にあたった場合
            {
                return;
            }

            // ダメージ量
            float damage = col.rigidbody.velocity.magnitude;
            // Uses the speed of the other collider's rigidbody, not the speed of this object.
            damage *= this.damageMultiplier;
            Debug.Log("[Shooter] [" + col.transform.root.name + " の " + col.gameObject.name + " が攻撃された! Damage=> " + damage + "] by [" + this.gameObject.transform.root.name + " の " + this.gameObject.transform.name + "]");

            // ダメージを与える
            object[] parameter = { damage, col.gameObject.transform.position };
            // SendMessage calls ApplyDamage on every component of the struck root with the
            // two-element array; by default Unity reports an error when no component there has
            // that method.
            col.transform.root.SendMessage("ApplyDamage", parameter); // ApplyDamage(MessageInfo info) で処理される(解体アセットを除く)

            // 解体アセット用(解体オブジェクトは根の階層にあるとする)
            var disObj = col.gameObject.GetComponent<GenericDismembering>();
            // Only the struck part's own GameObject is checked for the dismember component, not
            // its parents or root.
            if (disObj)
            {
                // damage already holds the multiplier, so with multiplier 2 and speed 5 the
                // dismember damage is 10.
                disObj.Damage(damage, transform.forward * damage, true);
            }

            // 叩いた音を鳴らす
            m_hitSoundMgr.PlaySound(col.gameObject.tag);

            // 攻撃した音を鳴らす
            PlaySoundHit(col, damage);

            // 次のダメージの攻撃可能にする
            m_readyApplyDamage = false;
            // m_readyApplyDamage is reset after 0.2 s; until then collisions deal no damage.
            Invoke("CoolDownForReadyAttack", m_intervalForReady);
        }

        /// <summary>
        /// Called by name through Invoke, so renaming it silently breaks the cooldown reset.
        /// </summary>
        private void CoolDownForReadyAttack()
        {
            m_readyApplyDamage = true;
        }

        /// <summary>
        /// Returns the cached manager and reads it from the current holder only when none is
        /// cached; Start normally fills the cache from the player already.
        /// </summary>
        private PersonIndividualManager GetPersonIndividualManager()
        {
            if (m_currentWhoHaving != null)
            {
                if (m_piMgr == null)
                {
                    m_piMgr = m_currentWhoHaving.GetComponent<PersonIndividualManager>();
                }
            }
            return m_piMgr;
        }

        /// <summary>
        /// Uses the same tag-or-layer test and thresholds as PlaySoundHit but plays a particle
        /// effect at the struck object; non-targets and hits below velocityLowHit show nothing.
        /// </summary>
        private void PlayEffectHit(Collision col, float vel)
        {
            if ((col.gameObject.tag.Equals(this.targetTag)) || this.targetLayers.Contains(col.gameObject.layer))
            {
                if (this.velocityHit <= vel)
                {
                    // 強すぎる打撃
                    PlayHitEffectHigh(col.gameObject.transform.position);
                    return;
                }
                else if (this.velocityLowHit <= vel)
                {
                    // ちょうど良い打撃
                    PlayHitEffectLow(col.gameObject.transform.position);
                    return;
                }
            }
        }

        private void PlayHitEffectLow(Vector3 pos)
        {
            if (this.effectHit != null)
            {
                // One shared particle system is moved to the hit point and replayed, so each hit
                // reuses that object instead of spawning a new one.
                this.effectHit.gameObject.transform.position = pos;
                this.effectHit.Play();
            }
        }

        private void PlayHitEffectHigh(Vector3 pos)
        {
            if (this.effectHitHigh != null)
            {
                this.effectHitHigh.gameObject.transform.position = pos;
                this.effectHitHigh.Play();
            }
        }

        /// <summary>
        /// Example with velocityLowHit 3 and velocityHit 8: for a target, damage 10 plays soundHit,
        /// 5 plays soundLowHit and 2 plays nothing; a non-target always gets soundLowHit whatever
        /// the damage.
        /// </summary>
        private void PlaySoundHit(Collision col, float vel)
        {
            if ((col.gameObject.tag.Equals(this.targetTag)) || this.targetLayers.Contains(col.gameObject.layer))
            {
                if (this.velocityHit <= vel)
                {
                    // 強すぎる打撃
                    PlaySoundHighHit();
                    return;
                }
                else if (this.velocityLowHit <= vel)
                {
                    // ちょうど良い打撃
                    PlaySoundLowHit();
                    return;
                }
            }
            else // 人間以外（落ちたオブジェクトなど）
            {
                PlaySoundLowHit();
            }
        }

        private void PlaySoundHighHit()
        {
            // PlayClipAtPoint creates a temporary audio source at this position, so the sound
            // keeps playing even if this object is destroyed.
            AudioSource.PlayClipAtPoint(this.soundHit, this.gameObject.transform.position, 1.0f);
        }

        private void PlaySoundLowHit()
        {
            AudioSource.PlayClipAtPoint(this.soundLowHit, this.gameObject.transform.position, 1.0f);
        }

        private void OnCollisionStay(Collision col)
        {
            return;
        }

        private void OnCollisionExit(Collision col)
        {
            return;
        }
    }
}
