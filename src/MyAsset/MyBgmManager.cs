/*
 * Plays one background track at a time on this object's AudioSource, with shortcut methods for the
 * field, battle, boss and game-over clips.
 */
using UnityEngine;

namespace MyAsset
{
	public class MyBgmManager : RootMotion.Singleton<MyBgmManager>
	{
		public AudioClip field;

		public AudioClip battle;

		public AudioClip battleBoss;

		public AudioClip gameOver;

		MyBgmManager m_bgmMgr;

		/// <summary>
		/// The field is static, so every instance shares the source assigned by whichever Start ran
		/// last.
		/// </summary>
		static AudioSource m_audio;

		void Start ()
		{
			m_audio = GetComponent<AudioSource> ();
		}

		void Update ()
		{
		}

		public void PlayBgm (AudioClip audio)
		{
			// A request for the clip that is already playing is ignored, so the track does not
			// restart from the beginning.
			if (audio.Equals (m_audio.clip) && m_audio.isPlaying) {
				return;
			}

			m_audio.clip = audio;
			m_audio.Play ();
		}

		public void PlayGameOver ()
		{
			PlayBgm (gameOver);
		}

		public void PlayField ()
		{
			PlayBgm (field);
		}

		public void PlayBattle ()
		{
			PlayBgm (battle);
		}

		public void PlayBattleBoss ()
		{
			PlayBgm (battleBoss);
		}
	}
}
