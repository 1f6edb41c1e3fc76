/*
 * Runs a train back and forth between two stations along the z axis. Two coroutines started in
 * Start share state with FixedUpdate. DrivingControl waits at a station and then departs, while
 * SpeedUpControl ramps currentSpeed up or down every 0.1 s. MoveControl moves the train and its
 * passengers each physics step until IsArrival holds, then stops and opens the doors. Arrival
 * flips direction, and the next Departure picks stationTo or stationFrom from that direction as
 * the new destination.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MyAsset
{
    public class TrainManager : MonoBehaviour
    {
        public float maxSpeed = 1f;
        /// <summary>
        /// Wait at a station, counted in the one-second ticks of DrivingControl.
        /// </summary>
        public float remainForDeparture = 15;

        public AudioClip soundDoorOpen;
        public AudioClip soundDoorClose;
        public AudioClip soundDeparture;
        public AudioClip soundRunning;
        public AudioClip soundArrival;

        public bool isRunning;
        /// <summary>
        /// Distance from the destination within which SpeedUpControl brakes; Start sets it to
        /// maxSpeed * 300, which is 300 units for the default maxSpeed of 1.
        /// </summary>
        public float beginSpeedDownDistance;
        public float currentRemainForDeparture;
        /// <summary>
        /// Units moved along z per FixedUpdate, not per second.
        /// </summary>
        public float currentSpeed = 0f;

        public enum Direction { Forward, Back }
        public Direction direction;
        /// <summary>
        /// Must be assigned before Start, because DrivingControl checks arrival against it from its
        /// first tick.
        /// </summary>
        public GameObject destination;
        public GameObject stationFrom;
        public GameObject stationTo;
        [SerializeField]
        private GameObject m_trainObject;
        [SerializeField]
        private List<GameObject> m_passengers;
        [SerializeField]
        private List<RootMotion.Dynamics.PuppetMaster> m_passengersPuppet;

        private AudioSource m_audio;
        private Animator m_anim;

        /// <summary>
        /// Holds +1 or -1, refreshed every frame from direction and multiplied into each step.
        /// </summary>
        private int m_currentDir = 0;
        private bool m_isDoorOpen = false;
        private bool m_nowSpeedDown = false;

        // Use this for initialization
        void Start()
        {
            this.m_audio = GetComponent<AudioSource>();
            this.m_anim  = GetComponent<Animator>();
            m_passengers = new List<GameObject>();
            m_passengersPuppet = new List<RootMotion.Dynamics.PuppetMaster>();
            beginSpeedDownDistance = (maxSpeed * 300);
            // With the count at 0 and the doors opened below, the first departure follows the same
            // wait as at any station.
            currentRemainForDeparture = 0;

            this.StartCoroutine(SpeedUpControl());
            this.StartCoroutine(DrivingControl());

            // begin this
            DoorOpen();
        }

        // Update is called once per frame
        void Update()
        {
            m_currentDir = (direction == Direction.Forward) ? 1 : -1;
        }

        void FixedUpdate()
        {
            MoveControl();
        }

        IEnumerator DrivingControl()
        {
            while (true)
            {
                // With remainForDeparture at 15, the count goes from 0 to 15 over 15 ticks and the
                // 16th tick closes the doors. Departure runs 5 seconds later, about 21 seconds
                // after arrival.
                yield return new WaitForSecondsRealtime(1f);
                // 到着します！
                if (IsArrival())
                {
                    if (remainForDeparture <= currentRemainForDeparture)
                    {
                        DoorClose();
                        // This wait runs inside the loop, so no counting happens while the doors
                        // close.
                        yield return new WaitForSecondsRealtime(5f);
                        Departure();
                    }
                    else
                    {
                        currentRemainForDeparture++;
                    }
                }
            }
        }

        private void MoveControl()
        {
            if (isRunning)
            {
                // 到着します！
                if (IsArrival())
                {
                    // Speed and the wait counter reset on arrival, so the next departure starts
                    // from rest and waits the full time.
                    currentSpeed = .0f;
                    currentRemainForDeparture = 0;
                    Arrival();
                    m_nowSpeedDown = false;

                    return;
                }
                else
                {
                    MoveTrain();
                    MovePassenger();
                    // Recomputed after each step; SpeedUpControl reads it to choose between
                    // accelerating and braking.
                    m_nowSpeedDown = IsNear();
                }
            }
            else
            {
                currentSpeed = .0f;
            }
        }

        private GameObject GetDestination()
        {
            if (direction == Direction.Forward)
            {
                return stationTo;
            }
            else
            {
                return stationFrom;
            }
        }

        /// <summary>
        /// The train counts as arrived when its z is within 5 units of the destination's, e.g. 95
        /// to 105 for a destination at z 100.
        /// </summary>
        private bool IsArrival()
        {
            var span = 5f;
            return ((destination.transform.position.z-span) <= m_trainObject.transform.position.z) &&
                    (m_trainObject.transform.position.z <= (destination.transform.position.z + span));
        }

        private bool IsNear()
        {
            return Mathf.Abs(destination.transform.position.z - m_trainObject.transform.position.z) <= beginSpeedDownDistance;
        }

        /// <summary>
        /// Every 0.1 real seconds the speed moves by 0.01, so reaching maxSpeed 1 from rest takes
        /// about 10 seconds. Braking stops once speed drops below 0.25, which keeps the train
        /// creeping into the station.
        /// </summary>
        IEnumerator SpeedUpControl()
        {
            while(true)
            {
                if(m_nowSpeedDown)
                {
                    if ((isRunning) && (0.25f <= currentSpeed))
                    {
                        currentSpeed -= 0.01f;
                    }
                }
                else
                {
                    if ((isRunning) && (currentSpeed <= maxSpeed))
                    {
                        currentSpeed += 0.01f;
                    }
                }

                yield return new WaitForSecondsRealtime(0.1f);
            }
        }

        private void MoveTrain()
        {
            // Only z changes; MovePassenger gives passengers the same offset, so they keep their
            // place relative to the train.
            m_trainObject.transform.position += new Vector3(0, 0, currentSpeed * m_currentDir);
        }

        private void MovePassenger()
        {
            for (int i=0; i<m_passengers.Count; i++)
            {
                m_passengers[i].transform.position += new Vector3(0, 0, currentSpeed * m_currentDir);
            }
        }

        void OnCollisionStay(Collision collision)
        {
        }

        void OnTriggerStay(Collider other)
        {
        }

        void OnTriggerEnter(Collider other)
        {
            // 乗客が乗りました
            if (other.transform.tag.Contains("Player"))
            {
                Debug.Log("Passenger In: "+ other.gameObject.transform.root.name + " - " + other.transform.name);
                this.m_passengers.Add(other.gameObject);

                if (other.gameObject.transform.root.name.Equals("Player"))
                {
                    // Only an object whose root is named "Player" records this challenge.
                    RootMotion.Singleton<ChallengeRecordManager>.instance.DoneGetInTrain();
                }
            }
        }

        void OnTriggerExit(Collider other)
        {
            // 乗客が降りました
            if (other.transform.tag.Contains("Player"))
            {
                Debug.Log("Passenger Out: " + other.gameObject.transform.root.name + " - " + other.transform.name);
                this.m_passengers.Remove(other.gameObject);
                // On leaving, the passenger's PuppetMaster found under its root is switched to
                // Active mode, so one must exist.
                other.gameObject.transform.root.GetComponentInChildren<RootMotion.Dynamics.PuppetMaster>().mode = RootMotion.Dynamics.PuppetMaster.Mode.Active;
            }
        }

        /// <summary>
        /// The m_isDoorOpen guard keeps a second open or close from replaying the animation trigger
        /// and the sound.
        /// </summary>
        public void DoorOpen()
        {
            if(this.m_isDoorOpen)
            {
                return;
            }

            this.m_anim.SetTrigger("DoorOpen");
            this.m_audio.loop = false;
            this.m_audio.PlayOneShot(soundDoorOpen);
            m_isDoorOpen = true;
        }

        public void DoorClose()
        {
            if (!this.m_isDoorOpen)
            {
                return;
            }

            this.m_anim.SetTrigger("DoorClose");
            this.m_audio.loop = false;
            this.m_audio.PlayOneShot(soundDoorClose);
            m_isDoorOpen = false;
        }

        public void Departure()
        {
            if (this.m_isDoorOpen)
            {
                this.DoorClose();
            }

            // direction was flipped at the last Arrival, so this picks the station the train did
            // not just reach.
            this.destination = GetDestination();
            this.m_audio.loop = false;
            this.m_audio.PlayOneShot(soundDeparture);
            this.isRunning = true;
            // The departure one-shot plays over the looping running clip started here.
            this.SoundRunning();
        }

        public void Arrival()
        {
            if (!this.m_isDoorOpen)
            {
                this.DoorOpen();
            }

            this.m_audio.loop = false;
            this.m_audio.PlayOneShot(soundArrival);
            this.isRunning = false;
            // Flipping direction here is what makes the next Departure head back.
            this.ChangeDirection();
        }

        public void ChangeDirection()
        {
            this.direction = (direction == Direction.Forward) ? Direction.Back : Direction.Forward;
        }

        private void SoundRunning()
        {
            this.m_audio.loop = true;
            this.m_audio.clip = soundRunning;
            this.m_audio.Play();
        }
    }
}
