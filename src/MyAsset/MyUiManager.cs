/*
 * Switches between a walking panel and a vehicle panel; each call shows one of them and hides the
 * other, so exactly one stays visible.
 */
using UnityEngine;

namespace MyAsset
{
	/// <summary>
	/// 歩き用と乗り物用のUIパネルの切り替え
	/// </summary>
	public class MyUiManager : MonoBehaviour
	{
		[SerializeField]
		GameObject m_panelWalk;
		[SerializeField]
		GameObject m_panelVehicle;

		public void ShowPanelWalkMode ()
		{
			m_panelWalk.SetActive (true);
			m_panelVehicle.SetActive (false);
		}

		public void ShowPanelVehicleMode ()
		{
			m_panelWalk.SetActive (false);
			m_panelVehicle.SetActive (true);
		}
	}
}
