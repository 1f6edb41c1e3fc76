using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class GameSettings : MonoBehaviour
{

	[SerializeField]
	GameObject m_loadingPanel;

	[SerializeField]
	Slider m_loadingBar;

	AsyncOperation m_async;

	[SerializeField]
	string iosGameId;

	[SerializeField]
	string androidGameId;

	[SerializeField]
	bool enableTestMode = false;


	void Start ()
	{
		m_loadingPanel.SetActive (false);
		string gameId = null;
		// iOS builds use the iOS ID, every other build the Android ID.
#if UNITY_IOS
		gameId = iosGameId;
#else
		gameId = androidGameId;
#endif

		Advertisement.Initialize (gameId, enableTestMode);
	}

	void Update ()
	{
	}

	public void ShowRewardAd ()
	{
		if (Advertisement.IsReady ()) {
			Advertisement.Show ("rewardedVideo");
		}
	}

	public void GoToMainWithAds ()
	{
		// The ad is only started; the scene load below begins without waiting for the ad to
		// finish.
		if (Advertisement.IsReady ()) {
			Advertisement.Show ();
		}

		StartCoroutine (StartLoading ("main"));
	}

	public void Reload ()
	{
		StartCoroutine (StartLoading ("main"));
	}

	public void GameQuit ()
	{
		Application.Quit ();
	}

	IEnumerator StartLoading (string sceneName)
	{
		m_loadingPanel.SetActive (true);

		// The loading panel stays up at least 1 second even when loading is instant.
		yield return new WaitForSeconds (1.0f);
		m_async = SceneManager.LoadSceneAsync (sceneName);
		m_async.allowSceneActivation = false;
		// With activation held back, Unity stops progress at 0.9, so waiting for 1.0 would never
		// end.
		while (m_async.progress < 0.9f) {
			m_loadingBar.value = m_async.progress;
			yield return 0;
		}

		m_loadingBar.value = 1.0f;
		m_async.allowSceneActivation = true;
		yield return m_async;
	}

	/// <summary>
	/// 解像度を中くらいに設定
	/// </summary>
	public void SetResolutionMid ()
	{
		Screen.SetResolution (960, 540, true);
	}

	/// <summary>
	/// 解像度を高く設定
	/// </summary>
	public void SetResolutionHigh ()
	{
		Screen.SetResolution (1920, 1080, true);
	}
}
