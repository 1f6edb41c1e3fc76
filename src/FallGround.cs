/*
 * Reacts to collisions with objects tagged as breakable or human parts by spawning a dust effect
 * at the hit object's position and playing a hit sound chosen by tag. A readiness flag set in
 * Start gates the reaction. After one hit the flag is cleared and set again two seconds later
 * through Invoke, so further hits in that window make no effect or sound. Each spawned effect is
 * destroyed by a coroutine three seconds after it is created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FallGround : MonoBehaviour
{

	public AudioClip[] hitSeList;

	public AudioClip hitSe_Glass;

	public AudioClip hitSe_Rock;

	public AudioClip hitSe_Fabric;

	public AudioClip hitSe_HumanParts;


	[SerializeField]
	private GameObject sandEffect;

	private GameObject currentInstance;

	AudioSource m_audio;

	void Start ()
	{
		m_audio = GetComponent<AudioSource> ();
		ReadyPlayEffect ();
	}

	void Update ()
	{

	}

	Vector3 fallPos;

	bool readyPlayEffect;

	void OnCollisionEnter (Collision c)
	{
		// While the two-second cooldown runs, every collision is ignored, even one with a matching
		// tag.
		if (readyPlayEffect) {
			//指定オブジェクトにのみ反応 
			if (c.collider.tag.Contains ("Breakable") || c.collider.tag.Equals ("HumanParts")) {
				// fallPos is a field that PlayEffect reads, so it has to be stored before that
				// call; it holds the other object's position, not the contact point.
				fallPos = c.transform.position;
				PlayEffect (c.collider.tag);
				PlaySound (c.collider.tag);

				readyPlayEffect = false;
				// Invoke finds the method by name, so this string must match ReadyPlayEffect
				// exactly.
				Invoke ("ReadyPlayEffect", 2.0f);
			}
		}
	}

	void ReadyPlayEffect ()
	{
		readyPlayEffect = true;
	}

	void OnTriggerEnter (Collider t)
	{
	}


	//--------------------以下メソッド

	//サウンド再生
	void PlaySound (string tag)
	{

		Debug.Log ("[tag]" + tag);
		if (tag.Equals ("Breakable_Glass")) {
			PlayHitSoundGlass ();
		} else if (tag.Equals ("Breakable_Rock")) {
			PlayHitSoundRock ();
		} else if (tag.Equals ("Breakable_Fabric")) {
			PlayHitSoundFabric ();
		} else if (tag.Equals ("HumanParts")) {
			PlayHitSoundHumanParts ();
		} else {
			// Any Breakable tag other than the three listed falls back to a random clip from
			// hitSeList.
			PlayHitSoundRandom ();
		}
	}

	void PlayEffect (string tag)
	{
		Object resource = null;
		if (tag.Equals ("Breakable_Glass")) {
			resource = sandEffect;
		} else if (tag.Equals ("Breakable_Rock")) {
			resource = sandEffect;
		} else if (tag.Equals ("Breakable_Fabric")) {
			resource = sandEffect;
		} else {
			// Every branch assigns sandEffect, so the tag does not change which effect spawns.
			resource = sandEffect;
		}

		GameObject instance = Instantiate (resource, fallPos, Quaternion.identity) as GameObject;
		StartCoroutine (DestroyEffect_WithTimer (3.0f, instance));
	}

	IEnumerator DestroyEffect_WithTimer (float time, GameObject obj)
	{
		yield return new WaitForSeconds (time);
		Destroy (obj);
	}

	void DestroyEffect ()
	{
		Destroy (this.currentInstance);
	}

	void PlayHitSoundRandom ()
	{
		m_audio.PlayOneShot (RandomClip ());
	}

	void PlayHitSoundGlass ()
	{
		m_audio.PlayOneShot (hitSe_Glass);
	}

	void PlayHitSoundRock ()
	{
		m_audio.PlayOneShot (hitSe_Rock);
	}

	void PlayHitSoundFabric ()
	{
		m_audio.PlayOneShot (hitSe_Fabric);
	}

	void PlayHitSoundHumanParts ()
	{
		m_audio.PlayOneShot (hitSe_HumanParts);
	}

	//ランダムにクリップを取ってくる
	AudioClip RandomClip ()
	{
		// Random.Range with ints excludes the upper bound, so the index stays within 0 to Length -
		// 1; with 4 clips it yields 0 to 3.
		int audioIndex = Random.Range (0, hitSeList.Length);
		return hitSeList [audioIndex];
	}

}
