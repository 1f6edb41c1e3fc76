/*
 * Plays a sound chosen by tag. PlaySound walks the tag-to-clip pairs in order and plays the first
 * match once on the AudioSource taken in Start; an unknown tag plays nothing.
 */
using UnityEngine;

namespace MyAsset
{
	/// <summary>
	/// 叩いた物のタグごとの音（PropShootableが名前"HitSoundManager"で探す）
	/// </summary>
	public class HitSoundManager : MonoBehaviour
	{
		[System.Serializable]
		public class TagSound
		{
			public string tag;
			public AudioClip clip;
		}

		[SerializeField]
		TagSound[] m_tagSounds;
		AudioSource m_audio;

		void Start ()
		{
			m_audio = GetComponent<AudioSource> ();
		}

		public void PlaySound (string tag)
		{
			foreach (TagSound tagSound in m_tagSounds) {
				if (tagSound.tag.Equals (tag)) {
					m_audio.PlayOneShot (tagSound.clip);
					break;
				}
			}
		}
	}
}
