/*
 * Turns on a set of spawners and switches background music while the player, or a vehicle tagged
 * PlayerCar, is inside this trigger. Entering shows each spawner's objects and plays bgm, or the
 * field music when bgm is unset. Leaving hides the objects and goes back to the field music.
 */
using UnityEngine;

namespace MyAsset
{
    public class SpawnTrigger : MonoBehaviour
    {
        public Spawner[] spawners;
        public AudioClip bgm;

        /// <summary>
        /// Guards against repeated enter or exit events, such as those from several colliders of
        /// the same player, so the spawners switch once per visit.
        /// </summary>
        private bool m_in;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        private void OnTriggerEnter(Collider other)
        {
            if (m_in)
            {
                return;
            }

            // The player is matched by root name, while a vehicle is matched by the root tag that
            // RideVehicleTrigger sets to PlayerCar during a ride.
            if (other.transform.root.name.Equals("Player") || (other.transform.root.tag.Equals("PlayerCar")))
            {
                m_in = true;

                for (int n = 0; n < spawners.Length; n++)
                {
                    spawners[n].ShowSpawnObjects();
                }
                if (bgm != null)
                {
                    RootMotion.Singleton<MyBgmManager>.instance.PlayBgm(bgm);
                }
                else
                {
                    RootMotion.Singleton<MyBgmManager>.instance.PlayField();
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (m_in == false)
            {
                return;
            }

            if (other.transform.root.name.Equals("Player") || (other.transform.root.tag.Equals("PlayerCar")))
            {
                m_in = false;

                for (int n = 0; n < spawners.Length; n++)
                {
                    spawners[n].HideSpawnObjects();
                }

                RootMotion.Singleton<MyBgmManager>.instance.PlayField();
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            return;
        }
    }
}
