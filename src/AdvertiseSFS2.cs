/*
 * Shows a release notice for a new version in the player's language, and OpenSFS2 opens the store
 * page held in urlSFS2.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvertiseSFS2 : MonoBehaviour {
    public Text textInfo;
    public string urlSFS2 = "https://play.google.com/store/apps/details?id=net.example.sfs2";
	void Start () {
        // Without an assigned Text the notice is skipped rather than throwing.
        if (textInfo != null)
        {
            if (MyAsset.MyCommon.IsJapanese())
            {
                textInfo.text = "スクールファイトシミュレーター２がリリースされました！";
            }
            else
            {
                textInfo.text = "New version is now on release!";
            }
        }
	}

	void Update () {
	}

	public void OpenSFS2()
	{
        Application.OpenURL(urlSFS2);
    }
}
