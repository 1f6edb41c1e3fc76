using UnityEngine;
using UnityEngine.UI;

public class MyGameManager : RootMotion.Singleton<MyGameManager> {

    [SerializeField] private GameObject m_panelGameOver;
    [SerializeField] private Text m_textGameOver;

    // Use this for initialization
    void Start () {
        // Hidden at start; ShowGameOver sets the text and shows it.
        m_panelGameOver.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ShowGameOver()
    {
        m_textGameOver.text = "Game Over";
        m_panelGameOver.SetActive(true);
    }
}
