/*
 * Tracks which character this one is fighting. A target comes either from collisions or from
 * SetFightingTarget, and is stored as the first child of the other character's root. Update drops
 * the target once its health reports death and copies it into m_currentFightingTarget.
 * GetTargetHealth compares against that copy to decide whether to look up the HealthManager on the
 * target's root again.
 */
using UnityEngine;

namespace MyAsset
{
	/// <summary>
	/// 格闘対象遭遇スクリプト
	/// </summary>
	public class FightEncounter : MonoBehaviour
	{
		//ターゲットタグ
		public string targetTag;
		//除外対象
		public string excludeTargetTag;
		//戦闘対象
		[SerializeField]
		GameObject fightingTarget;
		[SerializeField]
		GameObject m_currentFightingTarget;
		[SerializeField]
		HealthManager m_healthMgr;
		[SerializeField]
		GameObject m_selfRoot;

		[SerializeField]
		GameObject m_ownerOfHealthMgr;

		// Use this for initialization
		void Start ()
		{
			m_selfRoot = gameObject.transform.root.gameObject;
		}

		// Update is called once per frame
		void Update ()
		{
			if (fightingTarget != null && !IsTargetAlive ()) {
				InitFightingTarget ();
			}


			// This copy only catches up here, so after a change made elsewhere it differs from
			// fightingTarget until the next Update.
			if (fightingTarget != m_currentFightingTarget) {
				m_currentFightingTarget = fightingTarget;
			}
		}

		public GameObject GetFightingTarget ()
		{
			if (fightingTarget != null && !IsTargetAlive ()) {
				return null;
			}
			return fightingTarget;
		}

		public void SetFightingTarget (GameObject target)
		{
			// A target is refused when its root tag is the excluded one, differs from targetTag,
			// or belongs to this character's own root.
			if (target.transform.root.tag.Equals (excludeTargetTag)) {
				return;
			}
			if (!target.transform.root.tag.Equals (targetTag)) {
				return;
			}
			if (target.transform.root.gameObject.Equals (m_selfRoot)) {
				return;
			}
			fightingTarget = target.transform.root.GetChild (0).gameObject;
		}

		public void InitFightingTarget ()
		{
			fightingTarget = null;
			m_ownerOfHealthMgr = null;
			m_healthMgr = null;
		}

		public HealthManager GetTargetHealth ()
		{
			// && binds tighter than ||, so the lookup runs when the cached owner differs from the
			// target, or when the target changed since the last Update while no manager is cached
			// and a target is set.
			if (m_ownerOfHealthMgr != fightingTarget || 
			    fightingTarget != m_currentFightingTarget && m_healthMgr == null && fightingTarget != null) {
				m_ownerOfHealthMgr = fightingTarget;
				m_healthMgr = m_ownerOfHealthMgr.transform.root.GetComponent<HealthManager> ();
			}

			return m_healthMgr;
		}

		public bool IsTargetAlive ()
		{
			// No target, or a target without a HealthManager, counts as alive.
			if (GetTargetHealth () == null) {
				return true;
			}
			return GetTargetHealth ().IsAlive ();
		}

		public bool IsTargetDying ()
		{
			return GetTargetHealth ().IsDying ();
		}

		void OnCollisionEnter (Collision col)
		{
			// Unlike SetFightingTarget, this accepts any root tag containing targetTag and tells
			// characters apart by root name rather than by object.
			if (col.transform.root.gameObject.tag.Contains (targetTag) && 
			    !col.transform.root.gameObject.tag.Equals (excludeTargetTag) &&
			    col.transform.root.name != transform.root.name) {
				fightingTarget = col.transform.root.GetChild (0).gameObject;
			}
		}
	}
}
