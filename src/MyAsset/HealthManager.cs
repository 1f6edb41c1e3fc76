/*
 * Holds a character's health and turns hits into damage, effects, sounds and, at zero, death.
 * Start fills any unset references from children or named scene objects and arms damage; OnEnable
 * starts a loop that heals once per real-time second while alive. ApplyDamage lowers health, then
 * blocks further hits for one second through a UniRx timer. Update calls Die whenever health is at
 * or below zero. Die does its work once: it notifies the per-person manager and the spawner, then
 * runs the game-over flow for players or records the knockout for other characters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RootMotion.Dynamics;
using RootMotion.Demos;
using Opsive.ThirdPersonController;
using UniRx;
using System;

namespace MyAsset
{
	/// <summary>
	/// 人間体力管理
	/// </summary>
	public class HealthManager : MonoBehaviour
	{
		public bool isPlayer;
		//体力初期値
		public float health;
		//現在の体力
		[SerializeField]
		float m_currentHealth;
		//自動回復値
		[SerializeField]
		float m_autoHealingValue;
		//血しぶき
		[SerializeField]
		FXCollisionBlood m_blood;
		//アニメーター
		[SerializeField]
		Animator m_anim;
		//ダメージ時の人間の声
		public AudioClip voiceDamage;
		//死亡時の人間の声
		public AudioClip voiceDie;
		//ダメージ時のエフェクト
		public ParticleSystem effectHit;
		//強攻撃時のエフェクト
		public ParticleSystem effectHitHigh;

		//メインオブジェクト
		public GameObject mainObj;
		//ラグドール
		public GameObject ragdollObj;

		[SerializeField]
		string m_spawnerGameObjectName;
		//スポナー
		[SerializeField]
		Spawner m_spawner;


		PersonIndividualManager m_piMgr;
		PuppetMaster m_myPuppetMaster;
		DamageUI m_damageUI;
		bool m_die;
		MyCommon.HowAttackKind m_currenKindOfDamege;

		[SerializeField]
		bool m_readyDamage;

		bool m_isRagdoll;

		/// <summary>
		/// Converts hit velocity into health points; for example, velocity 2 removes 20 health.
		/// </summary>
		float m_adjust = 10;

		//連続dmg防止用のインターバル
		float m_damageInterval = 1.0f;

		// Use this for initialization
		void Start ()
		{
			// Each lookup here runs only when the inspector left the field empty, so assigned
			// values win.
			if (m_anim == null) {
				m_anim = GetComponentInChildren<Animator> ();
			}

			if (effectHit == null) {
				// GameObject.Find searches the scene by name, so characters that leave this field
				// empty share one scene-wide effect object.
				effectHit = GameObject.Find ("HitEffect").GetComponent<ParticleSystem> ();
			}

			if (effectHitHigh == null) {
				effectHitHigh = GameObject.Find ("HitEffectHigh").GetComponent<ParticleSystem> ();
			}

			if (m_damageUI == null) {
				m_damageUI = GetComponentInChildren<DamageUI> ();
			}

			if (m_blood == null) {
				m_blood = GetComponentInChildren<FXCollisionBlood> ();
			}

			if (ragdollObj != null) {
				ragdollObj.SetActive (false);
			}

			m_piMgr = GetComponent<PersonIndividualManager> ();
			m_myPuppetMaster = GetComponentInChildren<PuppetMaster> ();

			if (!string.IsNullOrEmpty (m_spawnerGameObjectName)) {
				m_spawner = GameObject.Find (m_spawnerGameObjectName).GetComponent<Spawner> ();
			}
			// Health is filled here and not in OnEnable, so hiding and showing the object keeps
			// the current value.
			m_currentHealth = health;

			ReadyDamage ();
		}

		// Healing starts again whenever the object is shown again (e.g. after a car ride).
		void OnEnable ()
		{
			StartCoroutine(AutoHealing());
		}

		// Update is called once per frame
		void Update ()
		{
			// This fires every frame while health is at or below zero; the m_die flag in Die stops
			// the work from repeating.
			if (m_currentHealth <= 0) {
				Die ();
			}
		}

		public void SetSpawner (Spawner spawner)
		{
			m_spawner = spawner;
		}

		/// <summary>
		/// 自動回復
		/// </summary>
		/// <returns>The healing.</returns>
		IEnumerator AutoHealing ()
		{
			// Deactivating the GameObject stops this coroutine, which is why OnEnable starts a new
			// one.
			while (true) {
				if (IsAlive ()) {
					Healing (m_autoHealingValue);
				}
				// Realtime waiting ignores Time.timeScale, so healing continues while the game is
				// paused or slowed.
				yield return new WaitForSecondsRealtime (1.0f);
			}
		}

		//回復
		public void Healing (float val)
		{
			m_currentHealth += val;
			// With health 100, current 95 and a heal of 10, the sum 105 is clamped back to 100.
			if (health <= m_currentHealth) {
				m_currentHealth = health;
			}
		}

		public float GetMaxHealth ()
		{
			return health;
		}

		public float GetCurrentHealth ()
		{
			return m_currentHealth;
		}

		public bool IsAlive ()
		{
			return 0 < m_currentHealth;
		}

		/// <summary>
		/// 瀕死状態
		/// </summary>
		/// <returns><c>true</c>, if dying was ised, <c>false</c> otherwise.</returns>
		public bool IsDying ()
		{
			// With health 90, the character counts as dying below 30.
			return m_currentHealth < health / 3.0f;
		}

		/// <summary>
		/// ダメージを与える
		/// </summary>
		/// <param name="param">Parameter.</param>
		public void ApplyDamage (object[] param)
		{
			// Hits that arrive during the one-second lockout after an earlier hit are dropped
			// entirely.
			if (!m_readyDamage) {
				return;
			}

			// param is [velocity, hit position, attack kind, attacker]; kind and attacker are
			// optional and read only for non-players.
			float rigitbodyVelocity = float.Parse (param [0].ToString ());
			// param[1] must hold a boxed Vector3, or the cast throws.
			Vector3 pos = (Vector3)param [1];

			// Players take 70 percent of the velocity and skip the kind and attacker entries, so
			// their attack kind is never set here.
			if (isPlayer) {
				rigitbodyVelocity *= 0.7f;
			} else {
				if (2 < param.Length) {
					m_currenKindOfDamege = (MyCommon.HowAttackKind)param [2];
				}

				if (3 < param.Length && param [3] != null) {
					m_piMgr.SetFightingTarget ((GameObject)param [3]);
				}

			}

			// A guard keeps 30 percent and skips the hit animation, effect and voice; health,
			// blood and the damage number still apply.
			if (IsGuard ()) {
				rigitbodyVelocity *= 0.3f;
			} else {
				m_anim.Play ("ApplyDamage", 0);
				PlayEffectHit (rigitbodyVelocity, pos);
				PlayVoiceDamage ();
			}


			// Example: a player guarding a hit at velocity 5 gets 5 × 0.7 × 0.3 = 1.05, so 10.5
			// health is lost, the blood gets 105 and the damage display shows 10.
			m_currentHealth -= rigitbodyVelocity * m_adjust;

			if (m_blood != null) {
				m_blood.SplashBlood (rigitbodyVelocity * m_adjust * 10f, pos);
			}

			if (m_damageUI != null) {
				m_damageUI.ShowDamage ((int)(rigitbodyVelocity * m_adjust));
			}

			m_readyDamage = false;
			// UniRx fires this callback once after m_damageInterval seconds, which arms damage
			// again.
			Observable.Timer (TimeSpan.FromSeconds (m_damageInterval)).Subscribe (_ => {
				ReadyDamage ();
			});
		}

		private void ReadyDamage ()
		{
			m_readyDamage = true;
		}

		/// <summary>
		/// ボロボロになってダメージを受けると死亡
		/// </summary>
		public void Die ()
		{
			// Update keeps calling Die while health is zero, so this flag makes the steps below
			// run once.
			if (m_die) {
				return;
			}
			m_die = true;

			//人個別の情報管理にDieイベントを発行
			if (m_piMgr != null) {
				m_piMgr.Die ();
			}

			// A PuppetMaster character is killed in place; a character without one swaps to the
			// separate ragdoll object.
			if (m_myPuppetMaster != null) {
				m_myPuppetMaster.Kill ();
			} else {
				ShowRagdoll ();
			}

			if (m_spawner != null) {
				m_spawner.DecreaseSpawnCount (gameObject);
			}
			PlayVoiceDie ();
			// Pinning health at zero keeps IsAlive false, so AutoHealing adds nothing afterwards.
			m_currentHealth = 0;

			if (isPlayer) {
				//プレイヤー死亡
				m_anim.SetFloat ("Forward", 0f);
				m_anim.SetBool ("IsDie", true);
				m_anim.SetTrigger ("Die");

				//BGM,ゲームオーバー表示
				MyBgmManager.instance.PlayGameOver ();
				MyGameManager.instance.ShowGameOver ();
			} else {
				//プレイヤーに撃破されたパターン
				if (m_currenKindOfDamege != MyCommon.HowAttackKind.NonPlayer) {
					//vs人撃破数を保存
					switch (m_piMgr.identify) {
					// Kills whose last recorded kind is NonPlayer skip this switch and the next
					// one; identities not listed here are counted as students.
					case PersonIndividualManager.Identify.Zombie:
						ChallengeRecordManager.instance.KnockOutZombie ();
						break;	
					case PersonIndividualManager.Identify.Goblin:
						ChallengeRecordManager.instance.KnockOutGoblin ();
						break;	
					case PersonIndividualManager.Identify.Mutant:
						ChallengeRecordManager.instance.KnockOutMutant ();
						break;	
					case PersonIndividualManager.Identify.StudentNormal:
					case PersonIndividualManager.Identify.StudentEvil:
					case PersonIndividualManager.Identify.StudentPunk:
						ChallengeRecordManager.instance.KnockOutStudent ();
						break;	
					case PersonIndividualManager.Identify.Ginji:
						ChallengeRecordManager.instance.KnockOutGinzi ();
						break;	
					case PersonIndividualManager.Identify.Genzo:
						ChallengeRecordManager.instance.KnockOutGenzo ();
						break;	
					default:
						ChallengeRecordManager.instance.KnockOutStudent ();
						break;	
					}

					//車・電車轢かれて死亡ならブラッドデカール出さない
					switch (m_currenKindOfDamege) {
					// Car and train kills get their own records and skip the consecutive KO count;
					// every other kind increments it.
					case MyCommon.HowAttackKind.Car:
						ChallengeRecordManager.instance.KnockOutByCar ();
						break;
					case MyCommon.HowAttackKind.Train:
						ChallengeRecordManager.instance.KnockOutByTrain ();
						break;
					default:
						//PANデカール：連続KO数インクリメント
						MyCommon.GetPlayerBloodDecalManager ().IncreaseConsecutiveKoCount ();
						break;
					}
				}

			}
		}

		/// <summary>
		/// ダメージ時の声
		/// </summary>
		void PlayVoiceDamage ()
		{
			int rand = UnityEngine.Random.Range (0, 10);
			// Returns early when there is no clip or rand is 4 to 9, so a clip plays on 4 hits in 10.
			if (voiceDamage == null || 4 <= rand) {
				return;
			}
			var audio = GetComponent<AudioSource> ();
			audio.PlayOneShot (voiceDamage, 1.0f);
		}

		/// <summary>
		/// 死亡時の声
		/// </summary>
		void PlayVoiceDie ()
		{
			if (voiceDie == null) {
				return;
			}
			var audio = GetComponent<AudioSource> ();
			audio.PlayOneShot (voiceDie, 1.0f);
		}

		void ShowRagdoll ()
		{
			if (!m_isRagdoll && ragdollObj != null) {
				// m_isRagdoll stops repeated calls from spawning a second ragdoll; the new ragdoll
				// takes the main object's position and name before the main object is hidden.
				var ragdoll = ObjectPool.Instantiate (ragdollObj, mainObj.transform.position, Quaternion.identity);
				ragdoll.name = mainObj.name;
				ragdoll.SetActive (true);
				mainObj.SetActive (false);
				m_isRagdoll = true;
			}
		}

		/// <summary>
		/// ガード判定
		/// </summary>
		/// <returns><c>true</c>, if guard was ised, <c>false</c> otherwise.</returns>
		bool IsGuard ()
		{
			// Guarding is read from the tag of the current state on animator layer 0, so this
			// returns true only while a state tagged "Guard" is playing.
			return m_anim.GetCurrentAnimatorStateInfo (0).IsTag ("Guard");
		}
	
		/// <summary>
		/// エフェクト再生
		/// </summary>
		/// <param name="velocity">Velocity.</param>
		/// <param name="pos">Position.</param>
		void PlayEffectHit (float vel, Vector3 pos)
		{
			// A velocity of 12 plays the strong effect, 3 the normal one and 0.1 none; for players
			// this is the value after the 0.7 scaling.
			if (10.0f <= vel) {
				PlayCriticalHitEffect (pos);
			} else if (0.2f <= vel) {
				PlayNormalHitEffect (pos);
			}
		}

		/// <summary>
		/// 通常ヒット時のエフェクト再生
		/// </summary>
		/// <param name="pos">Position.</param>
		void PlayNormalHitEffect (Vector3 pos)
		{
			if (effectHit != null) {
				// The shared effect object is moved to the hit point before it plays, so two quick
				// hits replay it at the later position.
				effectHit.gameObject.transform.position = pos;
				effectHit.Play ();
			}
		}

		/// <summary>
		/// 強ヒット時のエフェクト再生
		/// </summary>
		/// <param name="pos">Position.</param>
		void PlayCriticalHitEffect (Vector3 pos)
		{
			if (effectHitHigh != null) {
				effectHitHigh.gameObject.transform.position = pos;
				effectHitHigh.Play ();
			}
		}
	}
}
