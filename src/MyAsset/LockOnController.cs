/*
 * Turns this object's parent to face another character while that character stays alive. A trigger
 * entry from a root whose tag contains "Player" makes that root's first child the target. Leaving
 * the trigger clears the target only if the leaving object is the current target. Colliders named
 * SearchFightingTrigger are ignored on both entry and exit.
 */
using UnityEngine;

namespace MyAsset
{
	/// <summary>
	/// 別の人を見る制御
	/// </summary>
	public class LockOnController : MonoBehaviour
	{
		//自分自身のルートオブジェクト
		GameObject m_rootSelf;
		//注視中フラグ
		bool m_isLookOn;
		GameObject m_lockOnTarget;
		PersonIndividualManager m_piMgr;

		Transform m_parent;

		// Use this for initialization
		void Start ()
		{
			m_rootSelf = gameObject.transform.root.gameObject;
			m_parent = gameObject.transform.parent;
		}
	
		// Update is called once per frame
		void Update ()
		{
			if (m_isLookOn) {
				if (m_piMgr != null && m_piMgr.IsAlive ()) {
					// A target whose manager is missing or reports death is not followed, but it
					// stays set until it leaves the trigger.
					m_parent.LookAt (m_lockOnTarget.transform, Vector3.up);
				}
			}
		}

		void OnTriggerEnter (Collider other)
		{
			Transform target = other.transform.root;

			if (other.transform.name.Equals ("SearchFightingTrigger")) {
				return;
			}

			if (!target.gameObject.Equals (m_rootSelf) && target.tag.Contains ("Player") &&
			    !target.GetChild (0).gameObject.Equals (m_lockOnTarget)) {
				// Entry by the target that is already locked does nothing, so its manager is not
				// fetched again.
				m_isLookOn = true;
				m_piMgr = target.gameObject.GetComponent<PersonIndividualManager> ();
				m_lockOnTarget = target.GetChild (0).gameObject;
			}
		}

		void OnTriggerExit (Collider other)
		{
			Transform target = other.transform.root;

			if (other.transform.name.Equals ("SearchFightingTrigger")) {
				return;
			}

			if (!target.gameObject.Equals (m_rootSelf) && target.tag.Contains ("Player") &&
			    target.GetChild (0).gameObject.Equals (m_lockOnTarget)) {
				m_isLookOn = false;
				m_lockOnTarget = null;
			}

		}

		void OnCollisionEnter (Collision collision)
		{
		}

		void OnCollisionExit (Collision collision)
		{
		}
	}
}
