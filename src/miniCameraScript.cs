/*
 * Keeps the minimap camera above the target after it has moved this frame, copying its x, z and
 * yaw while keeping the camera's own height and tilt.
 */
using UnityEngine;

public class miniCameraScript : MonoBehaviour {

        public Transform MiniMapTarget;

        void Update () {
    
        }

        void LateUpdate ()
        {
            transform.position = new Vector3(MiniMapTarget.position.x, transform.position.y, MiniMapTarget.position.z);
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, MiniMapTarget.eulerAngles.y, transform.eulerAngles.z);

        }
}
