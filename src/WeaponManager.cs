/*
 * Tracks the equipped weapon among weaponList and plays one-handed attack animations.
 * ShowEquipWeapon hides every weapon and shows the list entry whose weaponName matches the
 * equipped one, and Drop unequips and hides them all. Attack1 and Attack2 fire an animator trigger
 * only when a weapon is equipped and no attack began in the last 0.25 seconds.
 */
using System.Collections;
using UnityEngine;

public class WeaponManager : MonoBehaviour
{
    public GameObject shootPoint;
    public MyAsset.AttackBase nowEquipWeapon;
    public MyAsset.AttackBase[] weaponList;

    public GameObject rightHand;
    public GameObject leftHand;

    private Animator m_anim;
    private bool m_NowAttacking;

    void Awake()
    {
        // Fetched in Awake, before any Start runs, so the animator is ready for early attack
        // calls.
        m_anim = this.gameObject.GetComponent<Animator>();
    }

    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
    }

    public void Drop()
    {
        if (nowEquipWeapon != null)
        {
            Debug.Log("Drop!");
            nowEquipWeapon = null;
            HideAllWeapon();
        }
    }

    public void HideAllWeapon()
    {
        foreach (var weapon in weaponList)
        {
            weapon.HideObject();
        }
    }

    /// <summary>
    /// nowEquipWeapon must be non-null here and is replaced by the matching list entry, so an
    /// equipped reference from elsewhere is swapped for the instance in weaponList. With no match,
    /// every weapon stays hidden.
    /// </summary>
    public void ShowEquipWeapon()
    {
        HideAllWeapon();

        foreach (var weapon in weaponList)
        {
            if (weapon.weaponName == nowEquipWeapon.weaponName)
            {
                Debug.Log("[abName]" + weapon.gameObject.name);
                this.nowEquipWeapon = weapon;
                weapon.ShowObject();
                break;
            }
            weapon.HideObject();
        }
    }

    IEnumerator DestroyObject(GameObject obj, float interval)
    {
        yield return new WaitForSeconds(interval);

        Destroy(obj);
    }

    public void Attack1()
    {
        // A call during the 0.25-second window is dropped, not queued.
        if (m_NowAttacking)
        {
            return;
        }
        if (nowEquipWeapon != null)
        {
            StartCoroutine(DoOneHandAttack1());
        }
    }

    public void Attack2()
    {
        if (m_NowAttacking)
        {
            return;
        }
        if (nowEquipWeapon != null)
        {
            StartCoroutine(DoOneHandAttack2());
        }
    }

    IEnumerator DoOneHandAttack1()
    {
        m_NowAttacking = true;
        m_anim.SetTrigger("Attack1");
        yield return new WaitForSeconds(0.25f);

        m_NowAttacking = false;
    }

    IEnumerator DoOneHandAttack2()
    {
        m_NowAttacking = true;
        m_anim.SetTrigger("Attack2");
        yield return new WaitForSeconds(0.25f);

        m_NowAttacking = false;
    }
}
