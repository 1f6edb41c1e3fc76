using UnityEngine;

/// <summary>
/// Plays a sound on every collision at this object's position and full volume, regardless of speed
/// or layer.
/// </summary>
public class EasySound : MonoBehaviour {
	public AudioClip sound;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnCollisionEnter(Collision col){
		AudioSource.PlayClipAtPoint(sound, this.gameObject.transform.position, 1.0f);
	}
}
