/*
 * Holds one person's profile, mood and follow and talk state, and forwards the rest to components
 * found in Awake. These are the HealthManager on the same object, and the FightEncounter and
 * TalkingManager on it or its children. Fight-target calls go to FightEncounter, and a change of
 * mood or a death makes TalkingManager speak a line. Those three components must exist when Awake
 * runs, or the methods that use them fail.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyAsset
{
	/// <summary>
	/// 人個別の情報管理（人のルートに付ける）
	/// </summary>
	public class PersonIndividualManager : MonoBehaviour
	{
		public enum Identify
		{
			Anyone,
			StudentNormal,
			StudentEvil,
			StudentPunk,
			Zombie,
			Goblin,
			Mutant,
			Ginji,
			Genzo,
		}

		public enum Personality
		{
			Normal,
			Temper,
			Evil,
			Cowardice,
			ShopAI,
			DmAI,
		}

		public enum Gender
		{
			Male,
			Female,
		}

		// 仲間グループ（Noneは誰とも仲間にならない）
		public enum MateGroup
		{
			None,
			Student,
			Evil,
			Punk,
			Monster,
		}

		public enum PurposeBehaviour
		{
			FreeWalker,
			FreeEvilWalker,
		}

		enum Mood
		{
			Normal,
			Angry,
			Scared,
		}

		//プロフィール
		public Identify identify;
		public Personality personality;
		public Gender gender;
		public MateGroup mateGroup;
		public string characterName;

		//話し中
		public bool isTalking;
		public GameObject talkingTarget;
		//フォロー中
		public bool isFollowing;
		public GameObject followingTarget;
		//他人の喧嘩を見ている（SearchFightingが更新）
		public bool isLookingOtherFighting;
		public GameObject lookingOtherFightingTarget;

		//SWS用のPath名
		public string swsPathName;
		//目的地
		[SerializeField]
		GameObject m_destination;
		//目的地に正確な位置が必要か
		[SerializeField]
		bool m_isDestinationCorrectPosition;
		//パトロール用のWaypoint
		[SerializeField]
		List<GameObject> m_patrolWaypoints;
		//到着時と攻撃のAnimatorTrigger
		[SerializeField]
		string m_arrivalMotion;
		[SerializeField]
		string m_attackMotion;
		//攻撃の間隔
		[SerializeField]
		float m_attackInterval;
		[SerializeField]
		PurposeBehaviour m_purposeBehaviour;

		/// <summary>
		/// Starts as Normal, the first value of the enum, until BeAngry or BeCalmdown changes it.
		/// </summary>
		Mood m_mood;
		HealthManager m_healthMgr;
		FightEncounter m_fightEncounter;
		TalkingManager m_talkingMgr;

		void Awake ()
		{
			m_healthMgr = GetComponent<HealthManager> ();
			m_fightEncounter = GetComponentInChildren<FightEncounter> ();
			m_talkingMgr = GetComponentInChildren<TalkingManager> ();
		}

		//体（ルートの最初の子）
		public GameObject characterController {
			// Reads the body by index, so it depends on the body being created first under the
			// root, and throws if the root has no children.
			get { return transform.GetChild (0).gameObject; }
		}

		public GameObject GetRoot ()
		{
			// transform.root is the topmost object of the hierarchy, which is this object only
			// when it has no parent.
			return transform.root.gameObject;
		}

		public string GetName ()
		{
			return characterName;
		}

		public bool IsAlive ()
		{
			return m_healthMgr.IsAlive ();
		}

		// 喧嘩相手はFightEncounterが持つ
		public GameObject GetFightingTarget ()
		{
			return m_fightEncounter.GetFightingTarget ();
		}

		public void SetFightingTarget (GameObject target)
		{
			// nullなら喧嘩相手なし
			if (target == null) {
				ClearFightingTarget ();
				return;
			}
			m_fightEncounter.SetFightingTarget (target);
		}

		public void ClearFightingTarget ()
		{
			m_fightEncounter.InitFightingTarget ();
		}

		public bool GetIsTargetAlive ()
		{
			return m_fightEncounter.IsTargetAlive ();
		}

		public bool GetIsTargetDying ()
		{
			return m_fightEncounter.IsTargetDying ();
		}

		public bool IsNormal ()
		{
			return m_mood == Mood.Normal;
		}

		public bool IsAngry ()
		{
			return m_mood == Mood.Angry;
		}

		public bool IsScared ()
		{
			return m_mood == Mood.Scared;
		}

		/// <summary>
		/// For example, a Cowardice person called twice goes from Normal to Scared and speaks once;
		/// the second call finds the mood unchanged and stays silent.
		/// </summary>
		public void BeAngry ()
		{
			// 怖がりな性格は怒らずに怖がる
			Mood mood = personality == Personality.Cowardice ? Mood.Scared : Mood.Angry;
			// 怒りのセリフは気分が変わった時だけ
			if (m_mood != mood) {
				m_mood = mood;
				m_talkingMgr.Angry ();
			}
		}

		public void BeCalmdown ()
		{
			// Calming down resets the mood without any line, so a later BeAngry speaks again.
			m_mood = Mood.Normal;
		}

		public bool IsTemper ()
		{
			return personality == Personality.Temper;
		}

		public bool CanTalking ()
		{
			return m_talkingMgr.canTalking;
		}

		public bool IsTalking ()
		{
			return isTalking;
		}

		public void FirstGreeting ()
		{
			m_talkingMgr.Greeting ();
		}

		public void PositiveReply ()
		{
			m_talkingMgr.Reply ();
		}

		public void SetFollowing (GameObject target)
		{
			isFollowing = true;
			followingTarget = target;
		}

		public void ReleaseFollowing ()
		{
			isFollowing = false;
			followingTarget = null;
		}

		// Playerをフォロー中か
		public bool IsFollower ()
		{
			// The answer comes from MyCommon.IsMate for this person, not from isFollowing.
			return MyCommon.IsMate (this);
		}

		// HealthManagerから呼ばれる
		public void Die ()
		{
			m_talkingMgr.Dying ();
		}

		public GameObject GetDestination ()
		{
			return m_destination;
		}

		public bool IsDestinationCorrectPosition ()
		{
			return m_isDestinationCorrectPosition;
		}

		public List<GameObject> GetPatrolWaypoints ()
		{
			// Returns the stored list itself, so a caller that changes it changes this person's
			// waypoints.
			return m_patrolWaypoints;
		}

		public string GetArrivalMotion ()
		{
			return m_arrivalMotion;
		}

		public string GetAttackMotion ()
		{
			return m_attackMotion;
		}

		public float GetAttackInterval ()
		{
			return m_attackInterval;
		}

		public PurposeBehaviour GetPurposeBehaviour ()
		{
			return m_purposeBehaviour;
		}
	}
}
