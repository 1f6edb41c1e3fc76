/*
 * Keeps the player's money in PlayerPrefs under one key, so the balance persists between sessions;
 * each gain plays a sound before it is saved.
 */
using UnityEngine;

public class MoneyManager : RootMotion.Singleton<MoneyManager>
{
	private const string MONEY = "Money";

	[SerializeField]
	AudioClip m_soundGainMoney;

	AudioSource m_audio;

	void Start ()
	{
		m_audio = GetComponent<AudioSource> ();
	}

	void Update ()
	{
	}

	/// <summary>
	/// 所持金
	/// </summary>
	public int GetMoney ()
	{
		// A missing key returns 0, so a new player starts with no money.
		return PlayerPrefs.GetInt (MONEY);
	}

	/// <summary>
	/// お金を増やす
	/// </summary>
	/// <param name="money">Money.</param>
	public void IncreaseMoney (int money)
	{
		m_audio.PlayOneShot (m_soundGainMoney);
		PlayerPrefs.SetInt (MONEY, GetMoney () + money);
	}

	/// <summary>
	/// お金を減らす
	/// </summary>
	/// <param name="money">Money.</param>
	public void DecreaseMoney (int money)
	{
		// The result is stored as is, so taking more than the balance leaves a negative value.
		PlayerPrefs.SetInt (MONEY, GetMoney () - money);
	}
}
