/*
 * Lets the player get into and out of a vehicle through a trigger zone and touch buttons. Entering
 * the trigger shows the get-in button and text and sets m_nowRideReady; Update then polls the
 * TouchControlsKit getInBtn and getOffBtn actions to call RideOn or GetOut. RideOn hides the
 * player, switches camera, driving, damage, listener and UI to vehicle mode and tags the root
 * PlayerCar. GetOut reverses these and shows the player at the vehicle's position. While riding,
 * an engine clip or a driving clip plays depending on whether the vehicle was standing on the
 * previous frame.
 */
using UnityEngine;

namespace MyAsset
{
    public class RideVehicleTrigger : MonoBehaviour
    {
        public string name;

        public AlternativeHealthManager altHelthMgr;
        public Damager damager;
        public WheelDrive wheelDrive;
        public GameObject dummyTyre;
        public UnityEngine.UI.Text textInfo;
        public GameObject btnRide;
        [SerializeField]
        private MyUiManager m_uiMgr;
        [SerializeField]
        private AudioListener m_audioListener;

        /// <summary>
        /// True between RideOn and GetOut; controls sound playback and whether getOffBtn is polled.
        /// </summary>
        public bool nowRiding;
        /// <summary>
        /// True while the player is inside the trigger or right after GetOut, and enables the
        /// get-in check in Update.
        /// </summary>
        [SerializeField]
        private bool m_nowRideReady;

        public GameObject camera;
        public AudioClip soundEngine;
        public AudioClip soundDriving;
        private AudioSource m_audio;

        [SerializeField]
        private Rigidbody m_vehicleBody;
        /// <summary>
        /// Speed from the previous frame; 0 means the vehicle was standing, which selects the
        /// engine clip over the driving clip.
        /// </summary>
        private float m_currentSpeed;

        // Use this for initialization
        void Start()
        {
            m_audio = GetComponent<AudioSource>();

            if (textInfo == null)
            {
                textInfo = GameObject.Find("_TCKCanvas/TextInfo").GetComponent<UnityEngine.UI.Text>();
            }
            if (btnRide == null)
            {
                btnRide = GameObject.Find("_TCKCanvas/PanelWalk/getInBtn");
            }
            // HideRideInfo also shows the dummy tyre, so the vehicle starts in its parked look
            // with driving and camera off.
            HideRideInfo();
            wheelDrive.enabled = false;
            camera.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            PlaySound();

            if (m_nowRideReady)
            {
                if (TouchControlsKit.TCKInput.GetAction("getInBtn", TouchControlsKit.EActionEvent.Down))
                {
                    RideOn();
                }
            }

            if (nowRiding)
            {
                if (TouchControlsKit.TCKInput.GetAction("getOffBtn", TouchControlsKit.EActionEvent.Down))
                {
                    GetOut();
                }
            }
        }

        private void PlaySound()
        {
            if (nowRiding == false)
            {
                m_audio.Stop();
                return;
            }

            // Example: standing still (speed 0) stops audio; on the first moving frame after a
            // stop the engine clip plays, and on later frames the driving clip plays.
            float vel = m_vehicleBody.velocity.magnitude;
            if (0f < vel)
            {
                if (m_currentSpeed <= 0)
                {
                    SoundEngine();
                }
                else
                {
                    SoundDriving();
                }
            }
            else
            {
                m_audio.Stop();
            }

            // Stored after the choice, so the next frame compares against this frame's speed.
            m_currentSpeed = vel;
        }

        private void SoundEngine()
        {
            // PlayOneShot clips are not restarted while one is playing, so the engine clip
            // finishes before the driving clip takes over, and clips do not stack.
            if (m_audio.isPlaying)
            {
                return;
            }

            m_audio.PlayOneShot(this.soundEngine);
        }

        private void SoundDriving()
        {
            if (m_audio.isPlaying)
            {
                return;
            }

            m_audio.PlayOneShot(this.soundDriving, 1.5f);
        }

        private void OnTriggerEnter(Collider other)
        { 
            // Only colliders whose root object is named exactly Player show or hide the prompt.
            if (other.transform.root.name.Equals("Player"))
            {
                ShowRideInfo();
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.transform.root.name.Equals("Player"))
            {
                HideRideInfo();
            }
        }

        void OnCollisionEnter(Collision collision)
        {
        }

        void OnCollisionExit(Collision collision)
        {
        }

        private void ShowRideInfo()
        {
            this.btnRide.SetActive(true);
            this.textInfo.text = this.name + "\n<Press GetIn>";
            m_nowRideReady = true;
        }

        private void HideRideInfo()
        {
            this.dummyTyre.SetActive(true);
            this.btnRide.SetActive(false);
            this.textInfo.text = string.Empty;
            m_nowRideReady = false;
        }

        public void RideOn()
        {
            this.camera.SetActive(true);
            this.dummyTyre.SetActive(false);
            // While riding, the vehicle's AlternativeHealthManager points at the player's health
            // manager, and the PlayerCar tag set below lets tag-based triggers react to the
            // vehicle.
            this.altHelthMgr.healthMgr = MyCommon.GetPlayerHealthManager();
            MyCommon.HidePlayerObject();
            MyCommon.GetPlayerObject().transform.parent = this.transform.parent;
            this.textInfo.text = string.Empty;
            this.wheelDrive.enabled = true;
            this.nowRiding = true;
            this.gameObject.transform.root.tag = "PlayerCar";
            m_uiMgr.ShowPanelVehicleMode();
            m_audioListener.enabled = true;
            this.damager.canApplyDamage = true;
            RootMotion.Singleton<ChallengeRecordManager>.instance.DoneGetInCar();
        }

        public void GetOut()
        {
            this.camera.SetActive(false);
            Vector3 rideVehiclePos = this.gameObject.transform.position;
            MyCommon.ShowPlayerObject(rideVehiclePos);
            MyCommon.GetPlayerObject().transform.parent = null;
            // With the parent cleared, this local rotation is the world rotation: a 180° turn
            // about the y axis.
            MyCommon.GetPlayerObject().transform.localRotation = new Quaternion(0, 1, 0, 0);
            this.altHelthMgr.healthMgr = null;
            // Re-arms the get-in prompt because the player appears at the vehicle; the dummy tyre
            // stays hidden until the player leaves the trigger and HideRideInfo runs.
            ShowRideInfo();
            this.wheelDrive.enabled = false;
            this.nowRiding = false;
            this.gameObject.transform.root.tag = "Untagged";
            // Reset so the engine clip plays first on the next ride.
            m_currentSpeed = 0;
            m_uiMgr.ShowPanelWalkMode();
            m_audioListener.enabled = false;
            this.damager.canApplyDamage = false;
        }
    }
}
