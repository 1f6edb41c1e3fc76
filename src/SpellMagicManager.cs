/*
 * Plays two spell sequences on a character using pooled effect objects. SpellAttack starts the
 * animation and puts a charge effect on each hand, and SpellShooting launches a projectile
 * forward. Spelling starts the second animation, whose three steps run through SpellingStep1 to
 * SpellingStep3 and place effects at the foot, at the spine and then at each shoot point in turn.
 * DestroyObject hands every spawned object back to the Opsive ObjectPool after a fixed delay.
 */
using UnityEngine;
using System.Collections;

public class SpellMagicManager : MonoBehaviour {

    public GameObject rightHand;
    public GameObject leftHand;
    public GameObject spine;
    public GameObject footStep;

    public GameObject shootPoint;

    [SerializeField]
    private Animator m_anim;
    // for SpellAttack
    [SerializeField]
    private GameObject m_chargeEffectPrefab;
    [SerializeField]
    private GameObject m_shootablePrefab;
    // for SpellAttack2
    [SerializeField]
    private GameObject m_effectStep1;
    [SerializeField]
    private GameObject m_effectStep2;
    [SerializeField]
    private GameObject m_effectStep3;
    [SerializeField]
    private GameObject m_effectPoint;
    [SerializeField]
    private GameObject[] m_effectShootPoints;

    [SerializeField]
    private AudioClip m_soundSpell;
    [SerializeField]
    private AudioClip m_soundStep1;
    [SerializeField]
    private AudioClip m_soundStep2;
    [SerializeField]
    private AudioClip m_soundStep3;

    private AudioSource m_audio;
    private Vector3 m_SpawnPosition;

    void Start () {
        m_audio = this.GetComponent <AudioSource>();
        // Read once here; every pooled spawn uses this local offset as its first position before
        // moving to its real anchor, so m_effectPoint must be assigned.
        m_SpawnPosition = m_effectPoint.transform.localPosition;
    }

    void Update () {
    }

    public void SpellAttack()
    {
        m_anim.SetTrigger("SpellAttack");
        m_audio.PlayOneShot(m_soundSpell);
        var obj1 = Opsive.ThirdPersonController.ObjectPool.Instantiate(m_chargeEffectPrefab, m_SpawnPosition, Quaternion.identity);
        obj1.transform.position = rightHand.transform.position;
        // Parenting the effect to the hand makes it follow the hand until it returns to the pool
        // 1.5 seconds later.
        obj1.transform.parent = rightHand.transform;

        var obj2 = Opsive.ThirdPersonController.ObjectPool.Instantiate(m_chargeEffectPrefab, m_SpawnPosition, Quaternion.identity);
        obj2.transform.position = leftHand.transform.position;
        obj2.transform.parent = leftHand.transform;

        this.StartCoroutine(DestroyObject(obj1, 1.5f));
        this.StartCoroutine(DestroyObject(obj2, 1.5f));
    }

    public void SpellShooting()
    {
        var obj = Opsive.ThirdPersonController.ObjectPool.Instantiate(m_shootablePrefab, shootPoint.transform.position, Quaternion.identity);
        obj.transform.position = shootPoint.transform.position;
        var objRigidbody = obj.GetComponent<Rigidbody>();
        // Launched at 20 units per second along the character's facing, and AttackBase.Shoot is
        // called after the velocity is set; the prefab must carry a Rigidbody and an AttackBase.
        objRigidbody.velocity = this.gameObject.transform.forward * 20;
        obj.GetComponent<MyAsset.AttackBase>().Shoot();
        this.StartCoroutine(DestroyObject(obj, 5));
    }

    public void Spelling()
    {
        m_anim.SetTrigger("SpellAttack2");
    }

    public void SpellingStep1()
    {
        this.StartCoroutine(DoSpellStep1());
    }

    public void SpellingStep2()
    {
        this.StartCoroutine(DoSpellStep2());
    }

    public void SpellingStep3()
    {
        this.StartCoroutine(DoSpellStep3());
    }

    IEnumerator DoSpellStep1()
    {
        Quaternion rotation = new Quaternion(0f, 45f, -45f, 1f);
        var obj = Opsive.ThirdPersonController.ObjectPool.Instantiate(m_effectStep1, m_SpawnPosition, rotation);
        obj.transform.position = footStep.transform.position;
        obj.transform.parent = footStep.transform;
        m_audio.PlayOneShot(m_soundStep1);
        this.StartCoroutine(DestroyObject(obj, 2f));
        yield return new WaitForSeconds(1.0f);
    }

    IEnumerator DoSpellStep2()
    {
        var obj = Opsive.ThirdPersonController.ObjectPool.Instantiate(m_effectStep2, m_SpawnPosition, Quaternion.identity);
        obj.transform.position = spine.transform.position;
        obj.transform.parent = spine.transform;
        m_audio.PlayOneShot(m_soundStep2);
        this.StartCoroutine(DestroyObject(obj, 2f));
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Waits 1.5 s, then fires one effect per shoot point 0.15 s apart; with four points, the last
    /// one fires 1.5 + 3 × 0.15 = 1.95 s after the call. Each effect returns to the pool 3 s after
    /// it is spawned.
    /// </summary>
    IEnumerator DoSpellStep3()
    {
        yield return new WaitForSeconds(1.5f);

        for (int i=0; i < m_effectShootPoints.Length; i++)
        {
            var obj = Opsive.ThirdPersonController.ObjectPool.Instantiate(m_effectStep3, m_SpawnPosition, Quaternion.identity);
            obj.transform.position = m_effectShootPoints[i].transform.position;
            var objAttack = obj.GetComponent<MyAsset.AttackBase>();
            objAttack.Shoot();
            m_audio.PlayOneShot(m_soundStep3);
            this.StartCoroutine(DestroyObject(obj, 3f));
            yield return new WaitForSeconds(0.15f);
        }
    }

    /// <summary>
    /// Returns the object to the pool rather than destroying it; the wait runs in scaled time.
    /// </summary>
    IEnumerator DestroyObject(GameObject obj, float interval)
    {
        yield return new WaitForSeconds(interval);
        
        Opsive.ThirdPersonController.ObjectPool.Destroy(obj);
    }

}
