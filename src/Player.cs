/*
 * Tank-style control: the horizontal axis turns the object about y at turningSpeed degrees per
 * second and the vertical axis moves it along its own forward at movementSpeed units per second.
 */
using UnityEngine;

public class Player : MonoBehaviour {

        public float movementSpeed = 10f;
        public float turningSpeed = 60f;

        void Update ()
        {
            float horizontal = Input.GetAxis("Horizontal") * turningSpeed * Time.deltaTime;
            transform.Rotate(0f, horizontal, 0f);
            float vertical = Input.GetAxis("Vertical") * movementSpeed * Time.deltaTime;
            transform.Translate(0f, 0f, vertical);
        }
}
