/*
 * Hides every listed part at start. When isRandom is set, it then shows all parts of one randomly
 * chosen set, or no set at all.
 */
using UnityEngine;

[System.Serializable]
public class SetupParts
{
	public GameObject[] parts;
}

/// <summary>
/// Mobパーツ設定（人、車など）スクリプト
/// </summary>
public class MobPartsSetupper : MonoBehaviour
{
	public bool isRandom;
	// Partsセットアップ
	public SetupParts[] setPartses;

	// Use this for initialization
	void Start ()
	{
		Init ();
		if (isRandom) {
			PartsRandomSetup ();
		}
	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void Init ()
	{
		for (int i = 0; i < setPartses.Length; i++) {
			for (int j = 0; j < setPartses [i].parts.Length; j++) {
				setPartses [i].parts [j].SetActive (false);
			}
		}
	}

	public void PartsRandomSetup ()
	{
		if (setPartses.Length == 0) {
			return;
		}
		// The upper bound is exclusive, so the result runs from 0 to Length; with 3 sets, the
		// value 3 means no set is shown, a 1 in 4 chance.
		int setNum = Random.Range (0, setPartses.Length + 1);
		if (setNum == setPartses.Length) {
			return;
		}

		for (int i = 0; i < setPartses [setNum].parts.Length; i++) {
			setPartses [setNum].parts [i].SetActive (true);
		}
	}
}
