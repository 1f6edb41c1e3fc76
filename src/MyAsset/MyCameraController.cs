/*
 * Turns the object to a given yaw while keeping its current pitch and roll.
 */
using UnityEngine;

namespace MyAsset
{
	/// <summary>
	/// カメラの向きの制御
	/// </summary>
	public class MyCameraController : MonoBehaviour
	{
		// 指定したヨー角にカメラを向ける（ピッチはそのまま）
		public void ForceLooking (float yaw)
		{
			Vector3 angles = transform.eulerAngles;
			transform.rotation = Quaternion.Euler (angles.x, yaw, angles.z);
		}
	}
}
