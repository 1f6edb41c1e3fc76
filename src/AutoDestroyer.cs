/*
 * Returns its game object to the Opsive object pool once a countdown of time seconds runs out,
 * restarting the countdown each time the object is enabled.
 */
using UnityEngine;
using System.Collections;
using Opsive.ThirdPersonController;

public class AutoDestroyer : MonoBehaviour {
	public float time;
	[SerializeField]private float m_remainTime;
	// Use this for initialization
	void OnEnable () {
		m_remainTime = time;
		StartCoroutine(AutoDestroy());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	private IEnumerator AutoDestroy(){
		while(true){
			// Counts in real-time half-second steps, so time scale does not affect it and the
			// delay rounds up to the next 0.5 s: time 1.2 ends after 1.5 s.
			yield return new WaitForSecondsRealtime(0.5f);
			m_remainTime-=0.5f;
			if(m_remainTime<=0){
			    Opsive.ThirdPersonController.ObjectPool.Destroy(this.gameObject);
				yield break;
			}
		}
	}
}
