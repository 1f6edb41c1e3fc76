/*
 * Floats a damage number: ShowDamage sets the text, and while the text is non-empty LateUpdate
 * fades it, turns it to face the main camera and lifts it. Once alpha drops below zero, Init
 * resets position, text and alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyAsset
{
  public class DamageUI : MonoBehaviour
  {
    private Text damageText;
    private float alpha;
    private Vector3 m_basePosition;
    private Color m_baseColor;
    private float fadeOutSpeed = 0.5f;
    [SerializeField] private float moveValue = 0.4f;

    // Use this for initialization
    void Start()
    {
      damageText = GetComponent<Text>();
      m_basePosition = transform.localPosition;
      m_baseColor = damageText.color;
      Init();
    }

    // Update is called once per frame
    void LateUpdate()
    {
      if (!damageText.text.Equals(string.Empty))
      {
        // fade out
        alpha -= fadeOutSpeed * Time.deltaTime;
        damageText.color = new Color(m_baseColor.r, m_baseColor.g, m_baseColor.b, alpha);

        // rotate
        transform.rotation = Camera.main.transform.rotation;

        // move up
        transform.position += (Vector3.up * moveValue) * Time.deltaTime;

        if (alpha < 0f)
        {
          Init();
        }
      }
    }

    public void ShowDamage(int damage)
    {
      damageText.text = damage.ToString();
    }

    private void Init()
    {
      transform.localPosition = m_basePosition;
      damageText.text = string.Empty;
      alpha = 1f;
    }
  }
}
