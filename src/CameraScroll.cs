/*
 * Moves the object along its local left each frame at a speed the slider sets, and puts it back at
 * world x = 0 once it passes 112.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraScroll : MonoBehaviour {
	public Slider speedSlider;
	public float moveSpeed =0.5f;
	// Use this for initialization
	void Start () {
		// Until the slider first changes, the inspector value of moveSpeed is used.
		speedSlider.onValueChanged.AddListener((val)=>ChangeSpeed());
	}
	
	// Update is called once per frame
	void Update () {
		this.transform.Translate(Vector3.left*(Time.deltaTime*moveSpeed));
		if(transform.position.x>112.0f){
			transform.position = new Vector3(0,transform.position.y,transform.position.z);
		}
	}
	void ChangeSpeed(){
		moveSpeed =speedSlider.value;
	} 
}
