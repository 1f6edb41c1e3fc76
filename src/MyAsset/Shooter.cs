/*
 * Fires a projectile on each Shooting call. It spawns the prefab at shootPoint, sets its velocity
 * to this object's forward direction times shootableSpeed, calls Shoot on its AttackBase and plays
 * the shot sound, and a coroutine destroys the projectile 4 seconds later.
 */
using UnityEngine;
using System.Collections;

namespace MyAsset
{
    public class Shooter : MonoBehaviour
    {
        public GameObject shootPoint;
        public GameObject shootablePrefab;
        public AudioClip shootSound;
        public float shootableSpeed;

        private AudioSource m_audio;

        // Use this for initialization
        void Start()
        {
            m_audio = GetComponent<AudioSource>();
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void Shooting()
        {
            GameObject shootableObj = Instantiate(shootablePrefab, shootPoint.transform.position, Quaternion.identity);
            shootableObj.transform.position = shootPoint.transform.position;
            // The prefab must carry a Rigidbody and an AttackBase; otherwise GetComponent returns
            // null and these lines throw.
            shootableObj.GetComponent<Rigidbody>().velocity = this.gameObject.transform.forward * shootableSpeed;
            shootableObj.GetComponent<AttackBase>().Shoot();
            m_audio.PlayOneShot(this.shootSound, 1.0f);

            StartCoroutine(DestroyObject(shootableObj, 4.0f));
        }

        private System.Collections.IEnumerator DestroyObject(GameObject obj, float interval)
        {
            // Uses scaled time, so the lifetime stretches when Time.timeScale is lowered; the wait
            // ends without destroying if this shooter is destroyed or deactivated first.
            yield return new WaitForSeconds(interval);
            Destroy(obj);
        }
    }
}
