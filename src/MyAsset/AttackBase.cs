using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using UnityToolbag;
#endif

using Ungamed.Dismember;

namespace MyAsset
{
	public class AttackBase : MonoBehaviour,  IAttack {
		public string myTagName;

		public enum WeaponName
		{
			OH_Axe,
			OH_Baseballbat,
			Human_Sec,
			Other,
		}
		public WeaponName weaponName;
		public enum WeaponKind
		{
			OneHand,
			TwoHand,
			Gun,
            ThrowingOne,
        }
        public WeaponKind weaponKind;
        public int weaponPower;
        public bool attackEnable;
        public AudioClip hitSE;
        public AudioClip hitPersonSE;
        public AudioClip swingSE;
        public GameObject gripPoint1;
        private WeaponManager m_weaponMgr;
        private AudioSource m_audioSource;
        private Collider m_collider;
        private MeshRenderer m_meshRender;
        private bool m_isHit;
        private GenericDismembering limbScript;

        void Awake ()
        {
            m_audioSource = GetComponent<AudioSource>();
            m_collider = GetComponent<Collider>();
            m_meshRender = GetComponent<MeshRenderer>();
            m_weaponMgr = GetComponentInParent<WeaponManager>();
           
        }

        void Start ()
        {
        }
  
        void Update ()
        {
	    }
        void OnCollisionEnter(Collision c)
        {
        }
        public void Shoot()
        {
            PlaySwingSound();
            attackEnable = true;
        }

        public void Equip()
        {
            m_weaponMgr.nowEquipWeapon = this;
            //must use firstweapon port
            if(weaponKind == WeaponKind.ThrowingOne)
            {
                m_weaponMgr.nowEquipWeapon.attackEnable = false;
            }
            else
            {
                m_weaponMgr.ShowEquipWeapon();
            }
        }
  
        public void HideObject()
        {
            Transform content = this.gameObject.GetComponentInChildren<Transform>();
            if(content.childCount == 0)
            {
                return;
            }
            foreach(Transform child in content)
            {
                child.gameObject.SetActive(false);
            }
        }

        public void ShowObject()
        {
            this.gameObject.SetActive(true);
            Transform content = this.gameObject.GetComponentInChildren<Transform>();
            if(content.childCount == 0)
            {
                return;
            }
            foreach(Transform child in content)
            {
                child.gameObject.SetActive(true);
            }
        }

        void OnTriggerEnter(Collider t)
        {
            if(!attackEnable)
            {
                return;
            }

            if(!m_isHit && t.tag.Contains("Breakable") && t.gameObject.GetComponent<Rigidbody>())
            {
                StartCoroutine(HitAfter());
                t.gameObject.GetComponent<Rigidbody>().AddForce(transform.forward*weaponPower*0.2f, ForceMode.Impulse);
                PlayHitSound();
            }

            if(!m_isHit && t.tag.Contains("Player") && t.gameObject.GetComponent<Rigidbody>())
            {
                StartCoroutine(HitAfter());
                t.gameObject.GetComponent<Rigidbody>().AddForce(transform.forward*weaponPower*0.2f, ForceMode.Impulse);
                PlayHitSound();

                int damage = 50;
                object[] param = new object[] { damage, t.gameObject.transform.position};
                t.gameObject.transform.root.SendMessage("ApplyDamage", param);
            }
        }

        private IEnumerator HitAfter()
        {
            m_isHit = true;
            yield return new WaitForSeconds(1f);
            m_isHit = false;
        }

        public void PlayHitSound()
        {
            m_audioSource.clip = this.hitSE;
            m_audioSource.Play();
        }

        public void PlayHitPersonSound()
        {
            m_audioSource.clip = this.hitPersonSE;
            m_audioSource.Play();
        }
        
        public void PlaySwingSound()
        {
            m_audioSource.clip = this.swingSE;
            m_audioSource.Play();
        }
    }
}
