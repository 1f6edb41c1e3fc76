/*
 * Turns the camera to face the way the target faces by passing the target's local yaw to
 * MyCameraController.ForceLooking.
 */
using UnityEngine;
using System.Collections;
using RootMotion.Demos;
namespace MyAsset
{
	public class CameraController : MonoBehaviour {
		[SerializeField]private GameObject m_rotateTarget;

		private MyCameraController m_myCamCtrl;
		private CharacterMeleeDemo m_myMelee;

		/// <summary>
		/// Both lookups happen once here, so m_rotateTarget must be assigned before Start.
		/// </summary>
		void Start () {
			m_myCamCtrl = GetComponent<MyCameraController>();
			m_myMelee = m_rotateTarget.GetComponent<CharacterMeleeDemo>();
		}
		
		void Update () {
		}
		public void LookForward()
		{
			m_myCamCtrl.ForceLooking(m_rotateTarget.transform.localEulerAngles.y);
		}
		private IEnumerator look()
		{
			m_myMelee.lookInCameraDirection = true;
			yield return new WaitForSeconds(1f);
			m_myMelee.lookInCameraDirection = false;
		}
	}
}
