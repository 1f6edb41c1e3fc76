/*
 * Turns a fast hit on a target-layer body into damage: when damage is enabled and the other
 * collider has a rigidbody moving at 7 units per second or more, its root gets an ApplyDamage
 * message and the hit clip plays.
 */
using RootMotion;
using UnityEngine;

public class Damager : MonoBehaviour
{
  public bool canApplyDamage;
  public MyAsset.MyCommon.HowAttackKind kind;
  public GameObject whoes;
  public LayerMask targetLayers;

  public float damageMultiplier;

  public AudioClip soundHit;
  public AudioClip soundClash;

  private AudioSource m_audio;
  void Start()
  {
    m_audio = GetComponent<AudioSource>();
    if (damageMultiplier <= 0) { damageMultiplier = 1; }
  }

  // Update is called once per frame
  void Update()
  {

  }

  void OnCollisionEnter(Collision col)
  {
    if (targetLayers.Contains(col.gameObject.layer))
    {
      if (!canApplyDamage)
      {
        return;
      }

      if (col.rigidbody == null) {
        return;
      }

      float vel = col.rigidbody.velocity.magnitude;
      if (vel >= 7)
      {
        // Damage scales with the other body's speed, e.g. a speed of 10 and a multiplier of 1.5
        // give 15.
        float damage = col.rigidbody.velocity.magnitude * damageMultiplier;
        col.transform.root.SendMessage("ApplyDamage", new object[] { damage, col.gameObject.transform.position, kind, whoes});
        m_audio.PlayOneShot(soundHit, 1.2f);
      }
    }
  }
}
